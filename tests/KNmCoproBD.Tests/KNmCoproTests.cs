namespace KNmCoproBD.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using AppServer;
    using Xunit;

    /// <summary>
    /// Each test connects a KNmCopro, as the COM client does, to the stand-in server hosted in
    /// this process on a free loopback port.
    /// </summary>
    public class KNmCoproTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;
        private readonly KNmCopro copro = new KNmCopro();

        public KNmCoproTests()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = ServidorAplicacion.Abrir(puerto);
            copro.Set_Appserver("127.0.0.1", puerto.ToString());
        }

        public void Dispose()
        {
            copro.Dispose();
            host.Abort();
        }

        private int Login(string usuario, out object salida, out string error)
        {
            return copro.ProgramLogin(new object[] { usuario, "clave" }, out salida, out error);
        }

        [Fact]
        public void EjecutarSQL_AfterAsignaEmpresa_AnswersWithStatementUserAndCompany()
        {
            object salida;
            string error;
            Assert.Equal(0, Login("ana", out salida, out error));
            copro.AsignaEmpresa(new object[] { "EMP01" });

            Assert.Equal(0, copro.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1", "ana", "EMP01" }, (object[])salida);
        }
    }
}
