using System;

namespace GARTEBEX.DataExchange.Models
{
    public class MemberInfo
    {
        

        public MemberData data { get; set; }

        /// <summary>
        /// success is a string here, unlike the bool in Success.
        /// </summary>
        public string success { get; set; }
        
    }


    public class MemberData
    {
        public string firstName { get; set; }

        public string lastName { get; set; }

        public string shortname { get; set; }
        
        public string timeZone { get; set; }

        public string gmtoffset { get; set; }

        /// <summary>
        /// The local time difference in seconds, according to the GMT offset the server knows about this member.
        /// </summary>
        public TimeSpan LocalDifference
        {
            get
            {
                TimeSpan localDifference = DateTime.Now - DateTime.Now.ToUniversalTime();
                int offset = 0;
                // A missing or unparsable gmtoffset leaves offset at 0, so the result is just
                // minus the device's own UTC offset.
                Utilities.Utilities.TryParse(this.gmtoffset, out offset);

                TimeSpan span = new TimeSpan (0, 0, offset); 

                // Example: gmtoffset 3600 on a device at UTC+2 gives 1h - 2h = -1h.
                return span - localDifference; // because local time on system is what we are measuring, so subtract it from the returned total.
            }
            
        }
        
    }

}
