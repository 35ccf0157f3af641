namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Source type of DataExchangeStream
    /// </summary>
    public enum StreamType
    {
        /// <summary>
        /// NONE is the default value 0, so an unset stream type reads as NONE.
        /// </summary>
        NONE,
        File, 
        Serial,
        RemoteFile,
    }
}
