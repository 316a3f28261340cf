using System;
using System.Threading.Tasks;

namespace VelraTro.Consul
{
    /// <summary>
    /// Defines a repository interface for managing configuration data, including retrieval, storage, and token management.
    /// </summary>
    /// <typeparam name="TConfiguration">The type of configuration object managed by the repository.</typeparam>
    public interface IConfigurationRepository<TConfiguration>
    {
        /// <summary>
        /// Asynchronously retrieves the configuration associated with the specified configuration key.
        /// </summary>
        /// <param name="configKey">The key used to identify the configuration to retrieve.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains a <see cref="Response{T}"/>
        /// with the retrieved configuration data, or an error response if the operation fails.
        /// </returns>
        Task<Response<TConfiguration>> GetAsync(string configKey);

        /// <summary>
        /// Asynchronously sets the configuration for a specified configuration key.
        /// </summary>
        /// <param name="configKey">The key identifying the configuration to update.</param>
        /// <param name="configuration">The configuration object to be stored.</param>
        /// <returns>
        /// A task representing the asynchronous operation. The task result contains a <see cref="Response"/> object
        /// indicating the success or failure of the operation.
        /// </returns>
        Task<Response> SetAsync(string configKey, TConfiguration configuration);

        /// <summary>
        /// Asynchronously creates a readonly token for accessing a specific configuration resource.
        /// </summary>
        /// <param name="configKey">The configuration key for which the token is being created.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains a <see cref="Response{String}"/> object 
        /// with the token if successful, or an error response if the operation fails.
        /// </returns>
        Task<Response<string>> CreateReadonlyTokenAsync(string configKey);
    }
}
