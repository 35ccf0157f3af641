/*
 * Plain containers for a device listing: Devices carries an array of Device records plus two
 * license counters, and each Device holds only string fields. No logic runs here. Deserialization
 * fills the lowercase property names directly, so the names must match the incoming keys exactly.
 * An absent key leaves a string null and a counter zero.
 */
using Brimeto.Contracts;

namespace GARTEBEX.DataExchange.Models
{
    public class Devices
    {
        private Device[] _devices;
        /// <summary>
        /// Backed by a private field with no default, so it stays null until something assigns an
        /// array.
        /// </summary>
        public Device[] devices
        {
            get
            {
                return _devices;
            }
            set
            {
                _devices = value;
            }
        }
                                        
        /// <summary>
        /// Total device licenses available; pair with devicelicenseused to work out how many
        /// remain, e.g. 10 and 7 leave 3.
        /// </summary>
        public int devicelicensecount { get; set; }

        public int devicelicenseused { get; set; }
    }

    public class Device
    {
        public string assetnumber { get; set; }
                
        public string commands { get; set; }
                        
        public string description { get; set; }
                        
        public string orgDisplayName { get; set; }
                
        public string orgId { get; set; }
                
        public string orgName { get; set; }
                
        public string owner { get; set; }
                
        public string serialnumber { get; set; }
                
        public string shortname { get; set; } // yes, TC uses shortname to indicate the serial number
                                
        public string status { get; set; }
        
        public string devicetypeid { get; set; }
        
        public string devicetype { get; set; }
        
        public string deviceid { get; set; }

        public string statusupdateretentioninterval { get; set; } // longest interval allowed between status updates (the longest heartbeat allowed)

    }

}
