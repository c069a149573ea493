// What the COM client does with KBiProex, and no more.
// Usage: Example host:port service user password [data...]
using System;
using System.Linq;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            KBiProexBD.KBiProex proex = new KBiProexBD.KBiProex();
            // The first argument is the server as host:port and the second is the service name.
            // Both are joined into the channel address.
            proex.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // The login data are the user and the password, taken from the third and fourth
            // arguments.
            int codigo = proex.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + codigo + " " + error + " " + Texto(datos));
            if (codigo != 0)
            {
                // KBiProex is released before leaving, and the login code becomes the process exit
                // code.
                proex.Dispose();
                return codigo;
            }
            Console.WriteLine("BuscarFechaServidor: " + proex.BuscarFechaServidor());
            object salida;
            // Everything from the fifth argument on becomes Generic's input. With no such
            // arguments an empty array is sent.
            int resultado = proex.Generic(args.Skip(4).ToArray<object>(), out salida);
            Console.WriteLine("Generic: " + resultado + " " + Texto(salida));
            proex.Dispose();
            return 0;
        }

        private static string Texto(object valor)
        {
            // Turns an object[] into a bracketed list joined with ", ", so { "a", 1 } prints as
            // "[a, 1]". Any other value goes through Convert.ToString, which turns null into an
            // empty string.
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", arreglo) + "]";
        }
    }
}
