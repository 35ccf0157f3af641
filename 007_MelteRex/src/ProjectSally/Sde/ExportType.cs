/*
 * Export formats: Las, E57 or Ptx. Las is the zero default.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf.SharpDX;
using SharpDX;
using Matrix = System.Windows.Media.Matrix;
using PixelFormat = System.Windows.Media.PixelFormat;
using Point = System.Drawing.Point;

namespace ProjectSally.Sde
{
	public enum ExportType
	{
		Las,
		E57,
		Ptx
	}
}
