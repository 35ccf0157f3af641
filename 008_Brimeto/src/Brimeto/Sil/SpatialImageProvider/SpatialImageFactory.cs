/*
 * Builds ISpatialImage instances backed by SpatialImageTbc and converts rotation angle triples
 * with Spinor3D. Each CreateSpatialImage overload only chooses which SpatialImageTbc constructor
 * runs and which arguments are null. That constructor then puts defaults in place of every null
 * optional property except the EDM one. The rotation helpers wrap three bivector components in
 * Spinor3D values and combine them with the & operator. They read the result back through the f, g
 * and h components returned by GetAngle. The class keeps no state, so its methods can be called in
 * any order.
 */
using System;
using System.Linq;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.Interfaces;
using Brimeto.Vce.Geometry;

using Camera = Brimeto.Contracts.SpatialImaging.ICameraProperty;


namespace Brimeto.Sil.SpatialImageProvider
{
    public class SpatialImageFactory
    {
        /// <summary>
        /// Sorts the loose optional properties by interface with OfType and SingleOrDefault. A
        /// missing kind becomes null, and two objects of the same kind make SingleOrDefault throw
        /// InvalidOperationException. One object implementing several of these interfaces fills
        /// every matching slot, and objects of other types are ignored. A null array makes OfType
        /// throw ArgumentNullException. This overload always calls the seven-argument constructor,
        /// which skips the EDM setup when no EDM property is found.
        /// </summary>
        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IExtrinsicCameraRelativeToTelescopeProperty extrinsic, params IOptionalSpatialImagingProperty[] optionalProperties)
        {
            return
                new SpatialImageTbc(intrinsic,
                    optionalProperties.OfType<IIntrinsicDistortionProperty>().SingleOrDefault(),
                    optionalProperties.OfType<IImageProperty>().SingleOrDefault(),
                    extrinsic,
                    optionalProperties.OfType<IExtrinsicTelescopeRelativeToInstrumentProperty>().SingleOrDefault(),
                    optionalProperties.OfType<IExtrinsicEdmRelativeToTelescopeProperty>().SingleOrDefault(),
                    optionalProperties.OfType<Camera>().SingleOrDefault());
        }

        /// <summary>
        /// Only intrinsic and camera-to-telescope are given, so SpatialImageTbc supplies default
        /// distortion, a full-frame crop, a default telescope pose and a camera property with pixel
        /// size 0.
        /// </summary>
        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IExtrinsicCameraRelativeToTelescopeProperty extrinsic)
        {
            return new SpatialImageTbc(intrinsic, extrinsic);
        }

		/// <summary>
		/// Passes a null crop, so the image covers the full sensor, and goes through the
		/// six-argument constructor, so no EDM rotation or translation is set.
		/// </summary>
		public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion, IExtrinsicCameraRelativeToTelescopeProperty extrinsic, 
			IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument, Camera camera) {
			return new SpatialImageTbc(intrinsic, distortion, null, 
				extrinsic, telescopeRelativeToInstrument, camera);
		}

		/// <summary>
		/// Forwards every property, including the EDM one, to the seven-argument constructor.
		/// </summary>
		public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion, IImageProperty cropping, IExtrinsicCameraRelativeToTelescopeProperty extrinsic,
			IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument, IExtrinsicEdmRelativeToTelescopeProperty edmRelativeToTelescope, Camera camera) {
			return new SpatialImageTbc(intrinsic, distortion, cropping, 
				extrinsic, telescopeRelativeToInstrument, edmRelativeToTelescope, camera);
        }

        /// <summary>
        /// Same as the previous overload but without the EDM property, so the six-argument
        /// constructor runs.
        /// </summary>
        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion, IImageProperty cropping, IExtrinsicCameraRelativeToTelescopeProperty extrinsic,
			IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument, Camera camera) {
			return new SpatialImageTbc(intrinsic, distortion, cropping, 
				extrinsic, telescopeRelativeToInstrument, camera);
        }

        /// <summary>
        /// Turns a horizontal angle ha and a vertical angle va (radians) into a rotation triple by
        /// combining an X rotation of PI/2 - va with a Z rotation of -ha. Example: va = PI/2 makes
        /// the X part 0, leaving only the -ha rotation about Z.
        /// </summary>
        public static void CreateTelescopeToInstrumentRotationProperty(double ha, double va, out double rotationX,
                                                                       out double rotationY, out double rotationZ)
        {
            var upward = new Spinor3D(new BiVector3D(Math.PI / 2 - va, 0, 0));
            var left = new Spinor3D(new BiVector3D(0, 0, -ha));
            var rotation = upward & left;

            var angle = rotation.GetAngle();
            rotationX = angle.f;
            rotationY = angle.g;
            rotationZ = angle.h;
        }

        /// <summary>
        /// Combines a rotation by angle about Y, as the left operand of &amp;, with the rotation
        /// held in the three components. The result overwrites those components.
        /// </summary>
        public static void RotateArroundY(ref double rotationX, ref double rotationY, ref double rotationZ, double angle)
        {
            var rotation = new Spinor3D(new BiVector3D(rotationX, rotationY, rotationZ));

            var left = new Spinor3D(new BiVector3D(0, angle, 0));
            var newRotation = left & rotation;

            var newAngle = newRotation.GetAngle();
            rotationX = newAngle.f;
            rotationY = newAngle.g;
            rotationZ = newAngle.h;
        }

        /// <summary>
        /// Same as RotateArroundY, with the added rotation about Z.
        /// </summary>
        public static void RotateArroundZ(ref double rotationX, ref double rotationY, ref double rotationZ, double angle)
        {
            var rotation = new Spinor3D(new BiVector3D(rotationX, rotationY, rotationZ));

            var left = new Spinor3D(new BiVector3D(0, 0, angle));
            var newRotation = left & rotation;

            var newAngle = newRotation.GetAngle();
            rotationX = newAngle.f;
            rotationY = newAngle.g;
            rotationZ = newAngle.h;
        }
    }
}
