using System;
using System.Runtime.Serialization;

namespace Priritia.Common.SharedLibrary.Exceptions
{
    /// <summary>
    /// Thrown when a stream cannot be written to.
    /// </summary>
    [Serializable]
    public class StreamNotWritableException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public StreamNotWritableException()
        {
        }

        /// <summary>
        /// Constructor with message
        /// </summary>
        public StreamNotWritableException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor required for serialization.
        /// </summary>
        public StreamNotWritableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Constructor with message and inner exception.
        /// </summary>
        public StreamNotWritableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
