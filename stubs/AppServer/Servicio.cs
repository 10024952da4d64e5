// Stand-in for the application server's session service: each answer is computed from what the
// call receives or from what earlier calls left behind.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using KGnDetidBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// One instance a session. Mono sends a FaultException's own message only when exception
    /// details are included.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : IKGnDetidWCF
    {
        internal static string Usuario;
        internal static string Clave;

        /// <summary>
        /// Provider data and the Params last sent for each provider outlive a session and a restart
        /// of the host, as a server's database would.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> datos = new ConcurrentDictionary<string, object>();
        private static readonly ConcurrentDictionary<string, object[]> parametros = new ConcurrentDictionary<string, object[]>();

        private string empresa = "";

        private static void Registrar(string operacion, params object[] valores)
        {
            Console.WriteLine(operacion + " " + string.Join(" ", valores));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN[0]);
            if (Equals(pDataIN[0], Usuario) && Equals(pDataIN[1], Clave))
            {
                pDataOUT = new object[] { Usuario };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave incorrectos: " + pDataIN[0];
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Select(programa => (object)(empresa + "/" + programa + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName);
            datos[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, CommandText);
            object registros;
            if (!datos.TryGetValue(ProviderName, out registros))
                throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
            parametros[ProviderName] = Params;
            object[] filas = registros as object[];
            RecsOut = filas == null ? 1 : filas.Length;
            return registros;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            object[] valores;
            if (!parametros.TryGetValue(ProviderName, out valores))
                throw new FaultException("El proveedor " + ProviderName + " no tiene parámetros");
            return valores;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return string.Join(",", datos.Keys.OrderBy(nombre => nombre));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName);
            return Data;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText);
        }
    }
}
