/*
 * An immutable pair of a serial number string and the Status reported when obtaining it.
 */
namespace Brimeto.Licensing.V1
{
    public class SerialInfo
    {
        public string Serial { get; private set; }
        public Status Status { get; private set; }

        public SerialInfo(string serial, Status status)
        {
            Serial = serial;
            Status = status;
        }
    }
}
