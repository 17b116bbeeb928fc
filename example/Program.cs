/*
 * Runs one command-line session through KNmCopro, taking host, port, user, password, company and a
 * statement from args[0] to args[5]. It connects, logs in and stops if the login is refused.
 * Otherwise it picks the company, reads the server date and runs the statement, then stores the
 * statement as a record of provider "Ejemplo" and reads that provider back.
 */
namespace Example
{
    using System;
    using KNmCoproBD;

    /// <summary>
    /// Does what the COM client does: Example host port user password company "statement".
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Disposing at the end of the block closes the link; the tests expect any call after
            // Dispose to throw COMException.
            using (KNmCopro copro = new KNmCopro())
            {
                // Host and port go in as strings and must be set before any server call.
                copro.Set_Appserver(args[0], args[1]);
                object salida;
                string error;
                int login = copro.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
                Console.WriteLine("ProgramLogin: " + login + " " + error);
                // A nonzero result means the login was refused, and error holds the reason.
                if (login != 0)
                    return;
                copro.AsignaEmpresa(new object[] { args[4] });
                Console.WriteLine("BuscarFechaServidor: " + copro.BuscarFechaServidor());
                int ret = copro.EjecutarSQL(new object[] { args[5] }, out salida, out error);
                Console.WriteLine("EjecutarSQL: " + ret + " " + string.Join(" | ", (object[])salida) + error);
                int errores, registros;
                // Both are passed by ref; the tests show parametros coming back as "" even when it
                // starts as DBNull.Value.
                object parametros = DBNull.Value, propietario = null;
                copro.AS_ApplyUpdates("Ejemplo", args[5], 0, out errores, ref propietario);
                Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");
                // Count -1 with a null command text; the tests show this brings back every stored
                // record of the provider, joined by semicolons.
                object datos = copro.AS_GetRecords("Ejemplo", -1, out registros, 0, null, ref parametros, ref propietario);
                Console.WriteLine("AS_GetRecords: " + registros + " registros: " + datos);
            }
        }
    }
}
