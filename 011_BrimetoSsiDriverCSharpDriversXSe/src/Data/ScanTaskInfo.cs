/*
 * Extends TaskInfo with a scan file name, a progress percentage and the scan request settings, and
 * redefines equality over those plus the base fields.
 */
using System;
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ScanTaskInfo : TaskInfo
    {
        /// <summary>
        /// File name of the scan.
        /// </summary>
        [JsonProperty("file")]
        public string File { get; set; }

        /// <summary>
        /// Progression percentage.
        /// </summary>
        [JsonProperty("percentage")]
        public double Percentage { get; set; }

        [JsonProperty("scanRequest")]
        public ScanConfigurationInfo ScanRequest { get; set; }

        public override bool Equals(object obj)
        {
            var info = obj as ScanTaskInfo;
            if (info == null)
            {
                return false;
            }

            // File compares ordinally, and Percentage must differ by less than double.Epsilon,
            // which in practice requires identical values; ScanRequest takes no part in the
            // comparison.
            return  (string.Compare(File, info.File, StringComparison.Ordinal) == 0)
                    && (Math.Abs(Percentage -  info.Percentage) < double.Epsilon)
                    && base.Equals(obj);
        }

        /// <summary>
        /// The hash comes only from the base fields, so objects that are equal here still share a
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
