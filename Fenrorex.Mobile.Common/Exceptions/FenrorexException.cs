/*
 * Base exception of the app's own errors, with a message and optionally the exception that caused
 * it.
 */
using System;

namespace Fenrorex.Mobile.Common.Exceptions
{
    public class FenrorexException : Exception
    {
        public FenrorexException(string message) : base(message)
        {
        }

        public FenrorexException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
