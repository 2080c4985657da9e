/*
 * Exception that RegistryManager throws for failed registry operations, carrying the underlying
 * failure as its inner exception.
 */
using System;

namespace Priritia.Common.SharedLibrary.System.Registry
{
	[Serializable]
	public class RegistryManagerException : Exception
	{
		public RegistryManagerException(string message, Exception innerException) : base(message, innerException)
		{}
	}
}
