// Stand-in for the Brimeto licensing runtime and its licence server, which can't be had here.
// It always refuses: no default licence, no serial number, and every add, download, read or
// import fails the way V1.ILicensing reports failure. No licence or key is made anywhere.
namespace Brimeto.Licensing
{
    public static class LicensingFactory
    {
        public static V1.ILicensing CreateV1Licensing()
        {
            return new RefusingLicensing();
        }

        private class RefusingLicensing : V1.ILicensing
        {
            private const V1.Status Refused = V1.Status.ELicensingdllNotFound;

            public V1.LicenseInfo DefaultLicense
            {
                get { return new V1.LicenseInfo(string.Empty, Refused); }
            }

            public V1.SerialInfo SerialNumber
            {
                get { return new V1.SerialInfo(string.Empty, Refused); }
            }

            public bool AddProductLicense(string userName, string password, string partNumber, string serialNumber)
            {
                return false;
            }

            public bool DownloadLicense()
            {
                return false;
            }

            public bool DownloadLicense(string serialNumber, string filename)
            {
                return false;
            }

            public V1.LicenseInfo GetLicense(string path)
            {
                return new V1.LicenseInfo(string.Empty, Refused);
            }

            public void ImportLicense(string path)
            {
                throw new V1.OnlineLicensingException("The licensing runtime is not available.");
            }
        }
    }
}
