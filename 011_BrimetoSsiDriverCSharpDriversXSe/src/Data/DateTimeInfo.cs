using System;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    /// <summary>
    /// This carries no JSON name attribute, so the default member name mapping applies.
    /// </summary>
    internal class DateTimeInfo
    {
        /// <summary>
        /// Date and time of the instrument.
        /// </summary>
        public DateTime DateTime { get; set; }
    }
}
