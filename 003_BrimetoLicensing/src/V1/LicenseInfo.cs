/*
 * Wraps a license XML string and the status it was obtained with, and looks up one product's
 * license inside it. GetApplicationLicense checks the status and the string, then hands off to
 * GetProductDetails. GetProductDetails parses the XML, finds the first product element whose guid
 * matches the requested id, and builds an ApplicationLicense from its child elements. Any parse
 * failure reaches the public method's caller as null, while the internal method lets exceptions
 * through.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Brimeto.Licensing.V1
{
    public class LicenseInfo
    {
        public string License { get; private set; }
        public Status Status { get; private set; }

        /// <summary>
        /// Returns null for a non-SOk status, an empty or null license, or any exception while
        /// parsing, so a caller cannot tell these apart from a product that is simply absent.
        /// </summary>
        public ApplicationLicense GetApplicationLicense(string appid)
        {
            // if not SOk => failures
            if (Status != Status.SOk) return null;

            // if License XML not loaded => failures
            if (string.IsNullOrEmpty(License)) return null;

            try
            {
                // We try to load the license XML to find Application license definition
                return GetProductDetails(appid);
            }
            catch
            {
                // ignored
            }

            return null;
        }

        public LicenseInfo(string license, Status status)
        {
            License = license;
            Status = status;
        }

        /// <summary>
        /// Throws on an appid that is not a Guid, malformed XML, a guid text that is not a Guid, or
        /// a date that cannot be parsed. Callers other than GetApplicationLicense must handle these
        /// exceptions.
        /// </summary>
        internal ApplicationLicense GetProductDetails(string appid)
        {
            var products = new Guid(appid);
            var doc = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(License);
            foreach (XmlElement product in doc.DocumentElement.SelectNodes("product"))
            {
                // guid
                var guid = product.SelectSingleNode("guid") as XmlElement;
                if (guid == null)
                    continue;

                // Guids are compared as values, so letter case and brace formatting of the two
                // strings do not matter. A product whose guid text is not a Guid throws and ends
                // the whole search.
                if (products != new Guid(guid.InnerText))
                    continue;

                // hit
                string name = string.Empty;
                var node = product.SelectSingleNode("name") as XmlElement;
                if (node != null)
                {
                    name = node.InnerText;
                }

                string displayname = string.Empty;
                var node2 = product.SelectSingleNode("displayname") as XmlElement;
                if (node2 != null)
                {
                    displayname = node2.InnerText;
                }


                // With no type element the type stays None. Any text other than timed or full, for
                // example "trial", becomes Demo.
                var type = ApplicationLicense.LicenseType.None;
                var typenode = product.SelectSingleNode("type") as XmlElement;
                if (typenode != null)
                {
                    switch (typenode.InnerText.ToLower())
                    {
                        case "timed":
                            type = ApplicationLicense.LicenseType.Timed;
                            break;
                        case "full":
                            type = ApplicationLicense.LicenseType.Full;
                            break;
                        default:
                            type = ApplicationLicense.LicenseType.Demo;
                            break;
                    }
                }

                var activation = DateTime.MinValue;
                var activationnode = product.SelectSingleNode("activation") as XmlElement;
                if (activationnode != null)
                {
                    activation = DateTime.Parse(activationnode.InnerText, CultureInfo.InvariantCulture);
                }

                var expiration = DateTime.MaxValue;
                var expirationnode = product.SelectSingleNode("expiration") as XmlElement;
                if (expirationnode != null)
                {
                    expiration = DateTime.Parse(expirationnode.InnerText, CultureInfo.InvariantCulture);
                }

                var application_data = string.Empty;
                var application_datanode = product.SelectSingleNode("applicationdata") as XmlElement;
                if (application_datanode != null)
                {
                    application_data = application_datanode.InnerText;
                }

                var productinfo =
                   new ApplicationLicense(appid, name, displayname, type, activation, expiration, application_data);
                return productinfo;
            }

            return null;
        }
    }
}
