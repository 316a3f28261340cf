using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Consul;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using Moq;
using Xunit;

namespace VelraTro.Consul.Tests
{
    /// <summary>
    /// The client factory, the repository's configuration check, and the failed put and token create
    /// that no running server gives, through a test double of the Consul client.
    /// </summary>
    public class ClientAndErrorTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so setups made on these endpoint mocks never
        /// carry into another test.
        /// </summary>
        private readonly Mock<IKVEndpoint> _kv = new Mock<IKVEndpoint>();
        private readonly Mock<IACLEndpoint> _acl = new Mock<IACLEndpoint>();

        /// <summary>
        /// The factory hands back the same mocked client for any configuration, so port 8500 here
        /// is never dialed and all calls reach the endpoint mocks.
        /// </summary>
        private TestRepository<Settings> Repository()
        {
            Mock<IConsulClient> consul = new Mock<IConsulClient>();
            consul.Setup(c => c.KV).Returns(_kv.Object);
            consul.Setup(c => c.ACL).Returns(_acl.Object);
            Mock<IConsulClientFactory> factory = new Mock<IConsulClientFactory>();
            factory.Setup(f => f.Get(It.IsAny<ConsulRegistryConfiguration>())).Returns(consul.Object);
            return new TestRepository<Settings>(TestRepository<Settings>.Configuration(8500), factory.Object, NullLoggerFactory.Instance);
        }

        [Fact]
        public void FactoryLeavesPortEightyOutAndSetsOnlyATokenThatIsNotBlank()
        {
            ConsulClientFactory factory = new ConsulClientFactory();

            // With port 80 the address carries no port, as the assertions on plain and blank show.
            ConsulClient plain = (ConsulClient)factory.Get(new ConsulRegistryConfiguration("consul.local", 80, string.Empty, "secret"));
            ConsulClient blank = (ConsulClient)factory.Get(new ConsulRegistryConfiguration("consul.local", 8500, string.Empty, " "));

            Assert.Equal("http://consul.local", plain.Config.Address.OriginalString);
            Assert.Equal("secret", plain.Config.Token);
            Assert.Equal("http://consul.local:8500", blank.Config.Address.OriginalString);
            // A whitespace-only token is left unset, so the client keeps whatever token a fresh
            // configuration has, whatever that default may be.
            Assert.Equal(new ConsulClientConfiguration().Token, blank.Config.Token);
        }

        [Fact]
        public void ConfigurationWithoutAConsulSectionThrowsBeforeAClientIsMade()
        {
            // A strict factory fails any call, so only the constructor's own check can throw ArgumentNullException.
            IConsulClientFactory factory = new Mock<IConsulClientFactory>(MockBehavior.Strict).Object;
            // This root has no Consul section at all.
            IConfigurationRoot other = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["Other:Host"] = "localhost" }).Build();

            Assert.Throws<ArgumentNullException>(() => new TestRepository<Settings>(other, factory, NullLoggerFactory.Instance));
            // Passing the Consul section itself, instead of a root that holds it, is rejected in
            // the same way.
            Assert.Throws<ArgumentNullException>(() => new TestRepository<Settings>(
                TestRepository<Settings>.Configuration(8500).GetSection("Consul"), factory, NullLoggerFactory.Instance));
        }

        [Fact]
        public async Task PutAnsweredFalseGivesAnErrorWithTheStatusCode()
        {
            // Put returns a 500 status and a false response instead of throwing, so the repository
            // has to check the answer itself.
            _kv.Setup(kv => kv.Put(It.IsAny<KVPair>()))
                .ReturnsAsync(new WriteResult<bool> { Response = false, StatusCode = HttpStatusCode.InternalServerError });

            Response response = await Repository().SetAsync("app/settings", new Settings("stored", 1));

            Assert.IsType<ErrorResponse>(response);
            Error error = Assert.Single(response.Errors);
            Assert.IsType<UnableToSetConfigInConsulError>(error);
            // The status name has to appear in the error text.
            Assert.Contains(nameof(HttpStatusCode.InternalServerError), error.ToString());
        }

        [Fact]
        public async Task OnlyAClientTokenWithTheNameInAnyCaseIsReused()
        {
            // Matching ignores case, but the management token with the exact name comes first and
            // must still be passed over for the client token.
            _acl.Setup(acl => acl.List(It.IsAny<CancellationToken>())).ReturnsAsync(new QueryResult<ACLEntry[]>
            {
                StatusCode = HttpStatusCode.OK,
                Response = new[]
                {
                    new ACLEntry { ID = "management", Name = "app/settings.ReadonlyToken", Type = ACLType.Management },
                    new ACLEntry { ID = "client", Name = "APP/SETTINGS.readonlytoken", Type = ACLType.Client }
                }
            });

            Response<string> response = await Repository().CreateReadonlyTokenAsync("app/settings");

            Assert.Equal("client", response.Data);
            // Reusing an existing token means no new one is created.
            _acl.Verify(acl => acl.Create(It.IsAny<ACLEntry>(), It.IsAny<CancellationToken>()), Times.Never);
        }

        [Fact]
        public async Task CreateThatGivesNoIdGivesAnError()
        {
            _acl.Setup(acl => acl.List(It.IsAny<CancellationToken>()))
                .ReturnsAsync(new QueryResult<ACLEntry[]> { StatusCode = HttpStatusCode.OK, Response = new ACLEntry[0] });
            // An OK status with an empty ID still counts as a failed create.
            _acl.Setup(acl => acl.Create(It.IsAny<ACLEntry>(), It.IsAny<CancellationToken>()))
                .ReturnsAsync(new WriteResult<string> { StatusCode = HttpStatusCode.OK, Response = "" });

            Response<string> response = await Repository().CreateReadonlyTokenAsync("app/settings");

            Assert.IsType<ErrorResponse<string>>(response);
            Assert.IsType<UnableToCreateTokenInConsulError>(Assert.Single(response.Errors));
        }
    }
}
