namespace VelraTro.Consul
{
    /// <summary>
    /// Represents the address and credentials that an <see cref="IConsulClientFactory"/> uses to build a Consul client.
    /// </summary>
    public class ConsulRegistryConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConsulRegistryConfiguration"/> class.
        /// </summary>
        /// <param name="host">The hostname or IP address of the Consul server.</param>
        /// <param name="port">The port number of the Consul server.</param>
        /// <param name="name">A name for the registry; it is not kept, since the client needs only the address and token.</param>
        /// <param name="token">The access token, or a blank value for none.</param>
        public ConsulRegistryConfiguration(string host, int port, string name, string token)
        {
            Host = host;
            Port = port;
            Token = token;
        }

        /// <summary>
        /// Gets the hostname or IP address of the Consul server.
        /// </summary>
        public string Host { get; }

        /// <summary>
        /// Gets the port number of the Consul server.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Gets the access token used by the client.
        /// </summary>
        public string Token { get; }
    }
}
