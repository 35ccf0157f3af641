/*
 * Contract for one license in a group: identity, source, type, expiry as text and in days, values
 * looked up by key, and named features.
 */
namespace Brimeto.Licensing.V2
{
    public interface ILicenseInfo
    {
        bool HasExpired { get; }

        string Source { get; }

        string ProductId { get; }

        string Name { get; }

        string ShortName { get; }

        string UTCExpiryDateTime { get; }

        string Expires { get; }

        string Type { get; }

        string GetValue(string key);

        ILicenseFeatureInfo GetLicenseFeature(string feature);

        int DaysUntilExpired();
    }
}
