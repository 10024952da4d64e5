using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace KGnDetidBD.Tests
{
    /// <summary>
    /// Each test uses KGnDetid as a COM client does, against the stand-in application server
    /// started in-process on a free port.
    /// </summary>
    public class KGnDetidTests : IDisposable
    {
        /// <summary>
        /// What the stand-in prints, one line per call it receives.
        /// </summary>
        private static readonly StringWriter servidor = new StringWriter();

        /// <summary>
        /// Runs once, before any host starts, so every host's lines are captured; the writer is
        /// synchronized because service calls print from other threads.
        /// </summary>
        static KGnDetidTests()
        {
            Console.SetOut(TextWriter.Synchronized(servidor));
        }

        private readonly int puerto;
        private ServiceHost host;
        private readonly KGnDetid kgn = new KGnDetid();

        public KGnDetidTests()
        {
            // Port 0 makes the system pick a free port, and the listener is stopped so the host
            // can bind it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            // The credentials here match the user and password that Ingresar sends.
            host = AppServer.Program.Iniciar(puerto, "usuario", "clave");
            kgn.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            kgn.Dispose();
            host.Close();
        }

        /// <summary>
        /// Always logs in as usuario, so only the password varies between tests.
        /// </summary>
        private Int32 Ingresar(string clave, out Object salida, out string error)
        {
            return kgn.ProgramLogin(new Object[] { "usuario", clave }, out salida, out error);
        }

        private void Ingresar()
        {
            Object salida;
            string error;
            // Asserting here makes a test fail at login rather than at a later call.
            Assert.Equal(0, Ingresar("clave", out salida, out error));
        }

        private static int Vistas(string linea)
        {
            // Counts matches across all captured output since the process started; Regex.Escape
            // makes characters such as ? or * match literally.
            return Regex.Matches(servidor.ToString(), Regex.Escape(linea)).Count;
        }

        [Fact]
        public void ProgramLoginAceptaLaClaveYRechazaOtraHastaDispose()
        {
            Object salida;
            string error;
            Assert.Equal(0, Ingresar("clave", out salida, out error));
            Assert.Equal(new Object[] { "usuario" }, salida);

            Assert.Equal(1, Ingresar("otra", out salida, out error));
            Assert.Contains("Usuario o clave incorrectos", error);

            // Twenty-five reconnections and a login must finish within 30 seconds; if they don't,
            // Wait returns false and the test fails instead of hanging.
            Assert.True(Task.Run(() =>
            {
                for (int i = 0; i < 25; i++)
                    kgn.Set_Appserver("localhost", puerto.ToString());
                Ingresar();
            }).Wait(30000));

            host.Close();
            // With the host closed, the login is expected to report failure as 1 rather than
            // throw.
            Assert.Equal(1, Ingresar("clave", out salida, out error));

            // The class Dispose calls kgn.Dispose again after this, so a second Dispose must not
            // throw.
            kgn.Dispose();
            Assert.Throws<COMException>(() => kgn.BuscarFechaServidor());
        }

        [Fact]
        public void GenericDevuelveLoRecibidoYEnviaDBNullComoVacio()
        {
            Ingresar();
            Object salida;
            Assert.Equal(2, kgn.Generic(new Object[] { "CONSULTA", 42 }, out salida));
            Assert.Equal(new Object[] { "CONSULTA", 42 }, salida);

            Assert.Equal(1, kgn.Generic(DBNull.Value, out salida));
            Assert.Equal(new Object[] { "" }, salida);
        }

        [Fact]
        public void BuscarFechaServidorDaSuReloj()
        {
            Ingresar();
            DateTime antes = DateTime.Now;
            DateTime fecha = kgn.BuscarFechaServidor();
            Assert.InRange(fecha, antes, DateTime.Now);
        }

        [Fact]
        public void ActualizarSalidasLlegaAlServidor()
        {
            Ingresar();
            kgn.ActualizarSalidas("SALIDA07");
            Assert.Equal(1, Vistas("ActualizarSalidas SALIDA07"));
        }

        [Fact]
        public void BuscarPathProgramaArregloUsaLaEmpresaAsignada()
        {
            Ingresar();
            kgn.AsignaEmpresa(new Object[] { "EMP001" });
            Object rutas;
            kgn.BuscarPathProgramaArreglo(new Object[] { "NOMINA", "PERSONAL" }, "modo=1", "A", "usuario", out rutas);
            Assert.Equal(new Object[] { "EMP001/NOMINA?modo=1", "EMP001/PERSONAL?modo=1" }, rutas);
        }

        [Fact]
        public void GenerarRMTYEjecutarSQLCuentanLoEnviado()
        {
            Ingresar();
            Assert.Equal(3, kgn.GenerarRMT(new Object[] { "2026", "12", "EMP001" }));

            Object salida;
            string error;
            Assert.Equal(2, kgn.EjecutarSQL(new Object[] { "SELECT nombre FROM empleados WHERE codigo = :codigo", 7 }, out salida, out error));
            Assert.Equal(new Object[] { "SELECT nombre FROM empleados WHERE codigo = :codigo", 7 }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProveedorDevuelveLasFilasEscritas()
        {
            Ingresar();
            Object propietario = null;
            Int32 errores;
            Object filas = new Object[] { new Object[] { 1, "Ana" }, new Object[] { 2, "Luis" } };
            Assert.Equal(DBNull.Value, kgn.AS_ApplyUpdates("Empleados", filas, 0, out errores, ref propietario));
            Assert.Equal(0, errores);

            Object parametros = new Object[] { "EMP001" };
            Int32 registros;
            Assert.Equal(filas, kgn.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref propietario));
            // Two rows, because the count is the length of the outer stored array.
            Assert.Equal(2, registros);
            // The ref parameters are expected to come back as an empty string, while the server
            // keeps the array that was sent, as checked next.
            Assert.Equal("", parametros);

            Assert.Equal(new Object[] { "EMP001" }, kgn.AS_GetParams("Empleados", ref propietario));
            // Only Contains is checked, because the provider store is static and holds names that
            // other tests wrote, such as Reconexion.
            Assert.Contains("Empleados", (string)kgn.AS_GetProviderNames());
        }

        [Fact]
        public void DataRequestRowRequestYExecuteLleganAlProveedor()
        {
            Ingresar();
            Assert.Equal(new Object[] { "codigo", 1 }, kgn.AS_DataRequest("Empleados", new Object[] { "codigo", 1 }));
            // A DBNull argument, as with Generic, arrives as { "" }.
            Assert.Equal(new Object[] { "" }, kgn.AS_DataRequest("Empleados", DBNull.Value));

            Object propietario = null;
            Assert.Equal(new Object[] { 2, "Luis" }, kgn.AS_RowRequest("Empleados", new Object[] { 2, "Luis" }, 1, ref propietario));

            Object parametros = null;
            kgn.AS_Execute("Empleados", "DELETE FROM empleados WHERE codigo = 2", ref parametros, ref propietario);
            Assert.Equal(1, Vistas("AS_Execute Empleados DELETE FROM empleados WHERE codigo = 2"));
        }

        [Fact]
        public void UnFalloDelServidorLlegaComoCOMExceptionConSuMensaje()
        {
            Ingresar();
            Object parametros = "";
            Object propietario = null;
            Int32 registros;
            COMException error = Assert.Throws<COMException>(() => kgn.AS_GetRecords("SinDatos", -1, out registros, 0, "", ref parametros, ref propietario));
            Assert.Contains("SinDatos", error.Message);
        }

        [Fact]
        public void TrasUnaCaidaReconectaEIngresaDeNuevo()
        {
            Ingresar();
            Object propietario = null;
            Int32 errores;
            kgn.AS_ApplyUpdates("Reconexion", new Object[] { new Object[] { 1 } }, 0, out errores, ref propietario);
            // The baseline is needed because logins from earlier tests stay in the shared output.
            int ingresos = Vistas("ProgramLogin usuario");

            host.Close();
            host = AppServer.Program.Iniciar(puerto, "usuario", "clave");
            Object salida;
            string error;
            // The restart drops the session, so this call only returns 1 if KGnDetid logs in again
            // on its own, which adds exactly one login line.
            Assert.Equal(1, kgn.EjecutarSQL(new Object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(ingresos + 1, Vistas("ProgramLogin usuario"));

            host.Close();
            host = AppServer.Program.Iniciar(puerto, "usuario", "clave");
            Object parametros = "";
            Int32 registros;
            kgn.AS_GetRecords("Reconexion", -1, out registros, 0, "", ref parametros, ref propietario);
            // The stored value is an outer array of one row, so the count is 1 after the second
            // reconnection.
            Assert.Equal(1, registros);
            Assert.Equal(ingresos + 2, Vistas("ProgramLogin usuario"));
        }

        [Fact]
        public void ConElServidorCaidoGenericDaElTextoDeSesion()
        {
            Ingresar();
            host.Close();
            Object salida;
            COMException error = Assert.Throws<COMException>(() => kgn.Generic(new Object[] { "x" }, out salida));
            // With no server, Generic is expected to throw a COMException that carries this
            // session text rather than return a code.
            Assert.Contains("El tiempo de inactividad ha sido superado", error.Message);
        }
    }
}
