/*
 * Exposes vision support with exactly one camera, the default one, which is built once in the
 * constructor and handed out on every request. Listing, lookup and retrieval all compare against
 * CameraInformation.Default, and any other id is rejected. H.264 frame decoding is not offered,
 * and both overloads throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Vision;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation.Vision;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.Vision.Camera;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    /// <summary>
    /// Main implementation class of the XSeries driver to handle the net bindings for
    /// vision functionality
    /// </summary>
    internal class SsiVision : ISsiVision
    {
        /// <summary>
        /// Default camera instance
        /// </summary>
        private readonly ICamera _cameraDefault;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sensor">XSeries sensor.</param>
        public SsiVision(XSeriesSensorImpl sensor)
        {
             // The camera is created eagerly, so every GetCamera call returns this same instance.
             _cameraDefault = new CameraDefault(sensor, CameraInformation.Default);

        }

        #region ISsiVision implementation

        public InterfaceType InterfaceType
        {
            get { return InterfaceTypeVision.Vision; }
        }

        public IEnumerable<CameraInformation> ListAvailableCameras()
        {
            yield return CameraInformation.Default;
        }

        public bool HasCamera(CameraInformation cameraInformation)
        {
            return cameraInformation == CameraInformation.Default;
        }

        public ICamera GetCamera(CameraInformation cameraId)
        {
            if (cameraId == CameraInformation.Default)
            {
                return _cameraDefault;
            }

            // Any id other than the default ends here, with the id's ToString text placed in the
            // message.
            throw new NotSupportedException(string.Format("Camera id {0} is not supported.", cameraId));
        }

        /// <summary>
        /// Throws the SSI OperationNotSupportedException, a different type from the
        /// NotSupportedException that GetCamera throws.
        /// </summary>
        public Stream DecodeH264Frame(byte[] h264buffer, int width, int height)
        {
            throw new OperationNotSupportedException("DecodeH264Frame is not supported");
        }

        /// <summary>
        /// The out parameter is never assigned because the method throws before it returns.
        /// </summary>
        public Stream DecodeH264Frame(byte[] h264buffer, int width, int height, out int decodeStatus)
        {
            throw new OperationNotSupportedException("DecodeH264Frame is not supported");
        }

        #endregion
    }
}
