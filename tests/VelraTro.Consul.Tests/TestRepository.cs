using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace VelraTro.Consul.Tests
{
    /// <summary>
    /// The shortest repository an application can write: a subclass that only hands on its dependencies.
    /// </summary>
    /// <typeparam name="T">The type of the stored configuration.</typeparam>
    public class TestRepository<T> : ConsulConfigurationRepository<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestRepository{T}"/> class.
        /// </summary>
        public TestRepository(IConfiguration configuration, IConsulClientFactory factory, ILoggerFactory loggerFactory)
            : base(configuration, factory, loggerFactory)
        {
        }

        /// <summary>
        /// Builds a configuration root whose Consul section points at the given port on this machine.
        /// </summary>
        public static IConfigurationRoot Configuration(int port)
        {
            return new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Consul:Host"] = "localhost",
                ["Consul:Port"] = port.ToString(),
                ["Consul:Token"] = ""
            }).Build();
        }
    }

    /// <summary>
    /// A configuration type of two fields.
    /// </summary>
    public record Settings(string Name, int Count);

    /// <summary>
    /// A second configuration type, for a second repository on the same builder.
    /// </summary>
    public record Limits(int Max);
}
