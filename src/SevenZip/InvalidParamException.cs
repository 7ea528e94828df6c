using System;

namespace SevenZip
{
    /// <summary>
    /// The exception that is thrown when a parameter is invalid.
    /// </summary>
    class InvalidParamException : ApplicationException
    {
        /// <summary>
        /// The message is always "Invalid Parameter" and does not say which parameter failed.
        /// </summary>
        public InvalidParamException() : base("Invalid Parameter") { }
    }
}
