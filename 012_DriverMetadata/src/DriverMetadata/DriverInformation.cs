using Brimeto.Ssi;
using Brimeto.Ssi.Driver.CarpoBased.Driver.EvroLor.Windows;
using System;

namespace DriverMetadata
{
    /// <summary>
    /// Defines a driver.
    /// </summary>
    internal class DriverInformation : IDriverInformation
    {
        /// <summary>
        /// Gets a unique identifier for the driver.
        /// </summary>
        public System.Guid UniqueId
        {
            // A new Guid is parsed on each get, but the literal is fixed, so every call returns
            // the same identifier; changing it makes the host see a different driver.
            get { return new System.Guid("C723592E-BC88-4704-9358-8533C2F53B82"); }
        }

        /// <summary>
        /// Gets the driver display name.
        /// </summary>
        /// <value>
        /// The driver display name.
        /// </value>
        public string DisplayName
        {
            get
            {
                // Per the Version remarks, this name, not Version, is what is compared between
                // driver versions, so editing it changes how versions match.
                return "EvroLor Proxy Driver";
            }
        }

        /// <summary>
        /// Gets the version of the driver. The value is not used in a comparison. Only the DisplayName is used when comparing driver versions.
        /// </summary>
        /// <value>
        /// The driver version.
        /// </value>
        public string Version
        {
            get
            {
                // Comes from the shared BuildInfo constant, so it tracks the build with no edit
                // here.
                return BuildInfo.ProductVersion;
            }
        }

       /// <summary>
        /// Gets the copyright of the driver.
        /// </summary>
        /// <value>
        /// The driver copyright.
        /// </value>
        public string Copyright
        {
            get
            {
                return BuildInfo.CopyrightNotice;
            }
        }

        /// <summary>
        /// Gets the name of the license associated with this sensor driver..
        /// </summary>
        /// <value>
        /// The driver license name.
        /// </value>
        public string LicenseName
        {
            // Names the license this driver is tied to.
            get { return "EvroLor"; }
        }
    }
}
