namespace VelraTro.Consul
{
    using VelraTro.Consul.Errors;

    /// <summary>
    /// Represents a generic error with a message and an error code.
    /// </summary>
    /// <remarks>
    /// This abstract class serves as a base for defining specific error types.
    /// </remarks>
    public abstract class Error
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Error"/> class with the specified error message and error code.
        /// </summary>
        /// <param name="message">The error message describing the nature of the error.</param>
        /// <param name="code">The error code representing the specific error type.</param>
        protected Error(string message, ErrorCode code)
        {
            // Message and code are set only here; the private setters keep subclasses and callers
            // from changing them later.
            Message = message;
            Code = code;
        }

        /// <summary>
        /// Gets  the error message associated with the current operation.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the error code that identifies the specific error type.
        /// </summary>
        public ErrorCode Code { get; private set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <remarks>
        /// This method overrides the default behavior of <see cref="object.ToString"/>
        /// to return the value of the <see cref="Message"/> property, which typically
        /// provides a descriptive representation of the error.
        /// </remarks>
        /// <returns>A string that represents the current object, specifically the error message.</returns>
        public override string ToString()
        {
            // Returning only the message means logging or interpolating an error shows its text,
            // not its type name or code.
            return Message;
        }
    }
}
