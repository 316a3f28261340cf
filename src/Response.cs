using System.Collections.Generic;

namespace VelraTro.Consul
{
    /// <summary>
    /// Represents a response object that encapsulates a collection of errors and provides information about its error state.
    /// </summary>
    public abstract class Response
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Response"/> class with no errors.
        /// </summary>
        protected Response()
        {
            // Starting with an empty list means Errors is never null, so IsError can count it
            // without a null check.
            Errors = new List<Error>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Response"/> class with the specified list of errors.
        /// </summary>
        /// <param name="errors">A list of <see cref="Error"/> objects representing the errors associated with the response. If null, an empty list is used.</param>
        protected Response(List<Error> errors)
        {
            // A null list becomes an empty one, so IsError is false. A non-null list is kept as
            // the same instance, so adding to it afterwards changes IsError.
            Errors = errors is null ? new List<Error>() : errors;
        }

        /// <summary>
        /// Gets a list of error messages associated with the operation.
        /// </summary>
        public List<Error> Errors { get; }

        /// <summary>
        /// Gets a value indicating whether the response contains any errors.
        /// </summary>
        public bool IsError => Errors.Count > 0;
    }

    /// <summary>
    /// Represents a response object that encapsulates a data result of a specified type along with error handling.
    /// </summary>
    /// <typeparam name="T">The type of the data contained in the response.</typeparam>
    /// <remarks>
    /// This class extends the base <see cref="Response"/> clas to provide additional functionality
    /// for handling data results and errors. It includes properties for accessing the data and
    /// constructors for initializing the response with data or a list of errors.
    /// </remarks>
    public abstract class Response<T> : Response
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Response{T}"/> class with the specified data.
        /// </summary>
        /// <param name="data">The data to associate with the response.</param>
        protected Response(T data)
        { 
            // This path uses the parameterless base constructor, so Errors stays empty and the
            // response never reports IsError, even when data is null or default.
            Data = data;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Response{T}"/> class with the specified list of errors.
        /// </summary>
        /// <param name="errors">A list of <see cref="Error"/> objects representing the errors associated with the response.</param>
        protected Response(List<Error> errors) : base(errors)
        {
        }

        /// <summary>
        /// Gets the data contained in the response.
        /// </summary>
        public T Data { get; private set; }
    }
}
