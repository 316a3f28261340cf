using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Consul;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Xunit;

namespace VelraTro.Consul.Tests
{
    /// <summary>
    /// Registering, storing, reading and read-only tokens, through repositories registered as an
    /// application registers them and a running Consul stand-in.
    /// </summary>
    [Collection(nameof(ConsulServerFixture))]
    public class RepositoryTests
    {
        /// <summary>
        /// The collection shares one running server, so keys and tokens written in one test stay
        /// for the rest; each test uses its own keys.
        /// </summary>
        private readonly ConsulServerFixture _server;

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryTests"/> class.
        /// </summary>
        public RepositoryTests(ConsulServerFixture server)
        {
            _server = server;
        }

        private ServiceProvider Provider()
        {
            ServiceCollection services = new ServiceCollection();
            services.AddLogging();
            // Points the repositories at the server's port.
            services.AddSingleton<IConfiguration>(TestRepository<Settings>.Configuration(_server.Port));
            // The calls chain, so one registration can add repositories for several value types.
            services.AddConsul()
                .AddRepository<IConfigurationRepository<Settings>, TestRepository<Settings>>()
                .AddRepository<IConfigurationRepository<Limits>, TestRepository<Limits>>();
            // Singletons are per provider, so each test starts with a fresh factory and fresh
            // repositories but the same server.
            return services.BuildServiceProvider();
        }

        // A plain client, to see what the repository left on the server.
        private ConsulClient Consul()
        {
            // Reads the server directly, so the assertions do not depend on the repository reading
            // back what it wrote.
            return new ConsulClient(c => c.Address = new Uri($"http://localhost:{_server.Port}"));
        }

        [Fact]
        public async Task ChainedRepositoriesResolveAsSingletonsAndKeepTheirOwnValues()
        {
            using ServiceProvider provider = Provider();
            Assert.IsType<ConsulClientFactory>(provider.GetRequiredService<IConsulClientFactory>());
            Assert.Same(provider.GetRequiredService<IConsulClientFactory>(), provider.GetRequiredService<IConsulClientFactory>());
            var settings = provider.GetRequiredService<IConfigurationRepository<Settings>>();
            var limits = provider.GetRequiredService<IConfigurationRepository<Limits>>();
            Assert.Same(settings, provider.GetRequiredService<IConfigurationRepository<Settings>>());

            // Two value types under two keys, to show the repositories do not overwrite each
            // other.
            await settings.SetAsync("chain/settings", new Settings("chained", 1));
            await limits.SetAsync("chain/limits", new Limits(9));

            Assert.Equal(new Settings("chained", 1), (await settings.GetAsync("chain/settings")).Data);
            Assert.Equal(new Limits(9), (await limits.GetAsync("chain/limits")).Data);
        }

        [Fact]
        public async Task SetStoresIndentedJsonThatGetReadsBack()
        {
            using ServiceProvider provider = Provider();
            var repository = provider.GetRequiredService<IConfigurationRepository<Settings>>();
            Settings value = new Settings("stored", 42);

            Response set = await repository.SetAsync("app/settings", value);
            Response<Settings> read = await repository.GetAsync("app/settings");

            Assert.IsType<OkResponse>(set);
            Assert.IsType<OkResponse<Settings>>(read);
            Assert.False(read.IsError);
            Assert.Equal(value, read.Data);
            using ConsulClient consul = Consul();
            byte[] raw = (await consul.KV.Get("app/settings")).Response.Value;
            // The stored bytes must be exactly the indented Json in UTF-8.
            Assert.Equal(JsonConvert.SerializeObject(value, Formatting.Indented), Encoding.UTF8.GetString(raw));
        }

        [Fact]
        public async Task GetOfAKeyNeverWrittenAnswersOkWithDefaultData()
        {
            using ServiceProvider provider = Provider();

            // A missing key is not an error: it answers Ok with null data.
            Response<Settings> read = await provider.GetRequiredService<IConfigurationRepository<Settings>>().GetAsync("never/written");

            Assert.IsType<OkResponse<Settings>>(read);
            Assert.False(read.IsError);
            Assert.Null(read.Data);
        }

        [Fact]
        public async Task ReadonlyTokenIsCreatedOnceForEachKey()
        {
            using ServiceProvider provider = Provider();
            var repository = provider.GetRequiredService<IConfigurationRepository<Settings>>();

            Response<string> first = await repository.CreateReadonlyTokenAsync("token/one");
            // A second call for the same key must return the existing token and not create
            // another.
            Response<string> again = await repository.CreateReadonlyTokenAsync("token/one");
            Response<string> other = await repository.CreateReadonlyTokenAsync("token/two");

            Assert.False(first.IsError);
            Assert.False(string.IsNullOrWhiteSpace(first.Data));
            Assert.Equal(first.Data, again.Data);
            Assert.NotEqual(first.Data, other.Data);
            using ConsulClient consul = Consul();
            // Single fails if the server holds no token or more than one token with this ID.
            ACLEntry token = (await consul.ACL.List()).Response.Single(entry => entry.ID == first.Data);
            // The token is named "<key>.ReadonlyToken", and its rules grant read on that one key
            // only.
            Assert.Equal("token/one.ReadonlyToken", token.Name);
            Assert.Equal("key \"token/one\" { policy = \"read\" }", token.Rules);
        }
    }
}
