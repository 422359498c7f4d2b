/*
 * Declares a subclass of FenrorexException whose two constructors just pass the message, and
 * optionally an inner exception, to the base.
 */
using System;

namespace Fenrorex.Mobile.Common.Exceptions
{
    public class FenrorexSqlException : FenrorexException
    {
        public FenrorexSqlException(string message) : base(message)
        {
        }

        public FenrorexSqlException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
