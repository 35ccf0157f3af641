// Stand-in for HelixToolkit.Wpf.SharpDX's Viewport3DX: a WPF control that holds the scene (its items,
// camera, camera controller, effects manager and display options) and draws nothing.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Media3D;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf/SharpDX", "HelixToolkit.Wpf.SharpDX")]
[assembly: XmlnsDefinition("http://helixtoolkit.net/wpf/SharpDX", "HelixToolkit.Wpf.SharpDX")]
[assembly: XmlnsPrefix("http://helix-toolkit.org/wpf/SharpDX", "hx")]

namespace HelixToolkit.Wpf.SharpDX
{
    public enum MouseWheelZoomMode
    {
        Cursor,
        PointerPosition,
    }

    public enum ModelDecompositionLevel
    {
        AlwaysAsModel,
    }

    /// <summary>
    /// This stub defines only None and Ultra; HelixToolkit's FXAALevel also has Low, Medium and
    /// High, so XAML that names those levels will not load against this stub.
    /// </summary>
    public enum FXAALevel
    {
        None,
        Ultra,
    }

    /// <summary>The exception a render raised, relayed to the viewport's handlers.</summary>
    public class RelayExceptionEventArgs : EventArgs
    {
        public RelayExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    [ContentProperty(nameof(Items))]
    public class Viewport3DX : Control
    {
        public static readonly DependencyProperty DefaultPerspectiveCameraProperty = DependencyProperty.Register(
            nameof(DefaultPerspectiveCamera), typeof(PerspectiveCamera), typeof(Viewport3DX), new PropertyMetadata(null, (d, e) => ((Viewport3DX)d).OnDefaultCameraChanged(e)));

        public static readonly DependencyProperty ModelUpDirectionProperty = DependencyProperty.Register(
            nameof(ModelUpDirection), typeof(Vector3D), typeof(Viewport3DX), new PropertyMetadata(new Vector3D(0, 1, 0)));

        public static readonly DependencyProperty MouseWheelZoomModeProperty = DependencyProperty.Register(
            nameof(MouseWheelZoomMode), typeof(MouseWheelZoomMode), typeof(Viewport3DX), new PropertyMetadata(MouseWheelZoomMode.Cursor));

        public static readonly DependencyProperty PanGestureProperty = DependencyProperty.Register(
            nameof(PanGesture), typeof(MouseGesture), typeof(Viewport3DX), new PropertyMetadata(null));

        public static readonly DependencyProperty ModelDecompositionLevelProperty = DependencyProperty.Register(
            nameof(ModelDecompositionLevel), typeof(ModelDecompositionLevel), typeof(Viewport3DX), new PropertyMetadata(ModelDecompositionLevel.AlwaysAsModel));

        public static readonly DependencyProperty OrthographicProperty = DependencyProperty.Register(
            nameof(Orthographic), typeof(bool), typeof(Viewport3DX), new PropertyMetadata(false));

        public static readonly DependencyProperty OrthographicWidthProperty = DependencyProperty.Register(
            nameof(OrthographicWidth), typeof(double), typeof(Viewport3DX), new PropertyMetadata(10.0));

        public static readonly DependencyProperty FXAALevelProperty = DependencyProperty.Register(
            nameof(FXAALevel), typeof(FXAALevel), typeof(Viewport3DX), new PropertyMetadata(FXAALevel.None));

        public static readonly DependencyProperty FXAALumaThresholdProperty = DependencyProperty.Register(
            nameof(FXAALumaThreshold), typeof(double), typeof(Viewport3DX), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ShowCoordinateSystemProperty = DependencyProperty.Register(
            nameof(ShowCoordinateSystem), typeof(bool), typeof(Viewport3DX), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowViewCubeProperty = DependencyProperty.Register(
            nameof(ShowViewCube), typeof(bool), typeof(Viewport3DX), new PropertyMetadata(true));

        public static readonly DependencyProperty ZoomFactorFixedProperty = DependencyProperty.Register(
            nameof(ZoomFactorFixed), typeof(double), typeof(Viewport3DX), new PropertyMetadata(1.0));

        public static readonly DependencyProperty ZoomSensitivityProperty = DependencyProperty.Register(
            nameof(ZoomSensitivity), typeof(double), typeof(Viewport3DX), new PropertyMetadata(1.0));

        public Viewport3DX()
        {
            Items = new ObservableElement3DCollection();
            CameraController = new CameraController(this);
            _initialCamera = new PerspectiveCamera();
            Camera = _initialCamera;
        }

        private readonly PerspectiveCamera _initialCamera;
        private ProjectionCamera _camera;

        /// <summary>Raised when the camera is replaced or one of its values changes.</summary>
        public event RoutedEventHandler CameraChanged;

        /// <summary>Raised when a render fails; no render is made here, so it is never raised.</summary>
        public event EventHandler<RelayExceptionEventArgs> RenderExceptionOccurred;

        public ObservableElement3DCollection Items { get; }

        public CameraController CameraController { get; }

        /// <summary>The camera in use. It is not a dependency property, so the default camera set in XAML can be the camera itself and keep its bindings.</summary>
        public ProjectionCamera Camera
        {
            get => _camera;
            set
            {
                var old = _camera;
                _camera = value;
                OnCameraChanged(old, value);
            }
        }

        public PerspectiveCamera DefaultPerspectiveCamera
        {
            get => (PerspectiveCamera)GetValue(DefaultPerspectiveCameraProperty);
            set => SetValue(DefaultPerspectiveCameraProperty, value);
        }

        public Vector3D ModelUpDirection
        {
            get => (Vector3D)GetValue(ModelUpDirectionProperty);
            set => SetValue(ModelUpDirectionProperty, value);
        }

        public MouseWheelZoomMode MouseWheelZoomMode
        {
            get => (MouseWheelZoomMode)GetValue(MouseWheelZoomModeProperty);
            set => SetValue(MouseWheelZoomModeProperty, value);
        }

        public MouseGesture PanGesture
        {
            get => (MouseGesture)GetValue(PanGestureProperty);
            set => SetValue(PanGestureProperty, value);
        }

        public ModelDecompositionLevel ModelDecompositionLevel
        {
            get => (ModelDecompositionLevel)GetValue(ModelDecompositionLevelProperty);
            set => SetValue(ModelDecompositionLevelProperty, value);
        }

        public bool Orthographic
        {
            get => (bool)GetValue(OrthographicProperty);
            set => SetValue(OrthographicProperty, value);
        }

        public double OrthographicWidth
        {
            get => (double)GetValue(OrthographicWidthProperty);
            set => SetValue(OrthographicWidthProperty, value);
        }

        public FXAALevel FXAALevel
        {
            get => (FXAALevel)GetValue(FXAALevelProperty);
            set => SetValue(FXAALevelProperty, value);
        }

        public double FXAALumaThreshold
        {
            get => (double)GetValue(FXAALumaThresholdProperty);
            set => SetValue(FXAALumaThresholdProperty, value);
        }

        public bool ShowCoordinateSystem
        {
            get => (bool)GetValue(ShowCoordinateSystemProperty);
            set => SetValue(ShowCoordinateSystemProperty, value);
        }

        public bool ShowViewCube
        {
            get => (bool)GetValue(ShowViewCubeProperty);
            set => SetValue(ShowViewCubeProperty, value);
        }

        public double ZoomFactorFixed
        {
            get => (double)GetValue(ZoomFactorFixedProperty);
            set => SetValue(ZoomFactorFixedProperty, value);
        }

        public double ZoomSensitivity
        {
            get => (double)GetValue(ZoomSensitivityProperty);
            set => SetValue(ZoomSensitivityProperty, value);
        }

        /// <summary>
        /// In this stub EffectsManager is a plain property, whereas HelixToolkit's Viewport3DX
        /// registers it as a dependency property, so a XAML binding to it cannot work here.
        /// </summary>
        public IEffectsManager EffectsManager { get; set; }

        /// <summary>
        /// These display options are plain auto-properties in this stub, whereas HelixToolkit backs
        /// them with dependency properties. Here they can only be set directly, cannot be bound or
        /// styled, and nothing reads them.
        /// </summary>
        public bool ShowCameraInfo { get; set; }
        public bool ShowCameraTarget { get; set; }
        public bool ShowFieldOfView { get; set; }
        public bool ShowFrameRate { get; set; }
        public bool RotateAroundMouseDownPoint { get; set; }
        public bool ZoomAroundMouseDownPoint { get; set; }
        public double ZoomDistanceLimitNear { get; set; }
        public double ZoomDistanceLimitFar { get; set; } = double.PositiveInfinity;
        public double CoordinateSystemHeight { get; set; } = 80;
        public double CoordinateSystemWidth { get; set; } = 80;
        public string CoordinateSystemLabelX { get; set; } = "X";
        public string CoordinateSystemLabelY { get; set; } = "Y";
        public string CoordinateSystemLabelZ { get; set; } = "Z";
        public VerticalAlignment CoordinateSystemVerticalPosition { get; set; } = VerticalAlignment.Bottom;
        public HorizontalAlignment CoordinateSystemHorizontalPosition { get; set; } = HorizontalAlignment.Left;
        public string ViewCubeFrontText { get; set; } = "F";
        public string ViewCubeBackText { get; set; } = "B";
        public string ViewCubeLeftText { get; set; } = "L";
        public string ViewCubeRightText { get; set; } = "R";
        public double ViewCubeHeight { get; set; } = 80;
        public double ViewCubeWidth { get; set; } = 80;

        /// <summary>How many renders were asked for; nothing is drawn.</summary>
        public long RenderRequests { get; private set; }

        public void InvalidateRender()
        {
            RenderRequests++;
        }

        /// <summary>Detaches every item from the (absent) renderer.</summary>
        public void Detach()
        {
            foreach (var item in Items)
            {
                item.Detach();
            }
        }

        /// <summary>Detaches and attaches the items again; with no renderer nothing is attached.</summary>
        public void ReAttach()
        {
            Detach();
            InvalidateRender();
        }

        internal void RaiseCameraChanged()
        {
            // In this stub CameraChanged is a plain CLR event invoked directly, whereas
            // HelixToolkit raises it as a routed event. Here it does not bubble to parent
            // elements, and only handlers attached to the event on this viewport run.
            CameraChanged?.Invoke(this, new RoutedEventArgs());
            InvalidateRender();
        }

        /// <summary>The default camera set on the viewport becomes its camera while the viewport still has its own first one.</summary>
        private void OnDefaultCameraChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is PerspectiveCamera camera && (Camera == null || ReferenceEquals(Camera, e.OldValue) || ReferenceEquals(Camera, _initialCamera)))
            {
                Camera = camera;
            }
        }

        private void OnCameraChanged(ProjectionCamera oldCamera, ProjectionCamera newCamera)
        {
            if (oldCamera != null)
            {
                oldCamera.Changed -= Camera_Changed;
            }
            if (newCamera != null)
            {
                newCamera.Changed += Camera_Changed;
            }
            RaiseCameraChanged();
        }

        private void Camera_Changed(object sender, EventArgs e)
        {
            RaiseCameraChanged();
        }
    }

    public class ObservableElement3DCollection : ObservableCollection<Element3D>
    {
    }
}
