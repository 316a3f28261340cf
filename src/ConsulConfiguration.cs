namespace VelraTro.Consul
{
    /// <summary>
    /// Represents the configuration settings for Consul integration.
    /// </summary>
    /// <remarks>
    /// This class encapsulates the settings required to configure and interact with a Consul cluster.
    /// </remarks>
    public class ConsulConfiguration
    {
        /// <summary>
        /// Gets or sets the configuration options for accessing and managing the Consul service.
        /// </summary>
        public ConsulOptions Consul { get; set; }
    }
}
