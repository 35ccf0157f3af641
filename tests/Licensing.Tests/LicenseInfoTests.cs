/*
 * Tests for LicenseInfo, which takes license XML and a read status and, through
 * GetApplicationLicense, finds the product whose guid matches an application id and maps its child
 * elements onto an ApplicationLicense. They show that the match ignores braces and letter case,
 * how type strings map, the defaults for missing fields, and that a bad status, unreadable XML or
 * an unparseable field gives null instead of an exception.
 */
using System;
using Brimeto.Licensing.V1;
using Xunit;

public class LicenseInfoTests
{
    /// <summary>
    /// Lower case without braces; the first test stores it braced and in upper case, so the lookup
    /// compares GUID values, not text.
    /// </summary>
    const string App = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

    /// <summary>
    /// Every document starts with a non-matching product, so the lookup must pass over products
    /// before finding its own.
    /// </summary>
    static string Xml(string product) => $"<licenses><product><guid>00000000-0000-0000-0000-000000000001</guid></product>{product}</licenses>";

    [Fact]
    public void ReadsTheMatchingProduct()
    {
        // Activation is written year-month-day and expiration month/day/year; the asserts below
        // show both formats are parsed.
        var info = new LicenseInfo(Xml("<product><guid>{3F2504E0-4F89-11D3-9A0C-0305E82C3301}</guid><name>SM</name>" +
            "<displayname>SiteMeasure</displayname><type>Timed</type><activation>2026-11-01</activation>" +
            "<expiration>12/31/2026</expiration><applicationdata>scan</applicationdata></product>"), Status.SOk);

        var license = info.GetApplicationLicense(App);

        // ApplicationId is the id as asked for, not the braced upper-case form found in the file.
        Assert.Equal(App, license.ApplicationId);
        Assert.Equal("SM", license.Name);
        Assert.Equal("SiteMeasure", license.DisplayName);
        Assert.Equal(ApplicationLicense.LicenseType.Timed, license.Type);
        Assert.Equal(new DateTime(2026, 11, 1), license.Activation);
        Assert.Equal(new DateTime(2026, 12, 31), license.Expiration);
        Assert.Equal("scan", license.FeatureData);
    }

    /// <summary>
    /// Lower-case "full" maps to Full and "trial" to Demo; a product with no type element gives
    /// None.
    /// </summary>
    [Theory]
    [InlineData("<type>full</type>", ApplicationLicense.LicenseType.Full)]
    [InlineData("<type>trial</type>", ApplicationLicense.LicenseType.Demo)]
    [InlineData("", ApplicationLicense.LicenseType.None)]
    public void TypeAndMissingFields(string type, ApplicationLicense.LicenseType expected)
    {
        var license = new LicenseInfo(Xml($"<product><guid>{App}</guid>{type}</product>"), Status.SOk).GetApplicationLicense(App);

        Assert.Equal(expected, license.Type);
        // Missing dates give an open range, MinValue to MaxValue, and a missing name gives an
        // empty string rather than null.
        Assert.Equal(DateTime.MinValue, license.Activation);
        Assert.Equal(DateTime.MaxValue, license.Expiration);
        Assert.Equal(string.Empty, license.Name);
    }

    /// <summary>
    /// Each case gives null: a non-OK status with valid XML, empty text, truncated XML, an
    /// unparseable activation date, a product with no guid, and a matching product nested one level
    /// below the root.
    /// </summary>
    [Theory]
    [InlineData("<licenses><product><guid>" + App + "</guid></product></licenses>", Status.ELicensefileInvalid)]
    [InlineData("", Status.SOk)]
    [InlineData("<licenses><product><guid>" + App, Status.SOk)]
    [InlineData("<licenses><product><guid>" + App + "</guid><activation>someday</activation></product></licenses>", Status.SOk)]
    [InlineData("<licenses><product><name>no guid</name></product></licenses>", Status.SOk)]
    [InlineData("<licenses><group><product><guid>" + App + "</guid></product></group></licenses>", Status.SOk)]
    public void NullWhenNoLicenceCanBeRead(string xml, Status status)
    {
        Assert.Null(new LicenseInfo(xml, status).GetApplicationLicense(App));
    }

    [Fact]
    public void FirstMatchingProductWins()
    {
        var info = new LicenseInfo(Xml($"<product><guid>{App}</guid><name>first</name></product><product><guid>{App}</guid><name>second</name></product>"), Status.SOk);

        Assert.Equal("first", info.GetApplicationLicense(App).Name);
        // An id that is not a GUID matches nothing and gives null.
        Assert.Null(info.GetApplicationLicense("not a guid"));
    }
}
