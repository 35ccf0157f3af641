using System;
using Brimeto.Ssi.DriverCommon.Core.Windows;
using Brimeto.Ssi.Interfaces;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    /// <summary>
    /// Metadata for the X-Series driver
    /// </summary>
    class DriverMetadata : IDriverInformation
    {
        /// <summary>
        /// Get a Guid that uniquely identifies this driver
        /// </summary>
        /// <remarks>
        /// When a driver is released, it will be assigned a Guid. That Guid should never change for the
        /// life of the driver
        /// </remarks>
        public Guid UniqueId { get { return new Guid(@"CCB8D6D3-841D-43D7-AC07-6E68E6353DEA"); } }

        /// <summary>
        /// Get the display name of the driver
        /// </summary>
        /// <remarks>
        /// The display name will be shown to end users to identify the sensor
        /// </remarks>
        public string DisplayName { get { return @"Brimeto X-Series Driver"; } }

        /// <summary>
        /// Get the version of this instance of the driver
        /// </summary>
        /// <remarks>
        /// The format of the driver version number should be in the form "YYYY.MM.BuildNumber".
        /// For example, build number 127 released in November 2017 should be "2017.11.127"
        /// </remarks>
        public string Version { get { return typeof(DriverMetadata).Assembly.GetName().Version.ToString(); } }

        /// <summary>
        /// Get the copyright information for the driver
        /// </summary>
        public string Copyright { get { return @"Copyright (c) 2024, Brimeto Inc."; } }

        /// <summary>
        /// Get the product code for the driver.
        /// </summary>
        /// <remarks>
        /// If this driver checks for proper licensing at the time the driver is created,
        /// this name must equal the name used by the licensing plugin to enable this driver.
        /// If the licensing plugin generates license keys, setting this name incorrectly 
        /// will cause valid keys to appear rejected.
        /// </remarks>
        public string LicenseName { get { return "DalroRio"; } }
    }
}
