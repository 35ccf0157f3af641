// Prints one application's licence from a V1 licence XML file, or why there is none,
// then what the licensing factory answers.
// Usage: dotnet run --project examples/Licensing -- LICENSE.xml APPLICATION-GUID
using System;
using System.IO;
using Brimeto.Licensing;
using Brimeto.Licensing.V1;

if (args.Length != 2)
{
    Console.WriteLine("usage: Licensing.Example LICENSE.xml APPLICATION-GUID");
    return 2;
}
var info = File.Exists(args[0])
    ? new LicenseInfo(File.ReadAllText(args[0]), Status.SOk)
    : new LicenseInfo(string.Empty, Status.ELicensefileNotfound);
var license = info.GetApplicationLicense(args[1]);
if (license == null)
{
    Console.WriteLine(info.Status != Status.SOk
        ? $"no licence: {info.Status}"
        : $"no licence for {args[1]} (no matching product, or the file is empty or malformed)");
}
else
{
    Console.WriteLine($"{license.DisplayName} ({license.Name}): {license.Type}");
    Console.WriteLine($"  valid {license.Activation:yyyy-MM-dd} .. {license.Expiration:yyyy-MM-dd}");
    Console.WriteLine($"  application data: {license.FeatureData}");
}

var licensing = LicensingFactory.CreateV1Licensing();
Console.WriteLine($"factory: serial '{licensing.SerialNumber.Serial}' ({licensing.SerialNumber.Status}), " +
    $"default licence {licensing.DefaultLicense.Status}, download {(licensing.DownloadLicense() ? "done" : "refused")}");
return license == null ? 1 : 0;
