/*
 * Carries an organizations response: an array of OrganizationData records and a success value kept
 * as a string, not a bool.
 */
namespace GARTEBEX.DataExchange.Models
{
    public class OrganizationsInfo
    {
        public OrganizationData[] organizations { get; set; }

        public string success { get; set; }
            
    }

    public class OrganizationData
    {
        public string orgId { get; set; }

        public string orgtype { get; set; }

        public string shortname { get; set; }
        
        public string title { get; set; }

        public string orgStatus { get; set; }
    }
}
