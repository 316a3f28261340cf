using System;
using Consul;

namespace VelraTro.Consul
{
    /// <summary>
    /// Provides methods to create and configure instances of <see cref="IConsulClient"/>.
    /// </summary>
    /// <remarks>
    /// This factory simplifies the process of initializing a Consul client with custom configurations.
    /// </remarks>
    public class ConsulClientFactory : IConsulClientFactory
    {
        /// <summary>
        /// Creates and returns a new instance of an <see cref="IConsulClient"/> using the specified registry configuration.
        /// </summary>
        /// <param name="config">The configuration settings for the Consul registry, including details such as the host and port.</param>
        /// <returns>An instance of <see cref="IConsulClient"/> configured with the specified settings.</returns>
        public IConsulClient Get(ConsulRegistryConfiguration config)
        {
            // A new client is built on every call, and the factory keeps no reference to it.
            return new ConsulClient(c =>
            {
                // Port 80 is left out because it is the http default, so "host" and "host:80" give
                // the same address; any other port, including zero, is appended.
                if (config.Port == 80)
                    c.Address = new Uri("http://" + config.Host);
                else
                    c.Address = new Uri($"http://{config.Host}:{config.Port}");

                // A blank or whitespace token is not assigned, so the client keeps its default
                // token setting.
                if (!string.IsNullOrWhiteSpace(config.Token))
                {
                    c.Token = config.Token;
                }
            });
        }
    }

}
