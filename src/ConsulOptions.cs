namespace VelraTro.Consul
{
    /// <summary>
    /// Represents the configuration options for connecting to a Consul service.
    /// </summary>
    /// <remarks>
    /// This class encapsulates the settings required to configure and interact with a Consul cluster,
    /// including the host address, port, and optional access token for authentication.
    /// </remarks>
    public class ConsulOptions
    {
        /// <summary>
        /// Gets or sets the hostname or IP address of the Consul server.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the port number used to connect to the service.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the authentication token used to access the Consul service.
        /// </summary>
        public string Token { get; set; }
    }
}
