using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBiProexBD;
using Xunit;

namespace KBiProexBD.Tests
{
    /// <summary>
    /// Drives KBiProex as the COM client does (Set_Appserver, ProgramLogin, then the call)
    /// against the stand-in server from stubs/KBiProexServer, opened in this process on a
    /// loopback port of its own.
    /// </summary>
    public class KBiProexTests : IDisposable
    {
        /// <summary>
        /// Expected at the end of Generic's error message after a restart. It is put into a regular
        /// expression unescaped, which works only while it holds no regex metacharacters.
        /// </summary>
        private const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private readonly string servidor;
        private ServiceHost host;
        private readonly StringWriter consola = new StringWriter();
        private readonly KBiProex proex = new KBiProex();

        public KBiProexTests()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped right
            // after its port is read, so the host can bind that same port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            servidor = "localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KBiProexServer.Program.Abrir(servidor, "KBiProex");
            Console.SetOut(consola);
            proex.Set_Appserver(servidor, "KBiProex");
        }

        public void Dispose()
        {
            proex.Dispose();
            host.Close();
        }

        private void Ingresa()
        {
            object datos;
            string error;
            Assert.Equal(0, proex.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        }

        private void Reinicia()
        {
            host.Close();
            host = KBiProexServer.Program.Abrir(servidor, "KBiProex");
        }

        [Fact]
        public void ProgramLogin_devuelve_los_datos_de_ingreso()
        {
            object datos;
            string error;
            Assert.Equal(0, proex.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
            Assert.Equal(new object[] { "ana", "clave" }, datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProgramLogin_sin_usuario_devuelve_1_y_el_error()
        {
            object datos;
            string error;
            Assert.Equal(1, proex.ProgramLogin(new object[] { "", "clave" }, out datos, out error));
            Assert.Equal("Falta el usuario", error);
            Reinicia();
            Assert.Equal(1, proex.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void Generic()
        {
            Ingresa();
            object salida;
            Assert.Equal(3, proex.Generic(new object[] { "a", 1, 2.5 }, out salida));
            Assert.Equal(new object[] { "a", 1, 2.5 }, salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Ingresa();
            // The server and the test share this process and its clock, so one minute either side
            // leaves room for the round trip.
            Assert.InRange(proex.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Ingresa();
            proex.ActualizarSalidas("PRG01");
            Assert.Contains("ActualizarSalidas PRG01", consola.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Ingresa();
            object salida;
            proex.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "p=1", "A", "ana", out salida);
            Assert.Equal(new object[] { new object[] { "PRG01" }, "p=1", "A", "ana" }, salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            Ingresa();
            Assert.Equal(2, proex.GenerarRMT(new object[] { "RMT", 7 }));
        }

        [Fact]
        public void AsignaEmpresa()
        {
            Ingresa();
            proex.AsignaEmpresa(new object[] { "01", "Empresa" });
            // The log line joins the array's elements with a comma and no space.
            Assert.Contains("AsignaEmpresa 01,Empresa", consola.ToString());
        }

        [Fact]
        public void EjecutarSQL()
        {
            Ingresa();
            object salida;
            string error;
            Assert.Equal(0, proex.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_ApplyUpdates()
        {
            Ingresa();
            int errores;
            object dueno = "d";
            Assert.Equal(new object[] { 1, "x" }, proex.AS_ApplyUpdates("prov", new object[] { 1, "x" }, 0, out errores, ref dueno));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void AS_ApplyUpdates_sin_resultado_devuelve_DBNull()
        {
            Ingresa();
            int errores;
            object dueno = "d";
            Assert.Same(DBNull.Value, proex.AS_ApplyUpdates("prov", null, 0, out errores, ref dueno));
        }

        [Fact]
        public void AS_GetRecords()
        {
            Ingresa();
            int registros;
            object parametros = new object[] { "a", 2 };
            object dueno = "d";
            object resultado = proex.AS_GetRecords("prov", -1, out registros, 0, "SELECT", ref parametros, ref dueno);
            Assert.Equal(new object[] { "prov", "SELECT", new object[] { "a", 2 } }, resultado);
            Assert.Equal(2, registros);
            // After the call, the ref Params is expected to hold an empty string rather than the
            // array that was sent.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_GetRecords_convierte_DBNull_y_escalares_en_arreglo()
        {
            Ingresa();
            int registros;
            object dueno = "d";
            object parametros = DBNull.Value;
            // As the echoed result shows, DBNull Params are expected to reach the server as a
            // one-element array holding "". A null CommandText is expected to arrive as "".
            object resultado = proex.AS_GetRecords("prov", -1, out registros, 0, null, ref parametros, ref dueno);
            Assert.Equal(new object[] { "prov", "", new object[] { "" } }, resultado);
            // A scalar such as 5 is expected to arrive wrapped in a one-element array.
            parametros = 5;
            resultado = proex.AS_GetRecords("prov", -1, out registros, 0, "C", ref parametros, ref dueno);
            Assert.Equal(new object[] { "prov", "C", new object[] { 5 } }, resultado);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_DataRequest()
        {
            Ingresa();
            Assert.Equal(new object[] { "x", 3 }, proex.AS_DataRequest("prov", new object[] { "x", 3 }));
            Assert.Equal(new object[] { "" }, proex.AS_DataRequest("prov", DBNull.Value));
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            Ingresa();
            // Every provider-taking call records the provider name the first time it is used, and
            // duplicates are skipped. The list therefore follows first use: clientes, then
            // pedidos.
            proex.AS_DataRequest("clientes", new object[] { 1 });
            object dueno = "d";
            proex.AS_GetParams("pedidos", ref dueno);
            Assert.Equal(new object[] { "clientes", "pedidos" }, proex.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            Ingresa();
            object dueno = new object[] { "d", 1 };
            Assert.Equal(new object[] { "prov", new object[] { "d", 1 } }, proex.AS_GetParams("prov", ref dueno));
        }

        [Fact]
        public void AS_RowRequest()
        {
            Ingresa();
            object dueno = "d";
            Assert.Equal(new object[] { "fila", 4 }, proex.AS_RowRequest("prov", new object[] { "fila", 4 }, 1, ref dueno));
        }

        [Fact]
        public void AS_Execute()
        {
            Ingresa();
            object parametros = new object[] { "p", 9 };
            object dueno = "d";
            proex.AS_Execute("prov", "EXEC", ref parametros, ref dueno);
            Assert.Equal(new object[] { "p", 9 }, dueno);
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            Ingresa();
            // Once KBiProex is disposed, a later call is expected to fail with a COMException.
            proex.Dispose();
            Assert.Throws<COMException>(() => proex.BuscarFechaServidor());
        }

        [Fact]
        public void Fault_del_servidor_llega_como_COMException_con_su_mensaje()
        {
            object salida;
            COMException e = Assert.Throws<COMException>(() => proex.Generic(new object[] { "a" }, out salida));
            Assert.Equal("La sesión no ha ingresado: falta ProgramLogin", e.Message);
        }

        [Fact]
        public void Tras_reiniciar_el_servidor_reconecta_y_reingresa()
        {
            Ingresa();
            Reinicia();
            object salida;
            string error;
            // The new host throws a fault for any call made before ProgramLogin. A 0 here
            // therefore requires KBiProex to open a new channel and log in again on its own.
            Assert.Equal(0, proex.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            // A second restart checks the same recovery for AS_GetRecords, which has ref
            // arguments.
            Reinicia();
            int registros;
            object parametros = new object[] { "a" };
            object dueno = "d";
            Assert.Equal(new object[] { "prov", "C", new object[] { "a" } },
                proex.AS_GetRecords("prov", -1, out registros, 0, "C", ref parametros, ref dueno));
        }

        [Fact]
        public void Tras_reiniciar_el_servidor_AS_Execute_y_Generic_no_reconectan()
        {
            Ingresa();
            Reinicia();
            object parametros = "p";
            object dueno = "d";
            // Unlike EjecutarSQL and AS_GetRecords, AS_Execute is expected to fail after a
            // restart.
            Assert.Throws<COMException>(() => proex.AS_Execute("prov", "EXEC", ref parametros, ref dueno));
            // A new Set_Appserver and login give Generic a working session before the next
            // restart.
            proex.Set_Appserver(servidor, "KBiProex");
            Ingresa();
            Reinicia();
            object salida;
            COMException e = Assert.Throws<COMException>(() => proex.Generic(new object[] { "a" }, out salida));
            // The message is expected to be a type name under System ending in Exception, followed
            // directly by the inactivity text with no separator.
            Assert.Matches("^System\\.[\\w.]*Exception" + Inactividad + "$", e.Message);
        }
    }
}
