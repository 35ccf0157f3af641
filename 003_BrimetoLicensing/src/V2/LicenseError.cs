/*
 * An immutable error record pairing a message with a tracking id. LicenseException carries one and
 * reuses its message.
 */
namespace Brimeto.Licensing.V2
{
    public class LicenseError
    {
        public LicenseError(string trackingId, string message)
        {
            TrackingId = trackingId;
            Message = message;
        }

        public string Message { get; private set; }
        public string TrackingId { get; private set; }
    }
}
