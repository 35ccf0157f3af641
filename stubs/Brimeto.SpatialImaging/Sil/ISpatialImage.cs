// Stand-in for the outside Brimeto spatial-image interface (Brimeto.Sil.Interfaces): the
// calibrated camera model of one instrument image.
using System;
using System.Collections.Generic;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Converts between points of the instrument frame and normalized pixels (0 to 1 across
    /// columns and down rows).
    /// </summary>
    public interface ISpatialImage
    {
        IEnumerable<Type> ListPropertyTypes { get; }

        void PointToPixel(double x, double y, double z, out double normalizedColumn, out double normalizedRow);

        void PointToPixelExtrapolated(double x, double y, double z, out double normalizedColumn, out double normalizedRow);

        void PixelToPoint(double normalizedColumn, double normalizedRow, double distanceToSubjectInMeter, out double x, out double y, out double z);

        void PixelToAngles(double normalizedColumn, double normalizedRow, double distanceToSubject, out double ha, out double va);

        void PixelToDirection(double normalizedColumn, double normalizedRow, out double lensPosX, out double lensPosY, out double lensPosZ, out double pixelDirX, out double pixelDirY, out double pixelDirZ);

        void PrincipalPointPixel(out double normalizedColumn, out double normalizedRow);

        void GetTelescopeBeam(out double normalizedColumn, out double normalizedRow);

        void GetTelescopeBeam(out double normalizedColumn, out double normalizedRow, double slopeDistance);

        double HorizontalFieldOfViewInRadian();

        double VerticalFieldOfViewInRadian();

        T GetProperty<T>() where T : ISpatialImagingProperty;
    }
}
