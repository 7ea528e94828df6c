using System;

namespace SevenZip
{
    /// <summary>
    /// The exception that is thrown when data error occurs while packing or unpacking.
    /// </summary>
    class DataErrorException : ApplicationException
    {
        /// <summary>
        /// Always carries the fixed message "Data Error", with no inner exception or detail.
        /// </summary>
        public DataErrorException() : base("Data Error") { }
    }
}
