/*
 * Exception types raised by the security classes, rooted at SystemException, with a subclass for
 * operations called in the wrong order.
 */
using System;

namespace WOL.Security
{
    /// <summary>
    /// Generic Cryptographic Exception
    /// </summary>
    public class CryptographicException : SystemException
    {
        public CryptographicException() : base("Error occured during a cryptographic operation.") { }
        public CryptographicException(int hr) { }
        public CryptographicException(string message) : base(message) { }
        public CryptographicException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Builds the message with String.Format, so format should contain a single {0}
        /// placeholder, which is filled by insert.
        /// </summary>
        public CryptographicException(string format, string insert) : base(String.Format(format, insert)) { }
    }

    /// <summary>
    /// Thrown when a method is called in the wrong sequence. 
    /// </summary>
    public class CryptographicUnexpectedOperationException : CryptographicException
    {
        /// <summary>
        /// Its constructors mirror the base ones, except that there is no integer overload.
        /// </summary>
        public CryptographicUnexpectedOperationException() : base("Error occured during a cryptographic operation.") { }
        public CryptographicUnexpectedOperationException(string message) : base(message) { }
        public CryptographicUnexpectedOperationException(string message, Exception inner) : base(message, inner) { }
        public CryptographicUnexpectedOperationException(string format, string insert) : base(String.Format(format, insert)) { }
    }
}
