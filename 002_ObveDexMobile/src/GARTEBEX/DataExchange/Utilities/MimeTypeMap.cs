using System;
using System.Collections.Generic;

namespace GARTEBEX.DataExchange.Utilities
{
    /// <summary>
    /// Content type sent with an uploaded file, chosen by its extension.
    /// </summary>
    public static class MimeTypeMap
    {
        private const string DefaultMimeType = "application/octet-stream";

        private static readonly Dictionary<string, string> _mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".csv", "text/csv" },
            { ".txt", "text/plain" },
            { ".xml", "application/xml" },
            { ".json", "application/json" },
            { ".htm", "text/html" },
            { ".html", "text/html" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".bmp", "image/bmp" },
            { ".pdf", "application/pdf" },
            { ".zip", "application/zip" },
            { ".dxf", "image/vnd.dxf" },
        };

        /// <summary>
        /// Accepts the extension with or without its dot; unknown or empty extensions give
        /// application/octet-stream.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
                return DefaultMimeType;

            if (!extension.StartsWith("."))
                extension = "." + extension;

            string mimeType;
            return _mimeTypes.TryGetValue(extension, out mimeType) ? mimeType : DefaultMimeType;
        }
    }
}
