/*
 * Shapes a point image can take: Ring, Rect or Triangle. Ring is the zero default.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using SharpDX;
using HelixToolkit.Wpf.SharpDX;
using Color = SharpDX.Color;
using Color4 = SharpDX.Color4;
using Matrix = SharpDX.Matrix;
using Point = SharpDX.Point;
using Point3D = SharpDX.Vector3;
using Vector3 = SharpDX.Vector3;

namespace ProjectSally.HelixCustomObjects
{
	public enum PointImageType
	{
		Ring,
		Rect,
		Triangle
	}
}
