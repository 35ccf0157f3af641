// Stand-in for HelixToolkit.Wpf.SharpDX's cameras and camera controller: they hold the camera's
// position, directions and planes; moves and animations set the values at once.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf.SharpDX
{
    public abstract class Camera : Freezable
    {
    }

    public abstract class ProjectionCamera : Camera
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            nameof(Position), typeof(Point3D), typeof(ProjectionCamera), new PropertyMetadata(new Point3D(0, 0, 5)));

        public static readonly DependencyProperty LookDirectionProperty = DependencyProperty.Register(
            nameof(LookDirection), typeof(Vector3D), typeof(ProjectionCamera), new PropertyMetadata(new Vector3D(0, 0, -5)));

        public static readonly DependencyProperty UpDirectionProperty = DependencyProperty.Register(
            nameof(UpDirection), typeof(Vector3D), typeof(ProjectionCamera), new PropertyMetadata(new Vector3D(0, 1, 0)));

        public static readonly DependencyProperty NearPlaneDistanceProperty = DependencyProperty.Register(
            nameof(NearPlaneDistance), typeof(double), typeof(ProjectionCamera), new PropertyMetadata(0.001));

        public static readonly DependencyProperty FarPlaneDistanceProperty = DependencyProperty.Register(
            nameof(FarPlaneDistance), typeof(double), typeof(ProjectionCamera), new PropertyMetadata(100.0));

        public Point3D Position
        {
            get => (Point3D)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public Vector3D LookDirection
        {
            get => (Vector3D)GetValue(LookDirectionProperty);
            set => SetValue(LookDirectionProperty, value);
        }

        public Vector3D UpDirection
        {
            get => (Vector3D)GetValue(UpDirectionProperty);
            set => SetValue(UpDirectionProperty, value);
        }

        public double NearPlaneDistance
        {
            get => (double)GetValue(NearPlaneDistanceProperty);
            set => SetValue(NearPlaneDistanceProperty, value);
        }

        public double FarPlaneDistance
        {
            get => (double)GetValue(FarPlaneDistanceProperty);
            set => SetValue(FarPlaneDistanceProperty, value);
        }

        /// <summary>The point the camera looks at.</summary>
        public Point3D Target => Position + LookDirection;

        /// <summary>Looks at the target from <paramref name="newLookDirection"/> back; the move is made at once.</summary>
        public void LookAt(Point3D target, Vector3D newLookDirection, Vector3D newUpDirection, double animationTime)
        {
            AnimateTo(target - newLookDirection, newLookDirection, newUpDirection, animationTime);
        }

        /// <summary>Moves the camera to the new values; nothing is drawn, so the move is made at once.</summary>
        public void AnimateTo(Point3D newPosition, Vector3D newDirection, Vector3D newUpDirection, double animationTime)
        {
            // animationTime is ignored in this stub; HelixToolkit moves the camera to these values
            // over that many milliseconds.
            Position = newPosition;
            LookDirection = newDirection;
            UpDirection = newUpDirection;
        }
    }

    public class PerspectiveCamera : ProjectionCamera
    {
        public static readonly DependencyProperty FieldOfViewProperty = DependencyProperty.Register(
            nameof(FieldOfView), typeof(double), typeof(PerspectiveCamera), new PropertyMetadata(45.0));

        public double FieldOfView
        {
            get => (double)GetValue(FieldOfViewProperty);
            set => SetValue(FieldOfViewProperty, value);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new PerspectiveCamera();
        }
    }

    public class OrthographicCamera : ProjectionCamera
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            nameof(Width), typeof(double), typeof(OrthographicCamera), new PropertyMetadata(10.0));

        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new OrthographicCamera();
        }
    }

    /// <summary>Moves the viewport's camera: zoom, pan and rotate, with the mouse bindings that start them.</summary>
    public class CameraController
    {
        public static readonly RoutedCommand RotateCommand = new RoutedCommand(nameof(RotateCommand), typeof(CameraController));
        public static readonly RoutedCommand PanCommand = new RoutedCommand(nameof(PanCommand), typeof(CameraController));

        private readonly Viewport3DX _viewport;

        public CameraController(Viewport3DX viewport)
        {
            _viewport = viewport;
        }

        public InputBindingCollection InputBindings => _viewport.InputBindings;

        public double MoveSensitivity { get; set; } = 1;
        public double ZoomSensitivity { get; set; } = 1;
        public double RotationSensitivity { get; set; } = 1;
        public double LeftRightPanSensitivity { get; set; } = 1;
        public double UpDownPanSensitivity { get; set; } = 1;

        public Point3D CameraPosition
        {
            get => _viewport.Camera?.Position ?? default;
            set
            {
                if (_viewport.Camera != null)
                {
                    _viewport.Camera.Position = value;
                }
            }
        }

        public Vector3D CameraLookDirection
        {
            get => _viewport.Camera?.LookDirection ?? default;
            set
            {
                if (_viewport.Camera != null)
                {
                    _viewport.Camera.LookDirection = value;
                }
            }
        }

        /// <summary>The point looked at; setting it turns the camera toward it from where it stands.</summary>
        public Point3D CameraTarget
        {
            get => _viewport.Camera?.Target ?? default;
            set
            {
                if (_viewport.Camera != null)
                {
                    _viewport.Camera.LookDirection = value - _viewport.Camera.Position;
                }
            }
        }

        /// <summary>Moves the camera toward its target by the given part of the distance (negative moves away).</summary>
        public void Zoom(double delta)
        {
            var camera = _viewport.Camera;
            if (camera == null)
            {
                return;
            }
            var target = camera.Target;
            var look = camera.LookDirection * (1 - delta * ZoomSensitivity);
            camera.LookDirection = look;
            camera.Position = target - look;
        }
    }
}
