using System;
using System.Collections.Generic;
using System.Text;

namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Builds a request address from a base url, a command path and escaped query values, e.g.
    /// ("https://host/api/", "dir") with path "/a b" gives "https://host/api/dir?path=%2Fa%20b".
    /// </summary>
    public class QueryString
    {
        private readonly string _address;
        private readonly List<KeyValuePair<string, string>> _values = new List<KeyValuePair<string, string>>();

        public QueryString(string baseUrl, string command)
        {
            var root = (baseUrl ?? string.Empty).TrimEnd('/');
            var path = (command ?? string.Empty).TrimStart('/');
            _address = path.Length == 0 ? root : root + "/" + path;
        }

        /// <summary>
        /// Values are kept in the order added; a key added twice is sent twice.
        /// </summary>
        public void AddValue(string key, string value)
        {
            _values.Add(new KeyValuePair<string, string>(key, value ?? string.Empty));
        }

        public override string ToString()
        {
            if (_values.Count == 0)
                return _address;

            var sb = new StringBuilder(_address);
            sb.Append(_address.Contains("?") ? '&' : '?');
            for (int i = 0; i < _values.Count; i++)
            {
                if (i > 0)
                    sb.Append('&');
                sb.Append(Uri.EscapeDataString(_values[i].Key));
                sb.Append('=');
                sb.Append(Uri.EscapeDataString(_values[i].Value));
            }

            return sb.ToString();
        }
    }
}
