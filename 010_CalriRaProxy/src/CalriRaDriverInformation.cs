using System;
using Brimeto.Ssi;

namespace CalriRa.Proxy
{
  class CalriRaDriverInformation : IDriverInformation    
  {
    public Guid UniqueId
    {
      // A new Guid is parsed on each read, yet always equal, since the literal never changes.
      get { return new Guid("1FDEB33D-B97B-4913-B135-DE4DB8A504D7"); }
    }

    public string DisplayName
    {
      get { return "CalriRa Proxy Driver"; }
    }

    public string Version
    {
      get { return AssemblyInfo.FileVersion; }
    }

    public string Copyright
    {
      get { return AssemblyInfo.CopyrightNotice; }
    }

    public string LicenseName 
    { 
      get { return "CalriRa"; } 
    }
  }
}
