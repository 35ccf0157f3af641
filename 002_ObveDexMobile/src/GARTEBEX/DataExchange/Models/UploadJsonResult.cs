/*
 * Pairs a typed Result value with a RawrJson string.
 */
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    public class UploadJsonResult<T>
    {
        public T Result { get; set; }

        public string RawrJson { get; set; }
    }
}
