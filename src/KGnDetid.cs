/*
 * Exposes a remote service to COM clients, including a Midas IAppServer client, by forwarding each
 * call over a WCF channel of type IKGnDetidWCF and turning failures into COMException.
 * Set_Appserver must run first to build the channel in com and store host and port; ProgramLogin
 * then stores its input. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL answer a communication
 * failure or timeout, and AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest a
 * communication failure only, by calling InicializaServer and retrying once; the other methods
 * just report the failure.
 */
using System;
using KGnDetidBD.ServiceReference;
using System.Runtime.InteropServices;
using Midas;
using System.ServiceModel;
using KactusDiscovery;

namespace KGnDetidBD
{
    [Guid("E07C40A3-7BDE-40B3-BD4E-3723961E52E1"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KGnDetidBD.KGnDetid")]
    public class KGnDetid : IKGnDetid, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy, null until Set_Appserver runs, so an earlier call fails with a
        /// NullReferenceException that the catch-all clauses wrap in COMException. It is cast to
        /// IClientChannel to abort or close it.
        /// </summary>
        private IKGnDetidWCF com = null;

        /// <summary>
        /// Inactivity text reported instead of the exception's own message for communication
        /// failures and timeouts, placed after the exception type name.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login input from the last ProgramLogin call, replayed by InicializaServer after a
        /// reconnect.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// These two receive the outputs of a replayed login; only g_Txterror is read, as the text
        /// of the exception thrown when that login is refused.
        /// </summary>
        private Object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Endpoint values kept by Set_Appserver so InicializaServer can rebuild the channel to the
        /// same server.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// Rebuilds the channel and logs in again. The contract requires a session, so a new
        /// channel starts a new session without the earlier login, which is why the stored input is
        /// replayed before any retry. Needs Set_Appserver and ProgramLogin to have run first.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);

            // A result of 1 counts as a refused login. ProgramLogin also returns 1 on a
            // communication failure or timeout, so a server that is still unreachable ends here
            // with a COMException and the caller's retry never runs.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        
        #region IAppServer Members

        /// <summary>
        /// Both a communication failure and a timeout lead to one reconnect and one retry. The
        /// retry sits inside the catch clause, so an exception it throws is not handled by the
        /// sibling clauses and leaves the method unwrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object _data;
            try
            {
                _data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller sees a Null variant
                // instead of an empty one.
                if (_data == null)
                    return System.DBNull.Value;
                else
                    return _data;

            }
            catch (FaultException fe)
            {
                // FaultException derives from CommunicationException, so this clause has to come
                // first; an error reported by the server is passed on with its own message and
                // causes no reconnect.
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                _data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (_data == null)
                    return System.DBNull.Value;
                else
                    return _data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                _data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (_data == null)
                    return System.DBNull.Value;
                else
                    return _data;
            }
            catch (Exception e)
            {
                // Type name and message are joined with no separator, for example
                // System.InvalidCastException directly followed by the cast error text.
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Shapes the COM arguments for the contract: a null CommandText becomes an empty string
        /// and Params an object array. For example, DBNull becomes {""}, a single value 5 becomes
        /// {5}, and an object array passes as it is. Timeouts and communication failures both
        /// reconnect and retry once.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            object [] _params;
            if ((Params is System.Object[]) && (!(Params is System.DBNull)))
            {
                _params = (Object[])Params;
            }
            else
            {
                _params = new object[1];
                _params[0] = Params;
            }

            object _retValue;

            try
            {
                _retValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                // After a successful call Params is cleared to an empty string; the array the
                // server hands back in _params is not returned to the caller.
                Params = "";
                return _retValue;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                _retValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                Params = "";
                return _retValue;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                _retValue = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                Params = "";
                return _retValue;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        
        /// <summary>
        /// The cast of Data sits before the try block, so a value that is neither DBNull nor an
        /// object array escapes as a plain InvalidCastException. Only communication failures
        /// reconnect; a timeout is reported with the inactivity text.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] _data;
            if (!(Data is System.DBNull))
            {
                _data = (Object[])(Data);
            }
            else
            {
                _data = new Object[1];
                _data[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Like AS_GetParams and AS_RowRequest below, a communication failure causes one reconnect
        /// and retry, while a timeout is not retried and is reported as the type name followed by
        /// the inactivity text.
        /// </summary>
        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        
        /// <summary>
        /// No reconnect here, so this method does not resend the command: a communication failure
        /// is reported with its own message, and a timeout with the type name and inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region IKGnDetid Members

        /// <summary>
        /// The input is saved before the call so that later reconnects can log in again with it.
        /// Communication failures and timeouts do not throw. They return 1, as a refused login, with
        /// the message in p_txtError and p_data_out set to 0.
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even a login that fails or throws
                // replaces the input that InicializaServer later replays.
                g_data_in = p_data_in;
                Object[] _data_out;
                // A p_data_in that is not an object array throws InvalidCastException here, which
                // the last clause wraps in a COMException carrying only the message.
                Int32 _count = com.ProgramLogin((Object[])p_data_in, out _data_out, out p_txtError);
                p_data_out = _data_out;
                return _count;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                p_data_out = 0;
                p_txtError = ce.Message;
                return 1;
            }
            catch (TimeoutException te)
            {
                p_data_out = 0;
                p_txtError = te.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// Passes pDataIN to the server's Generic operation and returns its count; no failure in
        /// this method leads to a reconnect.
        /// </summary>
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] _data_in;
            // DBNull becomes {""}; any other value has to be an object array, and since this cast
            // is outside the try block, a wrong type escapes as InvalidCastException.
            if (pDataIN is System.DBNull)
            {
                _data_in = new object[1];
                _data_in[0] = "";
            }
            else
                _data_in = (Object[])pDataIN;

            try
            {
                Object[] _pDataOUT;
                Int32 _count = com.Generic(_data_in, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return _count;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                // Communication failures and timeouts are both reported as the type name followed
                // directly by the inactivity text.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Each call aborts the previous channel and builds a new one. It also stores the
        /// arguments so InicializaServer can reconnect with them.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;

            // Abort works in any channel state, whereas Close throws on a faulted channel, so the
            // old channel is discarded with Abort before the new one replaces it.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKGnDetidWCF>(valueA, valueB).Channel;
        }

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        #region IDisposable Members

        /// <summary>
        /// Closes the channel normally when it can; a faulted channel is aborted because Close
        /// would throw on it. com keeps its reference afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

        #endregion


        /// <summary>
        /// This and the methods after it, except EjecutarSQL, never reconnect: each failure becomes
        /// a COMException, and here the type name and text are separated by two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The cast of pArrPrograma is inside the try block, so a non-array argument is reported as
        /// a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                Object[] _pDataOUT;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the server's integer result unchanged; pDataIN must be an object array, as in
        /// AsignaEmpresa below.
        /// </summary>
        public Int32 GenerarRMT(Object pDataIN)
        {
            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// As in AS_ApplyUpdates, a communication failure or a timeout leads to one reconnect and
        /// one retry with the same pDataIN, and an exception from the retry leaves the method
        /// unwrapped. pStError carries the server's error text; the returned count passes through
        /// unchanged.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                Object[] _pDataOUT;

                Int32 _count = com.EjecutarSQL((Object[])pDataIN, out _pDataOUT, out pStError);

                pDataOUT = _pDataOUT;
                return _count;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                Object[] _pDataOUT;

                Int32 _count = com.EjecutarSQL((Object[])pDataIN, out _pDataOUT, out pStError);

                pDataOUT = _pDataOUT;
                return _count;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Object[] _pDataOUT;

                Int32 _count = com.EjecutarSQL((Object[])pDataIN, out _pDataOUT, out pStError);

                pDataOUT = _pDataOUT;
                return _count;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
    }
}
