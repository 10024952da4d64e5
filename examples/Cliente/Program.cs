/*
 * A console client that drives KGnDetid as a COM caller would. The first two arguments point it at
 * the application server and the next two log in. Unless the login answers 1, every other job is
 * then called once with fixed sample values. Each result is an Object that may hold nested Object
 * arrays, and Texto prints it on one line.
 */
using System;
using System.Linq;
using KGnDetidBD;

namespace Cliente
{
    /// <summary>
    /// Cliente &lt;host&gt; &lt;port&gt; &lt;user&gt; &lt;password&gt;: does a COM client's part, calling each
    /// job of KGnDetid once and printing what came back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Returns 1 when the login answers 1, and 0 otherwise; args needs at least four entries,
        /// or indexing it throws IndexOutOfRangeException.
        /// </summary>
        public static int Main(string[] args)
        {
            // A COM client gets the same object from its ProgId, KGnDetidBD.KGnDetid.
            KGnDetid kgn = new KGnDetid();
            kgn.Set_Appserver(args[0], args[1]);
            Console.WriteLine("Set_Appserver: " + args[0] + ":" + args[1]);

            Object datosOut;
            string error;
            Int32 resultado = kgn.ProgramLogin(new Object[] { args[2], args[3] }, out datosOut, out error);
            if (resultado == 1)
            {
                Console.WriteLine("ProgramLogin: " + error);
                // Disposed here because this early return skips the Dispose at the end.
                kgn.Dispose();
                return 1;
            }
            Console.WriteLine("ProgramLogin: " + resultado + " " + Texto(datosOut));

            resultado = kgn.Generic(new Object[] { "CONSULTA", 42 }, out datosOut);
            Console.WriteLine("Generic: " + resultado + " " + Texto(datosOut));
            Console.WriteLine("BuscarFechaServidor: " + kgn.BuscarFechaServidor());
            kgn.ActualizarSalidas("NOMINA01");
            Console.WriteLine("ActualizarSalidas: NOMINA01");
            kgn.AsignaEmpresa(new Object[] { "EMP001" });
            Console.WriteLine("AsignaEmpresa: EMP001");
            kgn.BuscarPathProgramaArreglo(new Object[] { "NOMINA01", "PERSONAL" }, "modo=consulta", "A", "usuario", out datosOut);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(datosOut));
            Console.WriteLine("GenerarRMT: " + kgn.GenerarRMT(new Object[] { "2026", "12", "EMP001" }));
            resultado = kgn.EjecutarSQL(new Object[] { "SELECT nombre FROM empleados WHERE codigo = :codigo", 7 }, out datosOut, out error);
            Console.WriteLine("EjecutarSQL: " + resultado + " " + Texto(datosOut) + " " + error);

            // propietario goes by ref to each AS_ call, so owner data written back by one call is
            // what the next one sends.
            Object propietario = null;
            Int32 errores;
            Object filas = new Object[] { new Object[] { 1, "Ana" }, new Object[] { 2, "Luis" } };
            Console.WriteLine("AS_ApplyUpdates: " + Texto(kgn.AS_ApplyUpdates("Empleados", filas, 0, out errores, ref propietario)) + " errores " + errores);
            Object parametros = new Object[] { "EMP001" };
            Int32 registros;
            Object datos = kgn.AS_GetRecords("Empleados", -1, out registros, 0, "SELECT * FROM empleados", ref parametros, ref propietario);
            Console.WriteLine("AS_GetRecords: " + registros + " " + Texto(datos));
            Console.WriteLine("AS_GetParams: " + Texto(kgn.AS_GetParams("Empleados", ref propietario)));
            Console.WriteLine("AS_GetProviderNames: " + Texto(kgn.AS_GetProviderNames()));
            Console.WriteLine("AS_DataRequest: " + Texto(kgn.AS_DataRequest("Empleados", new Object[] { "codigo", 1 })));
            Console.WriteLine("AS_RowRequest: " + Texto(kgn.AS_RowRequest("Empleados", new Object[] { 2, "Luis" }, 1, ref propietario)));
            // Reset so AS_Execute sends no parameters instead of what AS_GetRecords wrote back.
            parametros = null;
            kgn.AS_Execute("Empleados", "DELETE FROM empleados WHERE codigo = 2", ref parametros, ref propietario);
            Console.WriteLine("AS_Execute: DELETE FROM empleados WHERE codigo = 2");

            kgn.Dispose();
            Console.WriteLine("Dispose");
            return 0;
        }

        /// <summary>
        /// Writes a value, and the arrays inside it, on one line.
        /// </summary>
        private static string Texto(Object valor)
        {
            Object[] arreglo = valor as Object[];
            // Covariant arrays such as string[] also recurse, but an int[] prints its type name.
            // DBNull is spelled out because Convert.ToString prints it as an empty string.
            if (arreglo == null)
                return valor is DBNull ? "DBNull" : Convert.ToString(valor);
            // Each element goes through Texto again, so the rows in filas print as [[1, Ana], [2,
            // Luis]].
            return "[" + string.Join(", ", arreglo.Select(Texto)) + "]";
        }
    }
}
