namespace VelraTro.Consul
{
    /// <summary>
    /// Represents a response object that indicates a successful operation without containing additional data.
    /// </summary>
    public class OkResponse : Response
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OkResponse"/> class.
        /// </summary>
        public OkResponse()
        {
        }
    }

    /// <summary>
    /// Represents a success response that contains an optional data payload 
    /// of type <typeparamref name="T"/>. This class extends the base <see cref="Response"/> 
    /// class to indicate that the operation was successful.
    /// </summary>
    /// <typeparam name="T">The type of the data payload included in the response.</typeparam>
    public class OkResponse<T> : Response<T>

    {
        /// <summary>
        /// Represents a response that indicates a successful operation, containing the specified data.
        /// </summary>
        /// <param name="data">The data to be included in the response.</param>
        public OkResponse(T data) : base(data)
        {
        }
    }
}
