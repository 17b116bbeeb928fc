namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens the client channel of a service contract on the application server at host servidor,
    /// port puerto, over net.tcp with no security; the address ends in the contract's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
        }
    }
}
