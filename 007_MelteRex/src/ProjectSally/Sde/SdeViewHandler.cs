/*
 * Wraps one Sde view and camera plus a colour and a depth buffer sized to that view, all held in
 * static fields that every caller shares. Initialize creates them at the capture image size,
 * Resize rebuilds the buffers and resets the camera to a perspective projection, and Render draws
 * an Sde list into the buffers and returns them as an SdeViewBuffer. Most methods do nothing, or
 * return false or null, while no view exists.
 */
using System;
using System.Windows.Media;
using SiteMeasure;
using Brimeto.Sde;

namespace ProjectSally.Sde
{
    /// <summary>
    /// Holds the two arrays themselves, not copies of them.
    /// </summary>
    public class SdeViewBuffer
    {
        public int[] ColorBuffer { get; }
        public int[] DepthBuffer { get; }

        public SdeViewBuffer(int[] colorBuffer, int[] depthBuffer)
        {
            ColorBuffer = colorBuffer;
            DepthBuffer = depthBuffer;
        }
        private SdeViewBuffer() { }
    }

    public static class SdeViewHandler
    {
        private static int[] _colorBuffer;
        private static int[] _depthBuffer;
        private static Brimeto.Sde.View _sdeView;
        private static Brimeto.Sde.Camera _sdeCamera;

        /// <summary>
        /// This is a public delegate field rather than an event, so assigning it with = replaces
        /// every handler. Resize fires it with the SdeViewHandler type as sender and null event
        /// args.
        /// </summary>
        public static EventHandler ViewResized;
        /// <summary>
        /// Before Initialize or after Dispose, both sizes fall back to the capture image size.
        /// </summary>
        public static long Width => (_sdeView != null) ? _sdeView.Width : (long)App.CaptureImageWidth;
        public static long Height => (_sdeView != null) ? _sdeView.Height : (long)App.CaptureImageHeight;
        public static bool IsRenderComplete => (_sdeView == null) ? false : _sdeView.IsRenderComplete();
        /// <summary>
        /// Wraps the arrays held right now. Resize and ClearBuffers replace those arrays, so a
        /// buffer taken earlier keeps the old ones.
        /// </summary>
        public static SdeViewBuffer CurrentBuffer => new SdeViewBuffer(_colorBuffer, _depthBuffer);

        /// <summary>
        /// Does nothing and returns false when a view already exists. Each buffer holds one int per
        /// pixel, so a 640 × 480 capture gives 307,200 entries.
        /// </summary>
        public static bool Initialize()
        {
            if (_sdeView == null)
            {
                _sdeView = new Brimeto.Sde.View((long)App.CaptureImageWidth, (long)App.CaptureImageHeight, 50000000, Brimeto.Sde.SdeBufferType.DepthBuffer);
                _colorBuffer = new int[(int)App.CaptureImageWidth * (int)App.CaptureImageHeight];
                _depthBuffer = new int[(int)App.CaptureImageWidth * (int)App.CaptureImageHeight];
                _sdeCamera = new Brimeto.Sde.Camera();
                return true;
            }
            return false;
        }
        public static void Dispose()
        {
            _sdeView?.Dispose();
            _sdeView = null;
            _sdeCamera?.Dispose();
            _sdeCamera = null;
            _colorBuffer = null;
            _depthBuffer = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        public static void ToPerspective(double fov, double nearPlane, double farPlane)
        {
            // A zero argument leaves the camera unchanged. The aspect ratio comes from the current
            // Width and Height, so 1920 × 1080 gives about 1.78.
            if (_sdeCamera != null && fov != 0 && nearPlane != 0 && farPlane != 0)
            {
                _sdeCamera.PerspectiveRightHanded = new Brimeto.Sde.Camera.PerspectiveProperty()
                {
                    AspectRatio = (double)Width / Height,
                    VerticalFOfViewAngleInDegree = fov,
                    NearInMeter = nearPlane,
                    FarInMeter = farPlane,
                };
            }
        }
        public static void ToOrthographic(double nearPlane, double farPlane, double height)
        {
            if (_sdeCamera != null && height != 0 && nearPlane != 0 && farPlane != 0)
            {
                _sdeCamera.OrthographicRightHanded = new Brimeto.Sde.Camera.OrthographicProperty()
                {
                    AspectRatio = (double)Width / Height,
                    NearInMeter = nearPlane,
                    FarInMeter = farPlane,
                    HeightInMeter = height
                };
            }
        }
        /// <summary>
        /// A zero width, height or fov returns false and changes nothing. Otherwise the buffers are
        /// reallocated and the camera goes back to a perspective projection with the given or
        /// default values, replacing any orthographic setting.
        /// </summary>
        public static bool Resize(long width, long height, double fov = 60, double nearPlane = 1, double farPlane = 10000)
        {
            if (_sdeView != null)
            {
                if (width == 0 || height == 0 || fov == 0)
                    return false;

                _sdeView.Resize(width, height);
                _colorBuffer = new int[(int)width * (int)height];
                _depthBuffer = new int[(int)width * (int)height];
                _sdeCamera.PerspectiveRightHanded = new Brimeto.Sde.Camera.PerspectiveProperty()
                {
                    AspectRatio = (double)width / height,
                    FarInMeter = farPlane,
                    NearInMeter = nearPlane,
                    VerticalFOfViewAngleInDegree = fov,
                };

                FireEvent(ViewResized);
                return true;
            }
            return false;
        }
        public static SdeViewBuffer Render(Brimeto.Sde.List sdeList)
        {
            if (_sdeView != null)
            {
                try
                {
                    // The buffers are passed by ref, so the fields hold whatever arrays the call
                    // leaves in them.
                    _sdeView.Render(_sdeCamera, sdeList, ref _colorBuffer, ref _depthBuffer);
                    return new SdeViewBuffer(_colorBuffer, _depthBuffer);
                }
                catch
                {
                    // Any render failure rebuilds the view, camera and buffers at the capture
                    // image size, which drops the size set by an earlier Resize, and the method
                    // returns null.
                    SdeViewHandler.Dispose();
                    SdeViewHandler.Initialize();
                }
            }
            return null;
        }
        public static void ClearBuffers()
        {
            // Needs an initialised view; the new arrays start out zeroed.
            _colorBuffer = new int[(int)_sdeView.Width * (int)_sdeView.Height];
            _depthBuffer = new int[(int)_sdeView.Width * (int)_sdeView.Height];
        }
        public static bool CancelRender()
        {
            if (_sdeView == null) return false;
            return _sdeView.CancelRender();
        }
        public static void SetMatrixGlInMeter(Brimeto.Sde.Camera.GlMatrix matrix)
        {
            if (_sdeCamera != null)
            {
                _sdeCamera.MatrixGlInMeter = matrix;
            }
        }
        public static void SetBackgroundColor(Color color)
        {
            if (_sdeView != null)
            {
                _sdeView.SetBackgroundColor(color);
            }
        }
        public static void SetDefaultBackgroundColor()
        {
            if (_sdeView != null)
            {
                // Opaque grey, with red, green and blue each at 63.
                _sdeView.SetBackgroundColor(Color.FromArgb(255, 63, 63, 63));
            }
        }
        public static void SetRenderHeight(double period)
        {
            if (_sdeView != null)
            {
                // Height colouring is measured along +Z from the origin, with period passed
                // through unchanged.
                _sdeView.SetRenderByHeightParameters(new System.Windows.Media.Media3D.Point3D(0, 0, 0),
                                                     new System.Windows.Media.Media3D.Vector3D(0, 0, 1),
                                                     period, true);
            }
        }
        public static void Pick(Brimeto.Sde.Picker picker)
        {
            _sdeView?.Pick(picker);
        }

        #region private functions
        private static void FireEvent(EventHandler e, EventArgs args = null)
        {
            e?.Invoke(typeof(SdeViewHandler), args);
        }
        #endregion
    }
}
