/*
 * Holds one product's license as read from license XML: an immutable record whose setters are
 * private and whose only constructor is internal, so instances come from inside the assembly, as
 * LicenseInfo.GetProductDetails builds them.
 */
namespace Brimeto.Licensing.V1
{
    public class ApplicationLicense
    {
        /// <summary>
        /// A parsed product gets None when its XML has no type element, and Demo for any
        /// unrecognised type text.
        /// </summary>
        public enum LicenseType
        {
            Full = 0,
            Timed = 1,
            Demo = 2,
            None = 3
        }

        public string ApplicationId { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public LicenseType Type { get; private set; }
        public System.DateTime Activation { get; private set; }
        public System.DateTime Expiration { get; private set; }
        public string FeatureData { get; private set; }
        internal ApplicationLicense(string appid, string name, string displayname, LicenseType type, System.DateTime activation, System.DateTime expiration, string feature_data)
        {
            this.ApplicationId = appid;
            this.Name = name;
            this.DisplayName = displayname;
            this.Type = type;
            this.Activation = activation;
            this.Expiration = expiration;
            this.FeatureData = feature_data;
        }
    }
}
