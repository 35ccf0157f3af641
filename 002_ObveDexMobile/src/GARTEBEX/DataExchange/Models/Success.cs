/*
 * Success carries a single bool result; UploadSuccess adds the entry id, path, MD5 hash and raw
 * JSON text of an upload reply.
 */
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    public class Success
    {
        public bool success { get; set; }
    }

    public class UploadSuccess : Success
    {
        public string entryId { get; set; }

        public string path { get; set; }

        public string md5hash { get; set; }

        public string JsonStringRaw { get; set; }
        
    }
}
