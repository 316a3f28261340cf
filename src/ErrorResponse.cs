using System.Collections.Generic;

namespace VelraTro.Consul
{
    /// <summary>
    /// Represents a response that indicates an error occurred during an operation.
    /// </summary>
    /// <remarks>
    /// This class extends the base <see cref="Response"/> class and is used to encapsulate
    /// one or more errors that occurred during the processing of a request. It provides a
    /// constructor to initialize the response with a list of errors.
    /// </remarks>
    public class ErrorResponse : Response
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponse"/> class with the specified list of errors.
        /// </summary>
        /// <param name="errors">A list of <see cref="Error"/> objects representing the errors associated with the response.</param>
        public ErrorResponse(List<Error> errors) : base(errors)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponse"/> class with a single error.
        /// </summary>
        /// <param name="error">The <see cref="Error"/> associated with the response.</param>
        public ErrorResponse(Error error) : this(new List<Error> { error })
        {
        }
    }

    /// <summary>
    /// Represents an error response that encapsulates a list of errors.
    /// </summary>
    /// <typeparam name="T">The type of the response data.</typeparam>
    /// <remarks>
    /// This class is used to indicate that an operation has failed and provides
    /// details about the errors that occurred during the operation.
    /// </remarks>
    public class ErrorResponse<T> : Response<T> 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponse{T}"/> class with the specified list of errors.
        /// </summary>
        /// <param name="errors">A list of <see cref="Error"/> objects representing the errors associated with the response.</param>
        public ErrorResponse(List<Error> errors) : base(errors)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponse{T}"/> class with a single error.
        /// </summary>
        /// <param name="error">The <see cref="Error"/> associated with the response.</param>
        public ErrorResponse(Error error) : this(new List<Error> { error })
        {
        }
    }
}
