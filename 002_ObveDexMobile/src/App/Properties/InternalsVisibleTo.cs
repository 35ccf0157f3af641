using System.Runtime.CompilerServices;

// The unit tests reach the internal DXF reader classes.
[assembly: InternalsVisibleTo("ObveDexMobile.Tests")]
