namespace VelraTro.Consul.Errors
{
    /// <summary>
    /// Identifies the kind of an <see cref="Error"/>.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// The error has no more specific code.
        /// </summary>
        UnknownError
    }
}
