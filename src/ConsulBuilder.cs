using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace VelraTro.Consul
{
    /// <summary>
    /// Provides methods for constructing and configuring Consul services within an application.
    /// </summary>
    public class ConsulBuilder
    {
        /// <summary>
        /// The same collection passed to AddConsul, so repositories added here land in the
        /// application's container.
        /// </summary>
        private readonly IServiceCollection _services;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsulBuilder"/> class.
        /// </summary>
        /// <param name="services">The service collection to be used by the builder.</param>
        public ConsulBuilder(IServiceCollection services)
        {
            _services = services;
        }

        /// <summary>
        /// Registers a repository service and its implementation as a singleton in the service collection.
        /// </summary>
        /// <typeparam name="TRepositoryService">The type of the repository service interface.</typeparam>
        /// <typeparam name="TRepositoryImplementation">The type of the repository implementation that implements the service interface.</typeparam>
        /// <returns>The current <see cref="ConsulBuilder"/> instance, allowing for method chaining.</returns>
        public ConsulBuilder AddRepository<TRepositoryService, TRepositoryImplementation>()
            where TRepositoryService : class
            where TRepositoryImplementation : class, TRepositoryService
        {
            // Singleton lifetime gives one repository per container. For a
            // ConsulConfigurationRepository subclass, the Consul client is built in its
            // constructor, so it is also built only once.
            _services.AddSingleton<TRepositoryService, TRepositoryImplementation>();
            // Returning the builder lets several repositories be registered in one chain.
            return this;
        }
    }
}
