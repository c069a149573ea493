/*
 * Exposes a COM object that forwards each call to a WCF service channel held in com and reports
 * errors to the COM caller as COMException. Set_Appserver must run first, since the forwarding
 * methods all use com, and ProgramLogin should follow, because it records the login data that
 * InicializaServer replays after a connection loss. On a communication failure or a timeout,
 * AS_ApplyUpdates, AS_GetRecords and EjecutarSQL rebuild the channel, log in again and retry once.
 * AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest do this only on
 * communication failures. The other forwarding methods wrap errors from the service call without
 * retrying, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
namespace KBiProexBD
{
    /// <summary>
    /// COM clients locate the class through this ProgId and GUID, and AutoDual gives them both
    /// early-bound and late-bound access to its public members.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("2C9BE25E-A5C0-447D-A481-F03BD1CC87DF")]
    [ProgId("KBiProexBD.KBiProex")]
    public class KBiProex : IKBiProex, Midas.IAppServer, System.IDisposable
    {

        #region IAppServer Members

        /// <summary>
        /// Channel to the service, null until Set_Appserver runs; a call made before that fails
        /// with a NullReferenceException inside the try, which the final catch reports as a
        /// COMException.
        /// </summary>
        private ServiceReference.IKBiProexWCF com;
        /// <summary>
        /// Fixed inactivity text, appended after the exception type name when a timeout or
        /// communication failure is reported; a timeout in Generic, for example, yields
        /// "System.TimeoutException" followed directly by this text.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Input of the last ProgramLogin call, sent again by InicializaServer after a connection
        /// loss; it stays null until ProgramLogin has run.
        /// </summary>
        private object g_data_in = null;
        private object g_data_out = null;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror = null;
        /// <summary>
        /// Arguments of the last Set_Appserver call, reused by InicializaServer to build a channel
        /// to the same place.
        /// </summary>
        private string g_server = null;
        private string g_service = null;

        public KBiProex()
        {
        }
        /// <summary>
        /// Cuando se ha generado un fault, este método reinicia el objeto com y regenera la conexión
        /// </summary>
        private void InicializaServer()
        {
            // Going through Set_Appserver aborts the broken channel and replaces com, so the
            // caller's retry runs on the new channel; the contract requires a session, so that
            // channel has a new session and the login is sent again on it.
            this.Set_Appserver(g_server, g_service);

            // Only a result of 1 counts as failure here. ProgramLogin also returns 1 when it
            // cannot reach the service or times out, so a second connection failure surfaces at
            // this point as a COMException carrying that error text.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }


        public void Set_Appserver(string valueA, string valueB)
        {
            // The values are stored before the channel is built, so InicializaServer can repeat
            // this call with the same arguments.
            g_server = valueA;
            g_service = valueB;
            // The previous channel, often faulted, is aborted once the new one is built.
            ServiceWrapper<ServiceReference.IKBiProexWCF> service = new ServiceWrapper<ServiceReference.IKBiProexWCF>(valueA, valueB);
            // On the first call com is still null and there is no channel to abort.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            com = service.Channel;
        }

        /// <summary>
        /// Evento que captura el error Faulted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// On a communication failure or timeout it reconnects and repeats the same call once; the
        /// repeated call runs outside any try, so an exception from it reaches the caller as a WCF
        /// or timeout exception rather than a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, so the COM caller receives a null
                // variant rather than an empty one.
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (System.ServiceModel.FaultException fe)
            {
                // FaultException derives from CommunicationException, so this clause has to stay
                // first; a fault reported by the service comes back as a COMException with its
                // message and never causes a reconnect.
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // InicializaServer throws a COMException when the replayed login fails, so the
                // retry below runs only after a successful login on the new channel.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (System.Exception e)
            {
                // The type name and the message are joined with no separator, so the text reads as
                // "System.InvalidCastException" immediately followed by the message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Turns COM-style inputs into what the service contract expects, a non-null command text
        /// and an object[] of parameters. It then calls the service, with the same single reconnect
        /// and retry on communication failures and timeouts as AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            /// Convierte las variables diferentes a object
            /// 
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull parameter becomes an empty string, which the else branch below wraps, so
            // the service receives {""}.
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] param;
            if (Params is object[] && !(Params is System.DBNull))
            {
                param = (object[])Params;
            }
            else
            {
                // Any value that is not an array, null included, is wrapped as a one-element
                // array; Params = 5 is sent as {5}, and null as {null}.
                param = new object[1] { Params };
            }
            /// Fin Conversion
            /// 
            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                // Params is reset to an empty string after the call, so values the service returns
                // through param do not reach the COM caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Data must be an object[] or DBNull, and DBNull is sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] param;
            if (!(Data is System.DBNull))
            {
                // This cast runs before the try, so a Data value that is not an array throws
                // InvalidCastException straight to the caller instead of a COMException.
                param = (object[])Data;
            }
            else
            {
                param = new object[1] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only communication failures reconnect and retry here; a timeout is reported with
                // the inactivity text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Follows the error policy of AS_DataRequest: one reconnect and retry on a communication
        /// failure, and a COMException for a timeout or any other error.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// OwnerData passes by ref, so the value the service sends back replaces the caller's.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Same single retry on communication failure as AS_GetParams; Row is forwarded unchanged,
        /// without the array conversion the other AS_ methods apply.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Unlike the other AS_ methods, a communication failure here is not retried and becomes a
        /// COMException with the WCF message; Params and OwnerData come back by ref from the
        /// service.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region IKBiProex Members
        /// <summary>
        /// The service's result code is returned unchanged; p_txtError and p_data_out come from the
        /// service unless a connection failure or timeout occurs.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so InicializaServer can replay the login even when this
                // attempt itself fails.
                g_data_in = p_data_in;
                object[] y;
                // An input that is not an array fails this cast inside the try, so it ends in the
                // last catch as a COMException carrying only the message.
                int i = com.ProgramLogin((object[])p_data_in, out y, out p_txtError);
                p_data_out = y;
                return i;
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                // Connection failures and timeouts here return 1, a failed login, with the error
                // text, without throwing; p_data_out becomes the boxed integer 0, not an array.
                p_data_out = 0;
                p_txtError = ce.Message;
                return 1;
            }
            catch (System.TimeoutException te)
            {
                p_data_out = 0;
                p_txtError = te.Message;
                return 1;
            }
            catch (System.Exception e)
            {
                // Unlike the other methods, this message carries no exception type name.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        /// <summary>
        /// DBNull input is sent as {""}; any other value must be an object[], and since the cast
        /// comes before the try, a mismatch throws InvalidCastException without conversion. No
        /// error here leads to a reconnect.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] x;
            if (pDataIN is System.DBNull)
            {
                x = new object[1] { "" } ;
            }
            else
            {
                x = (object[])pDataIN;
            }
            try
            {
                object[] y;
                int i = com.Generic(x, out y);
                pDataOUT = y;
                return i;
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName  + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Errors here and in the methods below, EjecutarSQL included, are reported as the
        /// exception type name, two spaces, and then either the inactivity text or the exception
        /// message, e.g. "System.TimeoutException" and two spaces before the inactivity text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);

            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Any error, communication failures included, ends as a COMException without a reconnect.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// The array produced by the service is passed back to the COM caller as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,
                                      string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] y;

                // The cast sits inside the try, so a pArrPrograma that is not an array reaches the
                // last catch and is reported with its type name.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out y);
                pDataOUT = y;
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Returns the service's integer result unchanged; pDataIN must be an object[], or the cast
        /// fails and is reported as a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// pDataIN must be an object[]; the cast is inside the try, so a mismatch becomes a
        /// COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Uses the same single reconnect and retry as AS_ApplyUpdates for communication failures
        /// and timeouts; the retried call sits outside any try, so its exceptions reach the caller
        /// without conversion.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError )
        {
            try
            {
                object[] y;

                int i = com.EjecutarSQL((object[])pDataIN, out y, out pStError);
                pDataOUT = y;
                return i;
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A failed replayed login throws a COMException here, before the retry is
                // attempted.
                InicializaServer();

                object[] y;

                // The same pDataIN is cast and sent again; an input that is not an array would
                // already have failed in the first attempt with a COMException and never reached
                // this branch.
                int i = com.EjecutarSQL((object[])pDataIN, out y, out pStError);
                pDataOUT = y;
                return i;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] y;

                int i = com.EjecutarSQL((object[])pDataIN, out y, out pStError);
                pDataOUT = y;
                return i;
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Calling Close on a faulted WCF channel throws, so a faulted channel is aborted instead
        /// and any other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }
        #endregion

    }
}
