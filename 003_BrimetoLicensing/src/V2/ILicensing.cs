namespace Brimeto.Licensing.V2
{
    /// <summary>
    /// Same numbering as V1 Status, without the licensing DLL codes 7 to 9.
    /// </summary>
    public enum Status
    {
        SOk = 0,
        EFail = 1,
        EInvalidarg = 2,
        ELicensefileNotfound = 3,
        ELicensefileInvalid = 4,
        ELicensefileInvalidsignature = 5,
        ELicensefileInvalidserialnumber = 6
    }

    /// <summary>
    /// Chosen with SelectEndpoint.
    /// </summary>
    public enum Endpoint
    {
        Production,
        PreProduction,
        Staging,
        Development
    }

    /// <summary>
    /// Most calls take the signed-in IBrimetoUser returned by a Login overload.
    /// </summary>
    public interface ILicensing
    {
        void SetDeviceFriendlyName(string friendlyName);

        void SelectEndpoint(Endpoint endpoint);

        IBrimetoUser Login(string username, string password);

        IBrimetoUser Login(string accessToken, string refreshToken, string idToken);

        void DownloadLicense(IBrimetoUser user, string appID);

        void DownloadRefresh(IBrimetoUser user);

        ILicenseGroup GetLicenseGroup(IBrimetoUser user, string appID);

        long GetLastModified(IBrimetoUser user, string appID);

        /// <summary>
        /// Signs in again as a user already known by TID, without credentials.
        /// </summary>
        IBrimetoUser Login(string currentUserTid);

        void SetUserTokens(IBrimetoUser user, string accessToken, string refreshToken);

        void Logout(IBrimetoUser user, string applicationId);

        string GetJWE(IBrimetoUser user, string applicationId);

        void ForceLocalLogout(IBrimetoUser user);

        SerialInfo SerialNumber { get; }
        bool IsAppKnown(string packageName);

        string GetDeviceHeader();

        /// <summary>
        /// To set serial number of connected Catalyst instrument. This API should be called
        /// before calling api that download catalyst based licenses.
        /// </summary>
        void SetInstrumentSerialNumber(string serialNumber);

        /// <summary>
        /// To set location where serial number based licenses should be saved
        /// </summary>
        void SetSerialNumberBasedSaveLocation(string location);

        /// <summary>
        /// Used to download serial number based licenses, serial number comes from instrument serial number
        /// set using SetInstrumentSerialNumber api.
        /// </summary>
        void DownloadSerialNumberBasedLicense(string accessToken, string applicationId);

        /// <summary>
        /// Used to download serial number based licenses, serial number comes from instrument serial number
        /// set using SetInstrumentSerialNumber api.
        /// </summary>
        void DownloadSerialNumberBasedLicense(string accessToken, string applicationId, bool saveCleanTextCopy);

        /// <summary>
        /// Used to get serial number based licenses group
        /// </summary>
        ILicenseGroup GetSerialNumberBasedLicenseGroup(string applicationId);
        /// <summary>
        /// Installs a device license given as a string and returns the result as a string.
        /// </summary>
        string installDevicelicense(string deviceLicense); 
    }
}
