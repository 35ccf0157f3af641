/*
 * An exception carrying a message and, through the second constructor, an inner exception for the
 * underlying cause.
 */
namespace Brimeto.Licensing.V1
{
    public class OnlineLicensingException : System.Exception
    {
        public OnlineLicensingException(string message) : base(message)
        {
        }

        public OnlineLicensingException(string message, System.Exception exception) : base(message, exception)
        {

        }
    }
}
