/*
 * Defines two JSON shapes: a pointing request with horizontal and vertical angles and a laser
 * flag, and a position record with value equality over all ten of its properties. PositionInfo
 * overrides Equals and GetHashCode together, and GetHashCode mixes exactly the fields the private
 * Equals compares. Two records holding the same values therefore match in comparisons and act as
 * the same dictionary key.
 */
using Newtonsoft.Json;
namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class PointingInfo
    {
        /// <summary>
        /// Indicated the horizontal angle.
        /// </summary>
        [JsonProperty("HA")]
        public double HA { get; set; }

        /// <summary>
        /// Indicates the vertical angle.
        /// </summary>
        [JsonProperty("VA")]
        public double VA { get; set; }

        /// <summary>
        /// Indicates the laser pointer activation.
        /// </summary>
        [JsonProperty("laserEnabled")]
        public bool LaserEnabled { get; set; }
    }

    internal class PositionInfo
    {
        [JsonProperty("confidence")]
        public double Confidence { get; set; }

        [JsonProperty("deltaAltitude")]
        public double DeltaAltitude { get; set; }

        [JsonProperty("firmwareVersion")]
        public string FirmwareVersion { get; set; }

        [JsonProperty("linkedTZF")]
        public string LinkedTzf { get; set; }

        [JsonProperty("moveX")]
        public double MoveX { get; set; }

        [JsonProperty("moveY")]
        public double MoveY { get; set; }

        [JsonProperty("orientation")]
        public double Orientation { get; set; }

        [JsonProperty("stepStrideOffset")]
        public double StepStrideOffset { get; set; }

        [JsonProperty("stepStrideSlope")]
        public double StepStrideSlope { get; set; }

        [JsonProperty("timestamp")]
        public double Timestamp { get; set; }

        /// <summary>
        /// The as cast turns any argument that is not a PositionInfo into null, which the private
        /// overload treats as unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as PositionInfo);
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed, then for each field multiplies by a fixed factor and adds
            // that field's hash, so field order changes the result and overflow wraps under the
            // default unchecked context. Null strings hash through
            // EqualityComparer<string>.Default, which gives 0 instead of throwing.
            var hashCode = 1741794385;
            hashCode = hashCode * -1521134295 + Confidence.GetHashCode();
            hashCode = hashCode * -1521134295 + DeltaAltitude.GetHashCode();
            hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(FirmwareVersion);
            hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(LinkedTzf);
            hashCode = hashCode * -1521134295 + MoveX.GetHashCode();
            hashCode = hashCode * -1521134295 + MoveY.GetHashCode();
            hashCode = hashCode * -1521134295 + Orientation.GetHashCode();
            hashCode = hashCode * -1521134295 + StepStrideOffset.GetHashCode();
            hashCode = hashCode * -1521134295 + StepStrideSlope.GetHashCode();
            hashCode = hashCode * -1521134295 + Timestamp.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Equality compares every field; a null argument gives false.
        /// </summary>
        private bool Equals(PositionInfo obj)
        {
            // Doubles compare with Equals, so NaN matches NaN here, in line with GetHashCode;
            // strings compare ordinally and two nulls count as equal.
            return obj != null &&
                   Confidence.Equals(obj.Confidence) &&
                   DeltaAltitude.Equals(obj.DeltaAltitude) &&
                   string.Equals(FirmwareVersion, obj.FirmwareVersion) &&
                   string.Equals(LinkedTzf, obj.LinkedTzf) &&
                   MoveX.Equals(obj.MoveX) &&
                   MoveY.Equals(obj.MoveY) &&
                   Orientation.Equals(obj.Orientation) &&
                   StepStrideOffset.Equals(obj.StepStrideOffset) &&
                   StepStrideSlope.Equals(obj.StepStrideSlope) &&
                   Timestamp.Equals(obj.Timestamp);
        }
    }
}
