using System;
using System.Runtime.Serialization;

namespace Priritia.Common.SharedLibrary.Exceptions
{
    /// <summary>
    /// Thrown when the Parent Registry Key Does Not Exist.
    /// </summary>
    [Serializable]
    public class ParentRegistryKeyDoesNotExistException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ParentRegistryKeyDoesNotExistException()
        {
        }

        /// <summary>
        /// Constructor with message
        /// </summary>
        public ParentRegistryKeyDoesNotExistException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor added for completeness.  This is required for serialization.
        /// </summary>
        public ParentRegistryKeyDoesNotExistException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Constructor with message and inner exception.
        /// </summary>
        public ParentRegistryKeyDoesNotExistException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
