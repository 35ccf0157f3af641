/*
 * Describes a joystick move sent as JSON: a motion type, plus horizontal and vertical speeds and
 * delta angles as floats.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class JoystickMoveRequest
    {
        
        /// <summary>
        /// StringEnumConverter writes the enum member's name rather than its number.
        /// </summary>
        [JsonProperty("motionType"), JsonConverter(typeof(StringEnumConverter))]
        public MotionType MotionType { get; set; }

        [JsonProperty("hSpeed")]
        public float HSpeed { get; set; }

        [JsonProperty("vSpeed")]
        public float VSpeed { get; set; }

        [JsonProperty("hDeltaAngle")]
        public float HDeltaAngle { get; set; }

        [JsonProperty("vDeltaAngle")]
        public float VDeltaAngle { get; set; }
    }
}
