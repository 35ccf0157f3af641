/*
 * A Serial and Status pair. Unlike the V1 type, both properties can be set publicly.
 */
namespace Brimeto.Licensing.V2
{
    public class SerialInfo
    {
        public Status Status { get; set; }
        public string Serial { get; set; }
    }
}
