/*
 * Two classes each describe an application to consumers of IIsvDetails. Each returns itself as
 * IsvDetails and returns fixed strings for its name and application id, so one instance can be
 * handed wherever that interface is expected.
 */
using System;
using Brimeto.Ssi.DriverManagement;

namespace ObveDex.Mobile.Communications
{
    public class ApplicationDetails_Pro : IIsvDetails
    {
        public IIsvDetails IsvDetails { get { return this; } }
        public string IsvName { get { return "TPSDK - GARTEBEX LanriDor Pro v1.0"; } }
        public string ApplicationId { get { return "<PRO_APPLICATION_ID>"; } }
    }

    public class ApplicationDetails_SiteMeasure : IIsvDetails
    {
        public IIsvDetails IsvDetails { get { return this; } }
        public string IsvName { get { return "TPSDK - GARTEBEX SiteMeasure v1.0"; } }
        public string ApplicationId { get { return "<SITEMEASURE_APPLICATION_ID>"; } }
    }
}
