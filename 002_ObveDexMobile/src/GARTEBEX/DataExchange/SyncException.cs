using System;

namespace GARTEBEX.DataExchange
{
    /// <summary>
    /// A synchronisation step (listing, reading, writing or deleting a file) failed.
    /// </summary>
    public class SyncException : Exception
    {
        public SyncException(string message)
            : base(message)
        {
        }

        public SyncException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
