/*
 * An exception type that carries only a message, with no inner exception.
 */
using System;

namespace Brimeto.Licensing.V2
{
    public class NetworkOnMainThreadException : Exception
    {
        public NetworkOnMainThreadException(string message) : base(message)
        {
        }
    }
}
