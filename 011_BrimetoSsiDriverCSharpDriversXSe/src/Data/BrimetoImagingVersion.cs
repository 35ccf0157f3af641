/*
 * Converts System.Version values to and from JSON strings, accepting a leading letter on read, and
 * pairs a package id with such a version.
 */
using System;
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    public class VersionConverter : JsonConverter<Version>
    {
        public override void WriteJson(JsonWriter writer, Version value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override Version ReadJson(JsonReader reader, Type objectType, Version existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            var versionString = (string) reader.Value;

            // A leading letter is dropped and ".0" appended, so "V2.1" reads as 2.1.0; null or
            // empty strings go to new Version unchanged, which throws.
            if (!string.IsNullOrEmpty(versionString) && char.IsLetter(versionString[0]))
            {
                //skip first V
                versionString = versionString.Substring(1, versionString.Length - 1) + ".0";
            }

            var version = new Version(versionString);
            return version;
        }
    }

    public class NuGetPackage
    {
        public string PackageId { get; set; }
        public Version Version { get; set; }
    }
}
