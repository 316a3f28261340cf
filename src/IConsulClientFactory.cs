using Consul;

namespace VelraTro.Consul
{
    /// <summary>
    /// Represents a factory interface for creating instances of IConsulClient.
    /// </summary>
    /// <remarks>
    /// This interface is typically used to encapsulate the logic for initializing
    /// and configuring Consul clients, making it easier to manage Consul integration
    /// in a dependency injection container.
    /// </remarks>
    public interface IConsulClientFactory
    {
        /// <summary>
        /// Retrieves an instance of <see cref="IConsulClient"/> based on the specified registry configuration.
        /// </summary>
        /// <param name="config">The configuration settings for the Consul registry, including details such as the host and port.</param>
        /// <returns>An instance of <see cref="IConsulClient"/> that can be used to interact with the Consul service.</returns>
        IConsulClient Get(ConsulRegistryConfiguration config);
    }
}
