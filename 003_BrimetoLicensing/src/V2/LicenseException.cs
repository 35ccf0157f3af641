/*
 * Wraps a LicenseError and uses its Message as the exception message, so passing a null error
 * throws during construction.
 */
using System;

namespace Brimeto.Licensing.V2
{
    public class LicenseException : Exception
    {
        public LicenseException(LicenseError licenseError) : base(licenseError.Message)
        {
            LicenseError = licenseError;
        }

        public LicenseError LicenseError { get; private set; }
    }
}
