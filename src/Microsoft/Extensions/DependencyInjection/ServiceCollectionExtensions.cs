/*
 * Registers the Consul client factory as a singleton, then returns a builder over the same
 * collection for chaining repository registrations.
 */
namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        public static VelraTro.Consul.ConsulBuilder AddConsul(this IServiceCollection services)
        {
            // Repositories registered through the builder take this factory in their constructors
            // to create their client.
            services.AddSingleton<VelraTro.Consul.IConsulClientFactory, VelraTro.Consul.ConsulClientFactory>();

            return new VelraTro.Consul.ConsulBuilder(services);
        }
    }
}
