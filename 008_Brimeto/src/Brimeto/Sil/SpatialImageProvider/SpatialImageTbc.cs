/*
 * Implements ISpatialImage by wrapping an RDImage that holds the camera model, lens distortion,
 * crop and telescope pose. It converts between normalized image coordinates, pixels, 3D points and
 * survey angles. NormalizedToImagePixel and ImageToNormalizedPixel are exact inverses: both apply
 * the trunnion rotation about the image center and the _crossX/_crossY offsets. Every point and
 * pixel conversion goes through one of them; PrincipalPointPixel does not. AdjustTelescopeBeam
 * computes the cross offsets only during construction, from the projected telescope beam.
 * GetProperty rebuilds property objects from the stored state.
 */
using System;
using System.Collections.Generic;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.Interfaces;
using Brimeto.Vce.Data.RawData;
using Brimeto.Vce.Geometry;

using Camera = Brimeto.Contracts.SpatialImaging.ICameraProperty;

namespace Brimeto.Sil.SpatialImageProvider
{
    /// <summary>
    /// Spatial image provider The TBC way.
    /// </summary>
    internal class SpatialImageTbc : ISpatialImage
    {
        /// <summary>
        /// Carries the camera (optics, sensor size, principal point, camera pose relative to the
        /// telescope), the crop, and the telescope position and orientation; every projection
        /// delegates to it.
        /// </summary>
        private readonly RDImage _image;

        /// <summary>
        /// Set only when an EDM property reaches the seven-argument constructor; otherwise it keeps
        /// its default value. GetTelescopeBeam rotates the beam by it.
        /// </summary>
        private readonly BiVector3D _edmRotation;

        /// <summary>
        /// Only stored and returned by GetProperty; no conversion reads it.
        /// </summary>
        private readonly Vector3D _edmTranslation;

        /// <summary>
        /// Tracker offsets in normalized units. A non-zero value makes AdjustTelescopeBeam place
        /// the telescope beam near 0.5 plus the offset. GetProperty returns both offsets unchanged.
        /// </summary>
        private double _horizontalOffset;

        private double _verticalOffset;

        /// <summary>
        /// Normalized row (X) and column (Y) shifts, added in ImageToNormalizedPixel and subtracted
        /// in NormalizedToImagePixel. They stay zero unless AdjustTelescopeBeam sets them from a
        /// non-zero tracker offset.
        /// </summary>
        private double _crossX;
        private double _crossY;

        /// <summary>
        /// Rotation angle in radians about the image center, used by both normalized conversions.
        /// </summary>
        private double _trunnion;

        /// <summary>
        /// The six-argument constructor runs first and already calls AdjustTelescopeBeam while the
        /// EDM rotation is still at its default. Here the cross offsets are reset to 0 before
        /// recomputing. This is needed because GetTelescopeBeam goes through
        /// ImageToNormalizedPixel, which adds the current offsets, so keeping them would fold the
        /// first result into the new one.
        /// </summary>
        public SpatialImageTbc(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion, IImageProperty cropping, IExtrinsicCameraRelativeToTelescopeProperty cameraRelativeToTelescope, IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument, IExtrinsicEdmRelativeToTelescopeProperty edmRelativeToTelescope, Camera cameraProperty) : this(intrinsic, distortion, cropping, cameraRelativeToTelescope, telescopeRelativeToInstrument, cameraProperty) {
            if (edmRelativeToTelescope != null) {
                _edmRotation = new BiVector3D(edmRelativeToTelescope.EdmRotationX, edmRelativeToTelescope.EdmRotationY, edmRelativeToTelescope.EdmRotationZ);
                _edmTranslation = new Vector3D(edmRelativeToTelescope.EdmPositionX, edmRelativeToTelescope.EdmPositionY, edmRelativeToTelescope.EdmPositionZ);
                _crossX = 0;
                _crossY = 0;
                AdjustTelescopeBeam();
            }
        }

        /// <summary>
        /// Only intrinsic and cameraRelativeToTelescope are required; a null for either throws
        /// ArgumentNullException. Other nulls get defaults: a default IntrinsicDistortionProperty,
        /// a full-frame crop, a default telescope pose and pixel size 0.
        /// </summary>
        public SpatialImageTbc(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion, IImageProperty cropping, IExtrinsicCameraRelativeToTelescopeProperty cameraRelativeToTelescope, IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument, Camera cameraProperty)
        {
            if (intrinsic == null) {
                throw new ArgumentNullException(nameof(intrinsic));
            }
            if (cameraRelativeToTelescope == null) {
                throw new ArgumentNullException(nameof(cameraRelativeToTelescope));
            }

            IIntrinsicDistortionProperty intrinsicDistortion = distortion ?? new IntrinsicDistortionProperty();
            // ImageProperty takes source column, source row, source width, source height, output
            // width and output height, the order GetProperty also uses. The default crop therefore
            // starts at 0,0 and keeps the full intrinsic size for both source and output.
            IImageProperty image = cropping ?? new ImageProperty(0, 0, intrinsic.WidthInPixel, intrinsic.HeightInPixel, intrinsic.WidthInPixel, intrinsic.HeightInPixel);
            IExtrinsicTelescopeRelativeToInstrumentProperty extrinsicTelescopeRelativeToInstrument = telescopeRelativeToInstrument ?? new ExtrinsicTelescopeRelativeToInstrumentProperty();
            Camera cameraProp = cameraProperty ?? new CameraProperty(0);

            // the position of the telescope beam relative to land surface coordinate system
            var telescopePosition = new Vector3D(extrinsicTelescopeRelativeToInstrument.PositionX, extrinsicTelescopeRelativeToInstrument.PositionY, extrinsicTelescopeRelativeToInstrument.PositionZ);
            var orientation = new BiVector3D(extrinsicTelescopeRelativeToInstrument.RotationX, extrinsicTelescopeRelativeToInstrument.RotationY, extrinsicTelescopeRelativeToInstrument.RotationZ);
            // The ten-element distortion array holds the symmetric terms at indices 3, 5, 7 and 9
            // and zeros elsewhere; GetProperty reads them back from the same indices. The
            // asymmetric row and column come back through DecenteringAngle f and g.
            var optics = new OpticLens(MapIntputLensType(intrinsicDistortion.Lens),
                new[] { 0.0, 0.0, 0.0, intrinsicDistortion.Symmetric2, 0.0, intrinsicDistortion.Symmetric4, 0.0, intrinsicDistortion.Symmetric6, 0.0, intrinsicDistortion.Symmetric8 },
                new BiVector3D(intrinsicDistortion.AsymmetricRow, intrinsicDistortion.AsymmetricCol, 0.0),
                intrinsicDistortion.AngularMagnification);
            // Principal point and distance are stored negated, with row in X, column in Y and
            // distance in Z. GetProperty and PrincipalPointPixel take Math.Abs of them, so a
            // negative input value comes back as its magnitude.
            var camera = new RDCamera() {
                Optics = optics,
                MaxColumns = intrinsic.WidthInPixel,
                MaxRows = intrinsic.HeightInPixel,
                PixelSize = cameraProp.PixelSize,
                PrincipalCenterPixels = new Vector3D(-intrinsic.PrincipalPointRowInPixel, -intrinsic.PrincipalPointColumnInPixel, -intrinsic.PrincipalDistanceInPixel),
                BiVectorAngle = new BiVector3D(cameraRelativeToTelescope.CameraRotationX, cameraRelativeToTelescope.CameraRotationY, cameraRelativeToTelescope.CameraRotationZ),
                VectorOffset = new Vector3D(cameraRelativeToTelescope.CameraPositionX, cameraRelativeToTelescope.CameraPositionY, cameraRelativeToTelescope.CameraPositionZ)
            };
            _image = new RDImage(telescopePosition, orientation) {
                Camera = camera,
                HeightPixels = image.ImageHeight,
                WidthPixels = image.ImageWidth,
                SourceRow = image.SourceRowInPixel,
                SourceColumn = image.SourceColumnInPixel,
                SourceHeight = image.SourceHeightInPixel,
                SourceWidth = image.SourceWidthInPixel,
            };

            // These are assigned after _image is built and before AdjustTelescopeBeam, which
            // projects through _image, reads both offsets and, through ImageToNormalizedPixel,
            // rotates by _trunnion.
            _horizontalOffset = cameraRelativeToTelescope.HorizontalTrackerOffset;
            _verticalOffset = cameraRelativeToTelescope.VerticalTrackerOffset;
            _trunnion = extrinsicTelescopeRelativeToInstrument.Trunnion;
            AdjustTelescopeBeam();
        }

        /// <summary>
        /// Shifts the normalized grid so the projected telescope beam lands at 0.5 plus the tracker
        /// offset; the horizontal offset drives _crossY (column) and the vertical one _crossX
        /// (row). Example with zero trunnion and zero current shifts: offset 0.02 and beam column
        /// 0.53 give _crossY = 0.02 - 0.03 = -0.01. The beam then maps to 0.53 - 0.01 = 0.52. An
        /// offset of zero or ±double.Epsilon leaves that shift unchanged.
        /// </summary>
        private void AdjustTelescopeBeam()
        {
            this.GetTelescopeBeam(out double normalizedColumnTele, out double normalizedRowTele);

            if (Math.Abs(_horizontalOffset) > double.Epsilon) {
                _crossY = _horizontalOffset - (normalizedColumnTele - 0.5);
            }
            if (Math.Abs(_verticalOffset) > double.Epsilon) {
                _crossX = _verticalOffset - (normalizedRowTele - 0.5);
            }
        }

        /// <summary>
        /// Everything except intrinsic and camera-to-telescope takes the six-argument constructor's
        /// defaults, and no EDM rotation is set.
        /// </summary>
        public SpatialImageTbc(IIntrinsicProperty intrinsic, IExtrinsicCameraRelativeToTelescopeProperty cameraRelativeToTelescope) : this(intrinsic, null, null, cameraRelativeToTelescope, null, null) {
        }

        /// <summary>
        /// Lazy iterator that yields the six concrete property classes in this fixed order on each
        /// enumeration.
        /// </summary>
        public IEnumerable<Type> ListPropertyTypes {
            get
            {
                yield return typeof(IntrinsicProperty);
                yield return typeof(IntrinsicDistortionProperty);
                yield return typeof(ExtrinsicCameraRelativeToTelescopeProperty);
                yield return typeof(ExtrinsicTelescopeRelativeToInstrumentProperty);
                yield return typeof(ExtrinsicEdmRelativeToTelescopeProperty);
                yield return typeof(CameraProperty);
                yield break;
            }
        }

        /// <summary>
        /// AngleToPixel returns the pixel with row in X and column in Y. ImageToNormalizedPixel
        /// scales it by the output size and applies the cross offsets and trunnion.
        /// </summary>
        public void PointToPixel(double x, double y, double z, out double normalizedColumn, out double normalizedRow)
        {
            Vector3D imagePixel = _image.AngleToPixel(new Vector3D(x, y, z));
            ImageToNormalizedPixel(imagePixel, out normalizedColumn, out normalizedRow);
        }

        /// <summary>
        /// Same path as PointToPixel, but through AngleToPixelExtrapolated.
        /// </summary>
        public void PointToPixelExtrapolated(double x, double y, double z, out double normalizedColumn, out double normalizedRow)
        {
            Vector3D imagePixel = _image.AngleToPixelExtrapolated(new Vector3D(x, y, z));
            ImageToNormalizedPixel(imagePixel, out normalizedColumn, out normalizedRow);
        }

        /// <summary>
        /// Reverses PointToPixel. The normalized position becomes a pixel, and PixelToAngle turns
        /// that pixel into a viewing direction. The ray from the lens position is then cut with a
        /// sphere of radius distanceToSubjectInMeter centred on the coordinate origin, not on the
        /// lens.
        /// </summary>
        public void PixelToPoint(double normalizedColumn, double normalizedRow, double distanceToSubjectInMeter, out double x, out double y, out double z)
        {
            Vector3D imagePixel = NormalizedToImagePixel(normalizedColumn, normalizedRow);
            Vector3D direction = _image.PixelToAngle(imagePixel);
            Vector3D point = CalculateVectorSphereIntersection(_image.LensPosition(), direction, distanceToSubjectInMeter);
            x = point.X;
            y = point.Y;
            z = point.Z;
        }

        /// <summary>
        /// Solves |pos + t dir| = radius with the formula for a unit-length dir and keeps the
        /// larger root, which lies ahead along dir when pos is inside the sphere. Example: pos
        /// (0,1,0), dir (0,1,0) and radius 10 give tNearest -1, dotSquared 1, posLengthSquared 1,
        /// root 10 and t 9, so the point is (0,10,0). A negative value under the root makes
        /// Math.Sqrt return NaN, so every coordinate becomes NaN.
        /// </summary>
        private static Vector3D CalculateVectorSphereIntersection(Vector3D pos, Vector3D dir, double radius)
        {
            double tNearest = -(pos.X * dir.X) - (pos.Y * dir.Y) - (pos.Z * dir.Z);
            double dotSquared = Math.Pow(pos.X * dir.X + pos.Y * dir.Y + pos.Z * dir.Z, 2.0);
            double posLengthSquared = pos.X * pos.X + pos.Y * pos.Y + pos.Z * pos.Z;
            double radiusSquared = radius * radius;
            double discriminantRoot = Math.Sqrt(dotSquared - posLengthSquared + radiusSquared);
            double t = tNearest + discriminantRoot;
            return pos + t * dir;
        }

        /// <summary>
        /// Builds the 3D point as PixelToPoint does and converts it with
        /// SurveyAngles.PointToAngles, discarding the third output. When element (2,2) of the image
        /// rotation matrix is negative, ha moves by PI and va is reflected. For example, ha 0.5
        /// becomes 0.5 + PI, ha 4 becomes 4 - PI, and va 1.2 becomes 2 PI - 1.2, about 5.08.
        /// </summary>
        public void PixelToAngles(double normalizedColumn, double normalizedRow, double distanceToSubject, out double ha, out double va)
        {
            PixelToPoint(normalizedColumn, normalizedRow, distanceToSubject, out double x, out double y, out double z);
            SurveyAngles.PointToAngles(x, y, z, out ha, out va, out _);
            if ((double)_image.Rotation.MatrixCCW.GetValue(2, 2) < 0.0) {
                ha = ha < Math.PI ? ha + Math.PI : ha - Math.PI;
                va = 2.0 * Math.PI - va;
            }
        }

        /// <summary>
        /// Same first two steps as PixelToPoint, but returns the raw ray (lens position and
        /// direction) without intersecting it at any distance.
        /// </summary>
        public void PixelToDirection(double normalizedColumn, double normalizedRow, out double lensPosX, out double lensPosY, out double lensPosZ, out double pixelDirX, out double pixelDirY, out double pixelDirZ)
        {
            Vector3D imagePixel = NormalizedToImagePixel(normalizedColumn, normalizedRow);
            Vector3D pixelDirection = _image.PixelToAngle(imagePixel);
            Vector3D lensPosition = _image.LensPosition();
            lensPosX = lensPosition.X;
            lensPosY = lensPosition.Y;
            lensPosZ = lensPosition.Z;
            pixelDirX = pixelDirection.X;
            pixelDirY = pixelDirection.Y;
            pixelDirZ = pixelDirection.Z;
        }

        /// <summary>
        /// Divides by the source crop instead of the output size and applies neither cross offsets
        /// nor trunnion, so it is not the mapping ImageToNormalizedPixel uses. Example: principal
        /// column 1000, SourceColumn 0 and SourceWidth 2000 give 0.5.
        /// </summary>
        public void PrincipalPointPixel(out double normalizedColumn, out double normalizedRow)
        {
            normalizedColumn = (Math.Abs(_image.Camera.PrincipalCenterPixels.Y) - _image.SourceColumn) / _image.SourceWidth;
            normalizedRow = (Math.Abs(_image.Camera.PrincipalCenterPixels.X) - _image.SourceRow) / _image.SourceHeight;
        }

        /// <summary>
        /// AdjustTelescopeBeam reaches GetTelescopeBeam through this overload, so the cross offsets
        /// are computed at this slope distance of 100000.
        /// </summary>
        public void GetTelescopeBeam(out double normalizedColumn, out double normalizedRow)
        {
            this.GetTelescopeBeam(out normalizedColumn, out normalizedRow, 100000.0);
        }

        /// <summary>
        /// Builds a vector along +Y of length slopeDistance and rotates it by the EDM rotation,
        /// then by the image rotation. It adds the telescope position and projects the result with
        /// PointToPixel, so the current cross offsets and trunnion are included. The EDM
        /// translation is not added.
        /// </summary>
        public void GetTelescopeBeam(out double normalizedColumn, out double normalizedRow, double slopeDistance)
        {
            Spinor3D spinorBackwards = new Spinor3D(_edmRotation);
            Vector3D vectorBeam = spinorBackwards.RotateCCW(new Vector3D(0, slopeDistance, 0));
            Vector3D telescopePosition = _image.TelescopePosition + _image.Rotation.RotateCCW(vectorBeam);
            PointToPixel(telescopePosition.X, telescopePosition.Y, telescopePosition.Z, out normalizedColumn, out normalizedRow);
        }

        public double HorizontalFieldOfViewInRadian()
        {
            return _image.HzAperture;
        }

        public double VerticalFieldOfViewInRadian()
        {
            return _image.VtAperture;
        }

        /// <summary>
        /// Builds a new property object from the current state when T is either the concrete class
        /// or its interface; any other T returns default(T), null for reference types. The double
        /// cast through ISpatialImagingProperty lets a concrete object be returned as the generic
        /// T.
        /// </summary>
        public T GetProperty<T>() where T : ISpatialImagingProperty
        {
            if (typeof(T) == typeof(IntrinsicProperty) || typeof(T) == typeof(IIntrinsicProperty))
            {
                return (T)(ISpatialImagingProperty)new IntrinsicProperty(
                    _image.Camera.MaxColumns, _image.Camera.MaxRows, 
                    Math.Abs(_image.Camera.PrincipalCenterPixels.Y), Math.Abs(_image.Camera.PrincipalCenterPixels.X), Math.Abs(_image.Camera.PrincipalCenterPixels.Z));
            }
            if (typeof(T) == typeof(IntrinsicDistortionProperty) || typeof(T) == typeof(IIntrinsicDistortionProperty))
            {
                return (T)(ISpatialImagingProperty)new IntrinsicDistortionProperty(MapOutputLensType(_image.Camera.Optics.Type), _image.Camera.Optics.AngularMagnification, _image.Camera.Optics.LensDistortion[3], 
                    _image.Camera.Optics.LensDistortion[5], _image.Camera.Optics.LensDistortion[7], _image.Camera.Optics.LensDistortion[9], 
                    _image.Camera.Optics.DecenteringAngle.f, _image.Camera.Optics.DecenteringAngle.g);
            }
            if (typeof(T) == typeof(ImageProperty) || typeof(T) == typeof(IImageProperty))
            {
                return (T)(ISpatialImagingProperty)new ImageProperty(
                    _image.SourceColumn, _image.SourceRow, _image.SourceWidth, _image.SourceHeight, _image.WidthPixels, _image.HeightPixels);
            }
            if (typeof(T) == typeof(ExtrinsicCameraRelativeToTelescopeProperty) || typeof(T) == typeof(IExtrinsicCameraRelativeToTelescopeProperty))
            {
				// The camera position is read back through Camera.LensPosition() and the rotation
				// through BiVectorAngle; the tracker offsets are the stored values.
				return (T)(ISpatialImagingProperty)new ExtrinsicCameraRelativeToTelescopeProperty(
					_image.Camera.LensPosition().X, _image.Camera.LensPosition().Y, _image.Camera.LensPosition().Z,
					_image.Camera.BiVectorAngle.X, _image.Camera.BiVectorAngle.Y, _image.Camera.BiVectorAngle.Z,
					_horizontalOffset, _verticalOffset);
			}
            if (typeof(T) == typeof(ExtrinsicTelescopeRelativeToInstrumentProperty) || typeof(T) == typeof(IExtrinsicTelescopeRelativeToInstrumentProperty))
            {
				return (T)(ISpatialImagingProperty)new ExtrinsicTelescopeRelativeToInstrumentProperty(
                    _image.TelescopePosition.X, _image.TelescopePosition.Y, _image.TelescopePosition.Z, 
					_image.Orientation.X, _image.Orientation.Y, _image.Orientation.Z,
                    _trunnion);
			}
			if (typeof(T) == typeof(ExtrinsicEdmRelativeToTelescopeProperty) || typeof(T) == typeof(IExtrinsicEdmRelativeToTelescopeProperty))
            {
                return (T)(ISpatialImagingProperty)new ExtrinsicEdmRelativeToTelescopeProperty(_edmTranslation.X, _edmTranslation.Y, _edmTranslation.Z, _edmRotation.X, _edmRotation.Y, _edmRotation.Z);
            }
            if (typeof(T) == typeof(CameraProperty) || typeof(T) == typeof(Camera))
            {
                return (T)(ISpatialImagingProperty)new CameraProperty(_image.Camera.PixelSize);
            }
            return default(T);

        }
        
        /// <summary>
        /// Only Conventional and FisheyeType1 are accepted; any other LensType throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static OpticLens.LensType MapIntputLensType(LensType type)
        {
            switch (type)
            {
                case LensType.Conventional:
                    return OpticLens.LensType.SPHERICAL;
                case LensType.FisheyeType1:
                    return OpticLens.LensType.FISHEYEEQUIDISTANT;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
        
        /// <summary>
        /// FISHEYE and SPHERICAL both map to Conventional, and MapIntputLensType turns Conventional
        /// into SPHERICAL, so a FISHEYE optic does not survive a round trip.
        /// </summary>
        private static LensType MapOutputLensType(OpticLens.LensType type)
        {
            switch (type)
            {
                case OpticLens.LensType.FISHEYE:
                    return LensType.Conventional;
                case OpticLens.LensType.SPHERICAL:
                    return LensType.Conventional;
                case OpticLens.LensType.FISHEYEEQUIDISTANT:
                    return LensType.FisheyeType1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// Reverses ImageToNormalizedPixel: it rotates by -trunnion about the center, removes the
        /// cross offsets, then scales by output height and width. The result has row in X and
        /// column in Y. Example with zero trunnion and offsets: row 0.25 on a 1000-pixel-high image
        /// gives 250.
        /// </summary>
        private Vector3D NormalizedToImagePixel(double normalizedColumn, double normalizedRow)
        {
            normalizedRow -= 0.5;   // shifting the origin to the center of image
            normalizedColumn -= 0.5;

            double shiftedRow = normalizedRow;
            // shiftedRow keeps the old row because the row is overwritten before the column
            // formula uses it.
            normalizedRow = Math.Cos(-_trunnion) * shiftedRow - Math.Sin(-_trunnion) * normalizedColumn;
            normalizedColumn = Math.Sin(-_trunnion) * shiftedRow + Math.Cos(-_trunnion) * normalizedColumn;

            normalizedRow += 0.5;
            normalizedColumn += 0.5;

            normalizedRow -= _crossX;
            normalizedColumn -= _crossY;
            normalizedRow *= _image.HeightPixels;
            normalizedColumn *= _image.WidthPixels;
            return new Vector3D(normalizedRow, normalizedColumn, 0);
        }

        /// <summary>
        /// Scales by the output size, adds the cross offsets, then rotates about the center by
        /// trunnion, undoing NormalizedToImagePixel step by step. Example with trunnion PI/2: a
        /// centred offset of row 0.1, column 0 becomes row 0, column 0.1, that is normalized 0.5,
        /// 0.6.
        /// </summary>
        private void ImageToNormalizedPixel(Vector3D imagePixel, out double normalizedColumn, out double normalizedRow)
        {
            normalizedRow = imagePixel.X / _image.HeightPixels;
            normalizedColumn = imagePixel.Y / _image.WidthPixels;

            normalizedRow += _crossX;
            normalizedColumn += _crossY;

            normalizedRow -= 0.5;   // shifting the origin to the center of image
            normalizedColumn -= 0.5;
            double shiftedRow = normalizedRow;
            normalizedRow = Math.Cos(_trunnion) * shiftedRow - Math.Sin(_trunnion) * normalizedColumn;
            normalizedColumn = Math.Sin(_trunnion) * shiftedRow + Math.Cos(_trunnion) * normalizedColumn;
            normalizedRow += 0.5;
            normalizedColumn += 0.5;
        }
    }
}
