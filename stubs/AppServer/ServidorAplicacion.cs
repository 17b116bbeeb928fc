// Stand-in for the remote application server, which is a whole back end and is not rebuilt here.
// It serves the IKNmCoproWCF contract over net.tcp so that KNmCopro's calls can run: one instance
// per client session, which keeps the logged-in user, the company and the providers' records in
// memory. Every reply is computed from the request and that state; there is no SQL engine.
namespace AppServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using KNmCoproBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorAplicacion : IKNmCoproWCF
    {
        private string usuario;
        private string empresa = "";
        private Dictionary<string, List<string>> registros = new Dictionary<string, List<string>>();

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorAplicacion));
            host.AddServiceEndpoint(typeof(IKNmCoproWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + puerto + "/IKNmCoproWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("Servidor de aplicación escuchando en net.tcp://127.0.0.1:" + args[0] + "/IKNmCoproWCF");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private void Atender(string operacion, object detalle)
        {
            Console.WriteLine(operacion + " " + usuario + ": " + detalle);
            if (usuario == null)
                throw new FaultException("Se requiere iniciar sesión antes de " + operacion);
        }

        private List<string> Proveedor(string ProviderName)
        {
            if (!registros.ContainsKey(ProviderName))
                registros[ProviderName] = new List<string>();
            return registros[ProviderName];
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string nombre = Convert.ToString(pDataIN[0]);
            Console.WriteLine("ProgramLogin: " + nombre);
            pDataOUT = new object[0];
            pStError = "";
            if (nombre == "")
            {
                pStError = "Usuario vacío: inicio de sesión rechazado";
                return 1;
            }
            usuario = nombre;
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Atender("AsignaEmpresa", pDataIN[0]);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Atender("EjecutarSQL", pDataIN[0]);
            string sentencia = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            pStError = "";
            if (sentencia == "")
            {
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { sentencia, usuario, empresa };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Atender("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Atender("Generic", pDataIN.Length);
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Atender("BuscarPathProgramaArreglo", string.Join(",", pArrPrograma));
            pDataOUT = pArrPrograma.Select(p => (object)System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Convert.ToString(p))).ToArray();
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Atender("ActualizarSalidas", pStCodProg);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Atender("GenerarRMT", pDataIN.Length);
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Atender("AS_ApplyUpdates", ProviderName);
            Proveedor(ProviderName).Add(Convert.ToString(Delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Atender("AS_GetRecords", ProviderName);
            string[] encontrados = Proveedor(ProviderName).Where(r => r.Contains(CommandText)).ToArray();
            RecsOut = encontrados.Length;
            return string.Join(";", encontrados);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Atender("AS_Execute", ProviderName);
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("AS_Execute requiere un comando");
            Proveedor(ProviderName).RemoveAll(r => r.Contains(CommandText));
        }

        public object AS_GetProviderNames()
        {
            Atender("AS_GetProviderNames", "");
            return string.Join(";", registros.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Atender("AS_GetParams", ProviderName);
            return Proveedor(ProviderName).Count;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Atender("AS_DataRequest", ProviderName);
            return string.Join(";", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Atender("AS_RowRequest", ProviderName);
            return Proveedor(ProviderName).FirstOrDefault(r => r == Convert.ToString(Row));
        }
    }
}
