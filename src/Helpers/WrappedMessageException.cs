/*
 * Exception type carrying a message, optionally wrapping the exception that caused it.
 */
using System;

namespace Helpers
{
    internal class WrappedMessageException : Exception
    {
        public WrappedMessageException(string message) : base(message) { }
        public WrappedMessageException(string message, Exception innerException) : base(message, innerException) { }
    }

}
