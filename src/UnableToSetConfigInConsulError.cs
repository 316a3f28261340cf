namespace VelraTro.Consul
{
    using VelraTro.Consul.Errors;

    /// <summary>
    /// Represents an error that occurs when a configuration cannot be set in Consul.
    /// </summary>
    /// <remarks>
    /// This class extends the base <see cref="Error"/> class to provide a specific error type
    /// for scenarios where configuration setting operations in Consul fail. It includes an error code
    /// and an optional error message for detailed diagnostics.
    /// </remarks>
    public class UnableToSetConfigInConsulError: Error
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnableToSetConfigInConsulError"/> class with the specified error message.
        /// </summary>
        /// <param name="message">The error message that specifies the details of the error.</param>
        public UnableToSetConfigInConsulError(string message) : base(message, ErrorCode.UnknownError)
        {
        }
    }

    /// <summary>
    /// Represents an error that occurs when a token cannot be created in Consul.
    /// </summary>
    /// <remarks>
    /// This class extends the base <see cref="Error"/> class to provide a specific error type
    /// for scenarios where token creation operations in Consul fail. It includes an error code
    /// and an optional error message for detailed diagnostics.
    /// </remarks>
    public class UnableToCreateTokenInConsulError : Error
    {
        /// <summary>
        /// Initializes a new instance of the UnableToCreateTokenInConsulError class with the specified error message.
        /// </summary>
        /// <param name="message">The error message describing the error that occurred.</param>
        public UnableToCreateTokenInConsulError(string message) : base(message, ErrorCode.UnknownError)
        {
        }
    }
}
