using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal de sesión hacia net.tcp://{server}/{service} (server es host:puerto), sin
    /// seguridad ni archivo de configuración; quien lo usa se encarga de reconectar.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string server, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + "/" + service));
            ObjectArrayKnownType.ApplyTo(factory.Endpoint);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
