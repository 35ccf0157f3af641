namespace DriverInfo;

using System;
using Brimeto.Ssi;

/// <summary>
/// DalroRio driver information.
/// </summary>
internal class DriverInformation : IDriverInformation
{
    /// <summary>
    /// Driver unique identifier.
    /// IMPORTANT - do not change unless you change from one .Net platform to another!
    /// You must create a New GUID and retain it for the full life of the driver design.
    /// </summary>
    public Guid UniqueId => new Guid("79C58F2B-790B-446E-AFE5-964424AA4027");

    /// <summary>
    /// DisplayName which will be displayed to client application users.
    /// </summary>
    public string DisplayName => "Brimeto X-Series Proxy Driver";

    /// <summary>
    /// Gets driver version.
    /// </summary>
    public string Version => ProductStrings.SdkVersion;

    /// <summary>
    /// Gets driver copyright.
    /// </summary>
    public string Copyright => ProductStrings.CopyrightNotice;

    /// <summary>
    /// Gets driver license name.
    /// </summary>
    public string LicenseName => "DalroRio";
}
