/*
 * Holds a one-time copy of panorama capture progress: the total and completed image counts are
 * copied from an estimate at construction and never change afterwards.
 */
using System;
using Brimeto.Ssi.Interfaces.Utilities;
using Brimeto.Ssi.Interfaces.Vision.Panorama;

namespace ProjectSally.Ssi
{
    public class PanoramaProgress
    {
        public Int32 Total { get; private set; }

        public Int32 Complete { get; private set; }

        public PanoramaProgress(IPanoramaEstimate estimate)
        {
            Total = estimate.ImagesTotal;
            Complete = estimate.ImagesCompleted;
        }
    }
}
