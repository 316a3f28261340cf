using System;
using System.Linq;
using System.Threading.Tasks;
using Consul;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace VelraTro.Consul
{
    /// <summary>
    /// Provides a repository implementation for managing configuration settings using Consul as the backend key-value store.
    /// </summary>
    /// <typeparam name="TConfiguration">The type of the configuration object to be managed.</typeparam>
    public abstract class ConsulConfigurationRepository<TConfiguration> : IConfigurationRepository<TConfiguration>
    {
        private readonly IConsulClient _consul;
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsulConfigurationRepository{TConfiguration}"/> class.
        /// </summary>
        /// <param name="configuration">The application configuration containing Consul settings.</param>
        /// <param name="factory">The factory used to create the Consul client.</param>
        /// <param name="loggerFactory">The logger factory used for logging.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="configuration"/> or its <see cref="ConsulConfiguration.Consul"/> property is null.
        /// </exception>
        public ConsulConfigurationRepository(IConfiguration configuration, IConsulClientFactory factory, ILoggerFactory loggerFactory)
        {
            // Binding needs an IConfigurationRoot; any other IConfiguration gives null here, and
            // the constructor then throws.
            IConfigurationRoot configurationRoot = configuration as IConfigurationRoot;
            ConsulConfiguration consulConfig = configurationRoot?.Get<ConsulConfiguration>();

            // Both the bound object and its Consul section must exist; otherwise construction
            // fails before any client is created.
            if (consulConfig is null || consulConfig.Consul is null)
                throw new ArgumentNullException(nameof(consulConfig));

            _logger = loggerFactory.CreateLogger<ConsulConfigurationRepository<TConfiguration>>();

            // Host, port and token come from the bound Consul section; only these three reach the
            // client factory.
            _consul = factory.Get(new ConsulRegistryConfiguration(
                consulConfig.Consul.Host,
                consulConfig.Consul.Port,
                string.Empty,
                consulConfig.Consul.Token
            ));
        }

        /// <summary>
        /// Asynchronously retrieves the configuration object associated with the specified configuration key.
        /// </summary>
        /// <param name="configKey">The key used to identify the configuration in the Consul key-value store.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains a <see cref="Response{TConfiguration}"/>
        /// object, which includes the deserialized configuration object if the key exists; otherwise, it contains a default value
        /// for the configuration type.
        /// </returns>
        public async Task<Response<TConfiguration>> GetAsync(string configKey)
        {
            QueryResult<KVPair> queryResult = await _consul.KV.Get(configKey);

            // A missing key gives a null Response. It is reported as success with default data,
            // not as an error, so callers must check Data themselves.
            if (queryResult.Response is null)
            {
                return new OkResponse<TConfiguration>(default);
            }

            byte[] bytes = queryResult.Response.Value;
            // The stored bytes are read as UTF-8 JSON, which is how SetAsync writes them.
            string json = System.Text.Encoding.UTF8.GetString(bytes);
            var configuration = Newtonsoft.Json.JsonConvert.DeserializeObject<TConfiguration>(json);

            return new OkResponse<TConfiguration>(configuration);
        }

        /// <summary>
        /// Asynchronously sets a configuration value in the Consul key-value store.
        /// </summary>
        /// <param name="configKey">The key under which the configuration value will be stored.</param>
        /// <param name="configuration">The configuration value to store, which will be serialized into JSON format.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains a <see cref="Response"/> object
        /// indicating whether the operation was successful.
        /// </returns>
        public async Task<Response> SetAsync(string configKey, TConfiguration configuration)
        {
            // Indented JSON keeps the stored value readable in the key-value store; GetAsync reads
            // it back with the same serializer.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(configuration, Newtonsoft.Json.Formatting.Indented);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);

            KVPair kvPair = new KVPair(configKey)
            {
                Value = bytes
            };

            WriteResult<bool> result = await _consul.KV.Put(kvPair);

            // A false put result becomes an error response that carries the returned HTTP status
            // code.
            if (result.Response)
            {
                return new OkResponse();
            }

            return new ErrorResponse(new UnableToSetConfigInConsulError(
                $"无法 Consul 中设置 {typeof(TConfiguration).Name}，{result.StatusCode}来自 Consul 的响应状态代码"));
        }

        /// <summary>
        /// Asynchronously creates a readonly token in Consul for the specified configuration key.
        /// If a token with the specified name already exists, it returns the existing token ID.
        /// Otherwise, it creates a new readonly token and returns its ID.
        /// </summary>
        /// <param name="configKey">The configuration key for which to create the readonly token.</param>
        /// <returns>
        /// A <see cref="Response{String}"/> containing the token ID if successful.
        /// If an error occurs during the operation, it returns an error response.
        /// </returns>
        public async Task<Response<string>> CreateReadonlyTokenAsync(string configKey)
        {
            // The name ties a token to its key, so a repeated call for the same key finds and
            // reuses the earlier token instead of creating another.
            string name = configKey + ".ReadonlyToken";
            QueryResult<ACLEntry[]> queryResult = await _consul.ACL.List();
            ACLEntry entry = null;
            // A failed or empty listing counts as no match, so the code goes on to create a token.
            if (queryResult is not null && queryResult.StatusCode == System.Net.HttpStatusCode.OK && queryResult.Response is not null)
            {
                // Names match case-insensitively, and only client-type entries count, so an entry
                // with that name but another type is ignored.
                entry = queryResult.Response.FirstOrDefault(item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && item.Type.Equals(ACLType.Client));
            }

            // A match with a blank ID is treated as missing and a new token is created.
            if (entry is not null && !string.IsNullOrWhiteSpace(entry.ID))
                return new OkResponse<string>(entry.ID);

            // For key app/settings the rule becomes: key "app/settings" { policy = "read" }. This
            // grants read access to that one key.
            System.Text.StringBuilder rules = new System.Text.StringBuilder();
            rules.Append("key ");
            rules.AppendFormat("\"{0}\"", configKey);
            rules.Append(" { policy = \"read\" }");

            entry = new ACLEntry(name, rules.ToString());

            WriteResult<string> writeResult = await _consul.ACL.Create(entry);
            // Success needs status 200 and a non-blank ID. Anything else becomes an error carrying
            // the status code.
            if (writeResult is not null && writeResult.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(writeResult.Response))
                return new OkResponse<string>(writeResult.Response);

            return new ErrorResponse<string>(new UnableToCreateTokenInConsulError(
                $"无法 Consul 中创建访问令牌，{writeResult.StatusCode} 来自 Consul 的响应状态代码"));
        }
    }
}
