/*
 * Declares the version 1 status codes and the licensing contract whose results carry them.
 */
namespace Brimeto.Licensing.V1
{
    public enum Status
    {
        /// <summary>
        /// Zero is the only success value, and LicenseInfo.GetApplicationLicense returns null for
        /// every other code.
        /// </summary>
        SOk = 0,
        EFail = 1,
        EInvalidarg = 2,
        ELicensefileNotfound = 3,
        ELicensefileInvalid = 4,
        ELicensefileInvalidsignature = 5,
        ELicensefileInvalidserialnumber = 6,
        ELicensingdllInvalid = 7,
        ELicensingdllRegKeyNotFound = 8,
        ELicensingdllNotFound = 9
    }

    public interface ILicensing
    {
        LicenseInfo DefaultLicense { get; }
        SerialInfo SerialNumber { get; }
        bool AddProductLicense(string userName, string password, string partNumber, string serialNumber);

        bool DownloadLicense();
        bool DownloadLicense(string serialNumber, string filename);

        LicenseInfo GetLicense(string path);
        void ImportLicense(string path);
    }

}
