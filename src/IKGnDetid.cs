/*
 * Declares the COM-visible contract of this component, with a fixed Guid so COM clients bind to
 * the same interface. Set_Appserver has to run before the other calls, because the implementation
 * builds its server channel there.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnDetidBD
{
    [Guid("7AE072F4-CBD9-418F-A4BF-4B3E955F52C2"), ComVisible(true)]
    public interface IKGnDetid
    {
        void Set_Appserver(string valueA, string valueB);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out object pDataOUT, out String pStError);
    }
}
