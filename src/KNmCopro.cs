/*
 * Exposes a COM-creatable object that passes the Midas IAppServer calls and a set of application
 * calls on to a remote WCF service through the session channel held in com. Set_Appserver has to
 * run first, because it saves server and port and builds the channel. ProgramLogin comes next and
 * keeps its input, so InicializaServer can later rebuild the channel and replay the same login. In
 * most methods, service faults, lost connections, timeouts and other errors are turned into
 * COMException. After a CommunicationException, the five AS_ read-style calls reconnect and call
 * once more, AS_ApplyUpdates and EjecutarSQL reconnect and then throw, and the others do not
 * reconnect.
 */
namespace KNmCoproBD
{
    using System;
    using System.Runtime.InteropServices;

    using KNmCoproBD.ServiceReference;
    using System.ServiceModel;
    using System.Security.Permissions;
    using System.ServiceModel.Channels;
    using KactusDiscovery;

    /// <summary>
    /// AutoDual builds a class interface from the public members, so late-bound and early-bound COM
    /// clients can both call them; the ProgId is the name COM clients use to create the object.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("B3955A36-B4AF-468E-895F-7E847614540E"), ProgId("KNmCoproBD.KNmCopro")]
    public class KNmCopro : IKNmCopro, Midas.IAppServer, System.IDisposable
    {
        /// <summary>
        /// Channel proxy to the remote service; it stays null until Set_Appserver runs. Each
        /// forwarding method calls it inside its try block, so calling one earlier ends in the
        /// general catch and reaches the COM caller as a COMException.
        /// </summary>
        private IKNmCoproWCF com;

        /// <summary>
        /// Login input saved by ProgramLogin, so that InicializaServer can send the same login
        /// again on a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the output and error text of a replayed login; g_Txterror becomes the message
        /// when that replay reports failure.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Server and port saved by Set_Appserver; InicializaServer passes them back to
        /// Set_Appserver to rebuild the channel.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        /// <summary>
        /// Sends the delta to the service and returns whatever the service returns.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, so the COM caller receives a Null
                // variant rather than an Empty one.
                if (obj == null)
                    return System.DBNull.Value;
                else
                    return obj;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // A FaultException carries the server's own error, so only its message is passed
                // on.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects and logs in again, but does not apply the delta a second time: the
                // server may already have applied it before the link dropped.
                InicializaServer();
                // The type name and the inactivity text in Message are joined with no separator,
                // for example "System.ServiceModel.CommunicationException" followed directly by
                // "El tiempo…".
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                // A timeout is handled like a dropped connection: reconnect and log in, then
                // report the error without resending the delta.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                // Any other error, for example a failed cast, is reported with its type name in
                // front of its own message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Text shown to the COM user after a lost connection or a timeout, saying the inactivity
        /// time was exceeded and asking them to enter again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        /// <summary>
        /// Reshapes the COM arguments to suit the contract, which wants a string and an object[] of
        /// parameters, then asks the service for records.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            // Null CommandText is replaced with an empty string before it is sent.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull becomes "" here and is then wrapped below, so DBNull is sent as {""}.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            // An object[] is sent as it is; any single value is wrapped in a one-element array,
            // for example 5 becomes {5}.
            object[] a;
            if (Params is object[])
            {
                a = (object[])Params;
            }
            else
            {
                a = new object[1];
                a[0] = Params;
            }

            try
            {
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                // Params is reset to "" after the call, so values that the service returns through
                // a are not handed back to the caller.
                Params = "";
                return obj;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // After a dropped connection, reconnects, logs in again and calls once more with
                // the same arguments; a second failure is not caught by the catch clauses below.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (System.TimeoutException)
            {
                // Unlike the other AS_ calls, a timeout here also leads to a reconnect and one
                // more call.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref a, ref OwnerData);
                Params = "";
                return obj;
            }

            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be an object[] or DBNull; the cast happens before the try block, so it is not
        /// wrapped in a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] a;
            if (!(Data is System.DBNull))
            {
                a = (object[])Data;
            }
            else
            {
                // A DBNull is sent as a one-element array holding "".
                a = new object[1];
                a[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, a);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects, logs in again and repeats the request once.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, a);
            }
            catch (System.TimeoutException ex)
            {
                // A timeout here does not reconnect; only a CommunicationException does.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Asks the service for its provider names; a dropped connection leads to one reconnect and
        /// one more call.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Forwards the request for the provider's parameters, using the same
        /// reconnect-and-call-once-more pattern as AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Forwards the row request unchanged, with the same reconnect-and-call-once-more pattern.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Forwards the command without reconnecting on any error.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // The CommunicationException message is passed on with no type name and no
                // inactivity text.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }




        /// <summary>
        /// Rebuilds the channel from the saved server and port, then repeats the saved login. The
        /// service contract requires a session, so a new channel needs that login again before
        /// other calls.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // A result of 1 is treated as a failed login, and the server's error text is raised as
            // a COMException.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);

        }


        /// <summary>
        /// InicializaVariables
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Saved for InicializaServer, which calls this method again with these same values.
            g_servidor = valueA;
            g_puerto = valueB;

            // The old channel, if any, is aborted before it is replaced, so a reconnect does not
            // leave it open.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            // Builds a new channel for the given server and port; any later call runs in the new
            // session.
            com = new ServiceWrapper<IKNmCoproWCF>(valueA, valueB).Channel;

        }

        void OnChannelFaulted(object sender, EventArgs e)
        {

        }



        /// <summary>
        /// Sends the login array to the service and returns its code.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is saved before the call, so a later reconnect replays it even if this
                // login fails.
                g_data_in = p_data_in;
                // p_data_in is expected to be an object[]; any other type fails the cast and
                // reaches the general catch as a COMException.
                object[] a = (object[])p_data_in;
                object[] outp_data_out;
                int ret = com.ProgramLogin(a, out outp_data_out, out p_txtError);
                p_data_out = outp_data_out;
                return ret;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A lost connection or a timeout does not throw here: the method returns 0, with a
                // boxed 0 as output and the exception message as the error text.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }


        /// <summary>
        /// Sends a data array to the service's Generic operation and returns its code and output
        /// array.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] a;
            if (pDataIN is System.DBNull)
            {
                // DBNull is sent as {""}; any other value must be an object[], and that cast runs
                // before the try block.
                a = new object[1];
                a[0] = "";
            }
            else
            {
                a = (object[])pDataIN;
            }

            try
            {
                object[] outpDataOUT;
                int ret = com.Generic(a, out outpDataOUT);
                pDataOUT = outpDataOUT;
                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A dropped connection is reported without reconnecting, so the caller has to log
                // in again.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }


        /// <summary>
        /// Returns the date and time reported by the service.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // These messages put two spaces between the type name and the text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }


        /// <summary>
        /// Passes the program code to the service; there is no result.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Casts the program array and returns the service's output array through pDataOUT; the
        /// cast is inside the try block, so a wrong type becomes a COMException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] a = (object[])pArrPrograma;
                object[] outpDataOUT;
                com.BuscarPathProgramaArreglo(a, pStParams, pStTipUsua, pStCodUsua, out outpDataOUT);
                pDataOUT = outpDataOUT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the input array and returns the service's code unchanged.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {


            try
            {
                object[] a = (object[])pDataIN;
                return com.GenerarRMT(a);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the input array to the service; errors are wrapped like those of the other
        /// non-retrying calls.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] a = (object[])pDataIN;
                com.AsignaEmpresa(a);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }


        /// <summary>
        /// Sends the statement data and returns the service's code, output array and error text.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            try
            {
                object[] a = (object[])pDataIN;
                object[] outpDataOUT;
                int ret = com.EjecutarSQL(a, out outpDataOUT, out pStError);
                pDataOUT = outpDataOUT;
                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects and logs in again, but does not run the statement a second time: the
                // first attempt may already have reached the server before the link dropped.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                // A timeout is handled like a dropped connection: reconnect, do not rerun, and
                // report.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        #region Constructor - Destructor

        /// <summary>
        /// COM clients can only create the class through a public parameterless constructor; the
        /// channel is built later by Set_Appserver.
        /// </summary>
        public KNmCopro()
        {

        }


        /// <summary>
        /// Ends the channel, if one was ever built.
        /// </summary>
        public void Dispose()
        {

            if (com != null)
            {
                // A faulted channel cannot be closed in an orderly way, so it is aborted; any
                // other channel is closed.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((System.ServiceModel.IClientChannel)com).Abort();
                else
                    ((System.ServiceModel.IClientChannel)com).Close();
            }
        }


        #endregion
    }

}
