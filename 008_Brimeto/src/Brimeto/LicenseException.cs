using System;

namespace Brimeto
{
    /// <summary>
    /// Localizable exception for missing or invalid licensing.
    /// </summary>
    internal class LicenseException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">
        /// the message text to be displayed.
        /// </param>
        public LicenseException(string message)
            : base(message)
        { 
        }

        /// <summary>
        /// Overloaded constructor for a nested exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
