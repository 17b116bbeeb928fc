/*
 * Tests KNmCopro end to end against the in-process ServidorAplicacion, reached over net.tcp on
 * loopback. xUnit builds a new instance per test, so each test gets its own host, port and client,
 * and Dispose tears them down. Reabrir closes and reopens the host on the same port. This ends the
 * server session with its login and records, so the drop-link tests can check which calls KNmCopro
 * replays and which it reports as errors.
 */
namespace KNmCoproBD.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using AppServer;
    using Xunit;

    /// <summary>
    /// Each test connects a KNmCopro, as the COM client does, to the stand-in server hosted in
    /// this process on a free loopback port.
    /// </summary>
    public class KNmCoproTests : IDisposable
    {
        /// <summary>
        /// Kept so Reabrir can reopen at the very address the client is still set to.
        /// </summary>
        private readonly int puerto;
        private ServiceHost host;
        private readonly KNmCopro copro = new KNmCopro();

        public KNmCoproTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the host
            // can bind that port.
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
            // Abort stops the host at once instead of waiting for open sessions to end, as Close
            // would.
            host.Abort();
        }

        private int Login(string usuario, out object salida, out string error)
        {
            return copro.ProgramLogin(new object[] { usuario, "clave" }, out salida, out error);
        }

        private void Login(string usuario)
        {
            object salida;
            string error;
            Assert.Equal(0, Login(usuario, out salida, out error));
        }

        /// <summary>Drops the link: the client's channel fails on its next call.</summary>
        private void Reabrir()
        {
            // The server is per session, so the new instance has no user, company or records until
            // the client logs in again.
            host.Close();
            host = ServidorAplicacion.Abrir(puerto);
        }

        [Fact]
        public void ProgramLogin_AnswersZeroWithOutput_AndEmptyUserIsRejectedWithText()
        {
            object salida;
            string error;
            Assert.Equal(0, Login("ana", out salida, out error));
            Assert.Equal(new object[] { "ana" }, (object[])salida);

            // A refused login comes back as return code 1 with text, not as an exception.
            Assert.Equal(1, Login("", out salida, out error));
            Assert.Equal("Usuario vacío: inicio de sesión rechazado", error);
        }

        [Fact]
        public void EjecutarSQL_AfterAsignaEmpresa_AnswersWithStatementUserAndCompany()
        {
            object salida;
            string error;
            Login("ana");
            // Must come after the login, since every server call except ProgramLogin faults
            // without a user.
            copro.AsignaEmpresa(new object[] { "EMP01" });

            Assert.Equal(0, copro.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1", "ana", "EMP01" }, (object[])salida);

            // A bare string where an object array is expected fails inside the client, and the
            // message starts with the exception's type name followed by two spaces.
            COMException ex = Assert.Throws<COMException>(() => copro.EjecutarSQL("SELECT 1", out salida, out error));
            Assert.StartsWith("System.InvalidCastException  ", ex.Message);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerTime()
        {
            Login("ana");
            // The server runs in this process on the same clock, so a five-second window either
            // way is enough.
            Assert.InRange(copro.BuscarFechaServidor(), DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(5));
        }

        [Fact]
        public void Generic_SendsArray_AndDBNullAsOneEmptyItem()
        {
            Login("ana");
            object salida;
            Assert.Equal(2, copro.Generic(new object[] { "a", "b" }, out salida));
            // The server reverses the array and returns its length: {"a","b"} gives 2 and
            // {"b","a"}.
            Assert.Equal(new object[] { "b", "a" }, (object[])salida);

            // DBNull.Value travels as a one-item array holding "", so the count is 1.
            Assert.Equal(1, copro.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsOnePathPerProgram()
        {
            Login("ana");
            object salida;
            copro.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "", "A", "ana", out salida);
            object[] rutas = (object[])salida;
            Assert.Equal(2, rutas.Length);
            // Each path is the server's base directory combined with the program code, so it is
            // rooted and ends in that code.
            Assert.True(System.IO.Path.IsPathRooted((string)rutas[0]));
            Assert.EndsWith("P02", (string)rutas[1]);
        }

        [Fact]
        public void ActualizarSalidas_ReachesServer_AndGenerarRMTReturnsServerCount()
        {
            Login("ana");
            // ActualizarSalidas returns nothing, so the line the server writes to the shared
            // console is the only proof it arrived; finally restores the console even if the call
            // throws.
            System.IO.TextWriter consola = Console.Out;
            System.IO.StringWriter impreso = new System.IO.StringWriter();
            Console.SetOut(impreso);
            try
            {
                copro.ActualizarSalidas("P01");
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("ActualizarSalidas ana: P01", impreso.ToString());

            Assert.Equal(3, copro.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void ProviderCalls_ApplyReadExecuteAndRequest()
        {
            Login("ana");
            int errores, registros;
            object propietario = null, parametros = DBNull.Value;
            // The server returns null, which reaches the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, copro.AS_ApplyUpdates("Clientes", "uno", 0, out errores, ref propietario));
            copro.AS_ApplyUpdates("Clientes", "dos", 0, out errores, ref propietario);
            Assert.Equal(0, errores);

            // With no command text, every record comes back in insertion order.
            Assert.Equal("uno;dos", copro.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref propietario));
            Assert.Equal(2, registros);
            Assert.Equal("", parametros);
            parametros = new object[] { "p" };
            // The command text filters by substring, so "dos" matches only the second record, and
            // an array passed in for parametros also comes back as "".
            Assert.Equal("dos", copro.AS_GetRecords("Clientes", -1, out registros, 0, "dos", ref parametros, ref propietario));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);

            object comando = "";
            // This removes every record containing "uno", leaving one, which AS_GetParams reports
            // as a count.
            copro.AS_Execute("Clientes", "uno", ref comando, ref propietario);
            Assert.Equal(1, copro.AS_GetParams("Clientes", ref propietario));
            Assert.Equal("Clientes", copro.AS_GetProviderNames());
            Assert.Equal("dos", copro.AS_RowRequest("Clientes", "dos", 0, ref propietario));
            // AS_RowRequest needs an exact match, so a removed record gives null.
            Assert.Null(copro.AS_RowRequest("Clientes", "uno", 0, ref propietario));
            Assert.Equal("x;y", copro.AS_DataRequest("Clientes", new object[] { "x", "y" }));
            // DBNull.Value becomes one empty item, which joins to "".
            Assert.Equal("", copro.AS_DataRequest("Clientes", DBNull.Value));
        }

        [Fact]
        public void ServiceFault_ComesBackWithItsOwnText()
        {
            // A server fault keeps its own text, with no type-name prefix.
            COMException ex = Assert.Throws<COMException>(() => copro.AsignaEmpresa(new object[] { "EMP01" }));
            Assert.Equal("Se requiere iniciar sesión antes de AsignaEmpresa", ex.Message);
        }

        [Fact]
        public void DroppedLink_ReconnectsWithLastLogin_AndReportsWritesInsteadOfRunningThemAgain()
        {
            Login("ana");
            object salida, propietario = null, parametros = new object[] { "p" };
            string error;
            int cuenta;

            // A write on a dropped link is not sent again: it fails with a request to log in
            // again. The next call works and the server knows "ana", so the last login was
            // replayed.
            Reabrir();
            COMException ex = Assert.Throws<COMException>(() => copro.EjecutarSQL(new object[] { "INSERT 1" }, out salida, out error));
            Assert.EndsWith("por favor ingrese nuevamente", ex.Message);
            Assert.Equal(0, copro.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal("ana", ((object[])salida)[1]);

            Reabrir();
            // The failed update stores nothing; only "dos" is kept, and an empty filter matches
            // it.
            Assert.Throws<COMException>(() => copro.AS_ApplyUpdates("Clientes", "uno", 0, out cuenta, ref propietario));
            Assert.Equal(DBNull.Value, copro.AS_ApplyUpdates("Clientes", "dos", 0, out cuenta, ref propietario));
            Assert.Equal("dos", copro.AS_GetRecords("Clientes", -1, out cuenta, 0, "", ref parametros, ref propietario));

            Reabrir();
            // A read on a dropped link is re-run in the new session, which has no records yet, so
            // it returns "" and parametros comes back as "".
            Assert.Equal("", copro.AS_GetRecords("Clientes", -1, out cuenta, 0, "", ref parametros, ref propietario));
            Assert.Equal("", parametros);

            Reabrir();
            // AS_Execute is also reported instead of re-run. Generic fails after a drop too, even
            // right after a fresh Set_Appserver and login.
            Assert.Throws<COMException>(() => copro.AS_Execute("Clientes", "uno", ref parametros, ref propietario));
            copro.Set_Appserver("127.0.0.1", puerto.ToString());
            Login("ana");
            Reabrir();
            Assert.Throws<COMException>(() => copro.Generic(new object[] { "a" }, out salida));
        }

        [Fact]
        public void DroppedLink_RejectedReplayedLogin_RaisesItsErrorText()
        {
            object salida;
            string error;
            Login("ana");
            // The refused login becomes the last login, so replaying it after the drop fails, and
            // its error text is raised.
            Login("", out salida, out error);

            Reabrir();
            COMException ex = Assert.Throws<COMException>(() => copro.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal("Usuario vacío: inicio de sesión rechazado", ex.Message);
        }

        [Fact]
        public void Dispose_ClosesChannel_AndDoesNothingWithoutSetAppserver()
        {
            Login("ana");
            // Once disposed, the client cannot reach the server.
            copro.Dispose();
            Assert.Throws<COMException>(() => copro.BuscarFechaServidor());

            // Disposing a client that was never connected must not throw.
            new KNmCopro().Dispose();
        }
    }
}
