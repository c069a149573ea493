// Stand-in for the application server behind ServiceReference.IKBiProexWCF. The real server is a
// whole back end (database, users, programs); this one only keeps the session's login and hands
// each call's inputs back, so that KBiProex can be run and tested. Usage: KBiProexServer host:port service
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KBiProexBD.ServiceReference;

namespace KBiProexServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args[0], args[1]);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Abre el servicio en net.tcp://{server}/{service}, una instancia por sesión.
        /// </summary>
        public static ServiceHost Abrir(string server, string service)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKBiProex));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKBiProexWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + server + "/" + service);
            ObjectArrayKnownType.ApplyTo(endpoint);
            host.Open();
            return host;
        }
    }
}
