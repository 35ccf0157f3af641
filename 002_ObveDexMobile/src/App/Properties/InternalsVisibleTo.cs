using System.Runtime.CompilerServices;

// The unit tests reach the internal DXF reader classes, the instrument tests the station setup tools.
[assembly: InternalsVisibleTo("ObveDexMobile.Tests")]
[assembly: InternalsVisibleTo("ObveDexMobile.Drivers.Tests")]
