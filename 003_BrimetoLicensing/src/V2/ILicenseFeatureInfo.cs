/*
 * A named license feature whose data is read raw, by field, or as key-value rows.
 */
using System.Collections.Generic;
namespace Brimeto.Licensing.V2
{
    public interface ILicenseFeatureInfo
    {
        string Name { get; }

        string Data { get; }

        string GetDataField(string fieldName);

        IList<IDictionary<string, string>> DataItems { get; }
    }
}
