/*
 * Turns readings of horizontal angle Ha, vertical angle Va and distance Sd into markers and
 * surfaces in a HelixToolkit SharpDX viewport. The angles are in radians. The abstract base owns
 * one marker model and one mesh model, which are both added to the viewport when it is assigned.
 * Its UpdatePlot clears both models and redraws the readings as markers. The rectangular, ring and
 * dome plots sample a grid between two angle pairs at one-degree steps through Get2PointFace and
 * pass it to CreateRectangularModel. The polygonal plot instead triangulates three or more
 * readings and fills each triangle with a densified mesh, and every position comes from one
 * spherical mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using HelixToolkit.Wpf.SharpDX;
using Logicross.Calc;
using SharpDX;
using Color = System.Windows.Media.Color;
using Vector3 = SharpDX.Vector3;

namespace ProjectSally.Controls
{
    /// <summary>
    /// Holds the shared marker and mesh models and the geometry helpers; subclasses set
    /// _maxPointCount and override UpdatePlot.
    /// </summary>
    public abstract class IViewer3DPlot : IFrameCanvas
    {


        /// <summary>
        /// Backing field for Viewport; RemoveModel returns early while it is null.
        /// </summary>
        private Viewport3DX _viewport;

        /// <summary>
        /// Assigning a viewport adds the mesh and marker models to its items.
        /// CreateRectangularModel and CreateModelWithIndices read Viewport directly, so it must be
        /// set before they run.
        /// </summary>
        public Viewport3DX Viewport
        {
            get { return _viewport; }
            set
            {
                _viewport = value;
                Viewport.Items.Add(_model);
                Viewport.Items.Add(_points);
            }
        }


        protected bool HasModelBeenRendered { get; set; }

        protected GeometryModel3D Model { get; set; }

        /// <summary>
        /// Sampling interval for all grids and triangle fills, one degree in radians; a 90 degree
        /// span gives 90 steps and 91 samples.
        /// </summary>
        protected double _stepAngleRad = Math.PI / 180.0; //1 degrees
        /// <summary>
        /// Marker model for the raw readings; UpdatePlot replaces its geometry and
        /// ClearModelGeometry nulls it.
        /// </summary>
        protected PointGeometryModel3D _points = new PointGeometryModel3D();
        /// <summary>
        /// Mesh model for the filled surface; the same instance is reused for every redraw and only
        /// its Geometry changes.
        /// </summary>
        protected MeshGeometryModel3D _model = new MeshGeometryModel3D();
        /// <summary>
        /// The base UpdatePlot shows markers on a valid frame only while there are fewer readings
        /// than this. With the default -1 the count test never passes, so markers then appear only
        /// when IsValidFrame is false.
        /// </summary>
        protected int _maxPointCount = -1;


        public IViewer3DPlot()
        {
            // The marker color is taken from the full-strength brush as it stands at construction.
            _points.Color = new SharpDX.Color(_fullBrush.Color.ToColor4().ToVector4());
            _points.Size = new Size(10, 10);
            // A negative depth bias moves the markers forward in the depth test, so they stay
            // visible where they lie on the mesh surface.
            _points.DepthBias = -100;

            _points.Geometry = new PointGeometry3D
            {
                Positions = new Vector3Collection(),
                Indices = new IntCollection()
            };

            // The mesh takes its diffuse, emissive and ambient color from the half-alpha brush, so
            // the surface carries half the plot color's alpha.
            _model.Material = new PhongMaterial()
            {
                DiffuseColor = _halfBrush.Color.ToColor4(),
                EmissiveColor = _halfBrush.Color.ToColor4(),
                AmbientColor = _halfBrush.Color.ToColor4()
            };

            // Redraws on every visibility change. Each UpdatePlot override starts by clearing the
            // geometry, so hiding the control leaves both models empty.
            IsVisibleChanged += (s, e) =>
            {
                UpdatePlot();
            };

        }

        /// <summary>
        /// Change handler for PlotColor that rebuilds the four brushes from the new color. The half
        /// variants halve alpha with integer division, so 255 becomes 127, and the complementary
        /// variants go through CalcComplementaryColor.
        /// </summary>
        private static void PlotColorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plot = d as IViewer3DPlot;
            if (plot != null)
            {
                plot._fullBrush = new SolidColorBrush(plot.PlotColor);
                plot._halfBrush =
                    new SolidColorBrush(Color.FromArgb((byte)(plot.PlotColor.A / 2), plot.PlotColor.R, plot.PlotColor.G,
                        plot.PlotColor.B));
                plot._fullComplementaryBrush = new SolidColorBrush(plot.CalcComplementaryColor(plot.PlotColor));
                plot._halfComplementaryBrush =
                    new SolidColorBrush(plot.CalcComplementaryColor(Color.FromArgb((byte)(plot.PlotColor.A / 2),
                        plot.PlotColor.R, plot.PlotColor.G, plot.PlotColor.B)));
            }
        }

        /// <summary>
        /// Builds a grid of 3D points that covers the angular rectangle between two readings. Rows
        /// step the vertical angle, columns step the horizontal angle, and every point uses the
        /// start reading's distance; the result feeds MeshBuilder.AddRectangularMesh.
        /// </summary>
        protected Vector3[,] Get2PointFace(Avd startPoint, Avd endPoint)
        {

            Vector3[,] model = null;
            // The horizontal sweep only runs forward, so a start angle past the end moves back by
            // a full turn. A start of 350 degrees and an end of 10 degrees becomes -10 to 10, a 20
            // step sweep through zero.
            if (startPoint.Ha > endPoint.Ha)
                startPoint.Ha -= Math.PI * 2.0;

            int horzSteps;
            int vertSteps;
            GetSteps(startPoint, endPoint, out horzSteps, out vertSteps);
            // Unlike the horizontal sweep, the vertical sweep may run either way, so the sign of
            // its step follows the two readings.
            var vMoveDir = startPoint.Va > endPoint.Va ? -1 : 1;
            var startVa = startPoint.Va;
            var startHa = startPoint.Ha;

            var endVa = endPoint.Va;
            var endHa = endPoint.Ha;

            var vStep = _stepAngleRad * vMoveDir;
            var sd = startPoint.Sd;
            Vector3[,] newModel;
            var xPointStart = 0;
            var yPointStart = 0;
            if (model != null)
            {
                xPointStart = model.GetLength(0);
                yPointStart = model.GetLength(1);
                newModel = new Vector3[vertSteps + 1 + xPointStart, horzSteps + 1 + yPointStart];
                for (int i = 0; i < xPointStart; i++)
                {
                    for (int j = 0; j < yPointStart; j++)
                    {
                        newModel[i, j] = model[i, j];
                    }
                }
            }
            else
            {
                // Each dimension is its step count plus one so that both endpoints are included. A
                // vertical span of 2.5 degrees rounds up to 3 steps, giving 4 rows at 0, 1, 2 and
                // 2.5 degrees past the start.
                newModel = new Vector3[vertSteps + 1, horzSteps + 1];
            }
            bool vExitLoop = false;
            for (int vCount = 0; vCount <= vertSteps; vCount++)
            {
                var va = startVa + vCount * vStep;
                // Step counts are rounded up, so the last sample can overshoot; it is clamped to
                // the end angle and the loop stops after that row.
                if ((va > endVa && vMoveDir == 1) || (va < endVa && vMoveDir == -1))
                {
                    vExitLoop = true;
                    va = endVa;
                }
                bool hExitLoop = false;
                for (int hCount = 0; hCount <= horzSteps; hCount++)
                {
                    // Columns are clamped the same way, so the final column lies exactly on the
                    // end horizontal angle.
                    var ha = startHa + hCount * _stepAngleRad;
                    if (ha > endHa)
                    {
                        hExitLoop = true;
                        ha = endHa;
                    }
                    // Same spherical mapping as GetPointFromAngleSet, written inline.
                    Vector3 threeDPoint = new Vector3()
                    {
                        X = (float)(Math.Sin(ha) * Math.Sin(va) * sd),
                        Y = (float)(Math.Cos(ha) * Math.Sin(va) * sd),
                        Z = (float)(Math.Cos(va) * sd)
                    };
                    newModel[vCount + xPointStart, hCount + yPointStart] = threeDPoint;
                    if (hExitLoop)
                        break;
                }
                if (vExitLoop)
                    break;
            }
            return newModel;
        }
        /// <summary>
        /// Counts are rounded up so that steps times the interval always reaches the span. A span
        /// of exactly zero gives zero steps and a single row or column.
        /// </summary>
        private void GetSteps(Avd startPoint, Avd endPoint, out int horzSteps, out int vertSteps)
        {
            var haToTraverse = Math.Abs(endPoint.Ha - startPoint.Ha);
            var vaToTraverse = Math.Abs(endPoint.Va - startPoint.Va);
            horzSteps = (int)Math.Ceiling(haToTraverse / _stepAngleRad);
            vertSteps = (int)Math.Ceiling(vaToTraverse / _stepAngleRad);
        }
        /// <summary>
        /// Nulls both geometries. Every redraw starts here, so a stale surface never remains when
        /// the new frame draws nothing.
        /// </summary>
        protected void ClearModelGeometry()
        {
            _model.Geometry = null;
            _points.Geometry = null;
        }


        /// <summary>
        /// Takes both models out of the viewport and detaches them; does nothing while no viewport
        /// is assigned.
        /// </summary>
        protected void RemoveModel()
        {
            if (_viewport == null)
            {
                return;
            }
            _viewport.Items.Remove(_model);
            _viewport.Items.Remove(_points);
            _points?.Detach();
            _model?.Detach();
        }


        /// <summary>
        /// Turns a point grid into a quad mesh with normals and no texture coordinates. Callers
        /// catch and discard any exception, which leaves the surface empty for that frame.
        /// </summary>
        protected void CreateRectangularModel(Vector3[,] points)
        {
            var meshBuilder = new MeshBuilder(true, false, false);
            meshBuilder.AddRectangularMesh(points);
            var mesh = meshBuilder.ToMeshGeometry3D();
            // Normals are recomputed from the finished mesh positions and indices.
            mesh.Normals = MeshGeometryHelper.CalculateNormals(mesh);
            _model.Geometry = mesh;
            // Adds the mesh back only when it is absent, for example after RemoveModel, so it
            // never appears twice in the items.
            if (!Viewport.Items.Contains(_model))
            {
                Viewport.Items.Add(_model);
            }
        }

        protected Vector3 GetPointFromAngleSet(Avd angle)
        {
            return GetPointFromAngleSet(angle.Ha, angle.Va, angle.Sd);
        }

        /// <summary>
        /// Va is measured from the +Z axis, Ha turns from +Y toward +X, and the distance scales the
        /// result. For example, Ha 90, Va 90 and distance 5 give (5, 0, 0), while Va 0 gives (0, 0,
        /// 5) for any Ha.
        /// </summary>
        protected Vector3 GetPointFromAngleSet(double ha, double va, double slopeDistance)
        {
            return new Vector3()
            {
                X = (float)(Math.Sin(ha) * Math.Sin(va) * slopeDistance),
                Y = (float)(Math.Cos(ha) * Math.Sin(va) * slopeDistance),
                Z = (float)(Math.Cos(va) * slopeDistance)
            };
        }

        /// <summary>
        /// The point count must be a multiple of four, so 8 points pass and 6 throw. The builder's
        /// mesh is then assigned to the model, which is recorded as Model.
        /// </summary>
        protected virtual void CreateModel(List<Vector3> points)
        {
            ClearModelGeometry();
            var meshBuilder = new MeshBuilder(true, false, false);
            if (points.Count % 4 != 0)
            {
                throw new Exception("Malformed quads");
            }
            MeshGeometry3D mesh = meshBuilder.ToMesh();
            Color4 diffuseColor = (_halfBrush.Color).ToColor4();
            PhongMaterial phong = new PhongMaterial();
            phong.DiffuseColor = diffuseColor;
            phong.AmbientColor = new SharpDX.Color(0.1f, 0.1f, 0.1f, 1f);
            phong.SpecularColor = new SharpDX.Color(0.0225f, 0.0225f, 0.0225f, 1.0f);
            phong.SpecularShininess = 12.8f;
            _model.Geometry = mesh;
            Model = _model;
        }

        /// <summary>
        /// Marker pass used by every subclass except PolygonalPlot. Markers are drawn when the
        /// frame is invalid or when there are fewer readings than _maxPointCount. With a limit of
        /// two, one reading shows a marker, while two readings on a valid frame show only the
        /// surface drawn by the subclass.
        /// </summary>
        protected override void UpdatePlot()
        {
            ClearModelGeometry();
            if (IsVisible && PlotList != null)
            {
                if (!IsValidFrame || PlotList.Count() < _maxPointCount)
                {
                    var points = new PointGeometry3D
                    {
                        Positions = new Vector3Collection(),
                        Indices = new IntCollection()
                    };
                    foreach (var angle in PlotList)
                    {
                        // Each position gets its own index, so the marker indices run 0, 1, 2 and
                        // so on in reading order.
                        points.Indices.Add(points.Positions.Count);
                        points.Positions.Add(GetPointFromAngleSet(angle));
                    }
                    _points.Geometry = points;
                }
            }
        }

        protected override void InternalUpdateImageContainer()
        {
        }

        /// <summary>
        /// The 3D plots draw every reading of PlotList in UpdatePlot, so all of them are chosen.
        /// </summary>
        protected override List<Avd> SelectDrawPlots(Avd[] plotList)
        {
            return plotList.ToList();
        }

        /// <summary>
        /// Mirrors each RGB channel about the midpoint of the largest and smallest channels and
        /// keeps alpha; for example, (200, 50, 100) has a sum of 250 and gives (50, 200, 150). Each
        /// channel lies between the min and max, so each result does too and the byte casts cannot
        /// wrap.
        /// </summary>
        private Color CalcComplementaryColor(Color baseColor)
        {
            var maxColor = new byte[] { baseColor.R, baseColor.G, baseColor.B }.Max();
            var minColor = new byte[] { baseColor.R, baseColor.G, baseColor.B }.Min();
            var sum = (int)maxColor + (int)minColor;
            return Color.FromArgb(baseColor.A, (byte)(sum - baseColor.R), (byte)(sum - baseColor.G), (byte)(sum - baseColor.B));
        }

    }

    /// <summary>
    /// Fills the angular rectangle between two readings and shows markers while only one reading
    /// exists.
    /// </summary>
    public class RectangularPlot : IViewer3DPlot
    {

        public RectangularPlot()
        {
            _maxPointCount = 2;
        }

        protected override void UpdatePlot()
        {
            base.UpdatePlot();
            // The surface needs exactly two readings on a valid frame; the first and last readings
            // are the opposite corners.
            if (IsVisible && IsValidFrame && PlotList != null && PlotList.Count() == 2)
            {
                Avd startPoint = PlotList.First();
                Avd endPoint = PlotList.Last();
                var points = Get2PointFace(startPoint, endPoint);
                // Any exception while the mesh is built is discarded, and the mesh geometry stays
                // null for this frame.
                try
                {
                    CreateRectangularModel(points);
                }
                catch (Exception)
                {

                }
            }
        }
    }
    /// <summary>
    /// Fills the spherical polygon outlined by the readings. They are first triangulated in a
    /// flattened plane, and then each triangle is resampled at one-degree steps, so the surface
    /// lies on the sphere rather than on flat faces.
    /// </summary>
    public class PolygonalPlot : IViewer3DPlot
    {
        /// <summary>
        /// Skips the base marker pass and does not check IsValidFrame. Fewer than three readings
        /// leave both models empty.
        /// </summary>
        protected override void UpdatePlot()
        {
            ClearModelGeometry();
            if (!IsVisible || PlotList == null)
            {
                return;
            }

            if (PlotList.Count() < 3)
            {
                return;
            }
            List<Vector3> points = new List<Vector3>(PlotList.Count());
            foreach (var avd in PlotList)
            {
                points.Add(GetPointFromAngleSet(avd));
            }
            // Ear-cutting returns index triples into this point list, which is in the same order
            // as PlotList.
            var polygon = new HelixToolkit.Wpf.SharpDX.Polygon3D(points);
            if (GetTriangleIndices(polygon, out var indices))
            {
                CreateModelWithIndices(PlotList, indices);
            }
        }

        /// <summary>
        /// Each triangle is densified by GetPointsFromTriangle, and its local indices are shifted
        /// by the number of points gathered so far. If the first triangle yields 30 points, index 0
        /// of the second triangle becomes 30.
        /// </summary>
        private void CreateModelWithIndices(IEnumerable<Avd> plotList, IntCollection indices)
        {
            List<Vector3> newPoints = new List<Vector3>();
            IntCollection newIndices = new IntCollection();

            List<Avd> plotListCopy = new List<Avd>(plotList);
            // Stepping by three with Count - 2 as the bound skips a trailing incomplete triple.
            for (int i = 0; i < indices.Count - 2; i += 3)
            {
                GetPointsFromTriangle(plotListCopy[indices[i]], plotListCopy[indices[i + 1]], plotListCopy[indices[i + 2]], out var tri, out var integers);
                var pointCount = newPoints.Count;
                newPoints.AddRange(tri);
                for (int j = 0; j < integers.Count; j++)
                {
                    newIndices.Add(integers[j] + pointCount);
                }
            }
            var mesh = new MeshGeometry3D();
            mesh.Positions = new Vector3Collection(newPoints);
            mesh.TriangleIndices = newIndices;
            // UpdatePlot nulled the marker geometry first, so a new one is created on that path.
            // All densified vertices are then shown as smaller size-4 markers.
            PointGeometry3D points = _points.Geometry as PointGeometry3D;
            if (points == null)
            {
                points = new PointGeometry3D
                {
                    Positions = new Vector3Collection(),
                    Indices = new IntCollection()
                };
                _points.Geometry = points;
            }
            _points.Size = new Size(4, 4);
            foreach (var newPoint in newPoints)
            {
                points.Positions.Add(newPoint);
            }
            _model.Geometry = mesh;

            if (!Viewport.Items.Contains(_model))
            {
                Viewport.Items.Add(_model);
            }
            // Reattaches the viewport after the geometry swap, then records the mesh as Model.
            Viewport.ReAttach();
            Model = _model;
        }

        /// <summary>
        /// Samples the spherical triangle in columns of constant horizontal angle one degree apart,
        /// each running between the two triangle edges at that angle. Neighbouring columns are
        /// stitched into triangles, and the output indices refer only to the returned points, which
        /// all use t1's distance.
        /// </summary>
        private void GetPointsFromTriangle(Avd t1, Avd t2, Avd t3, out List<Vector3> points, out IntCollection indices)
        {

            points = new List<Vector3>();
            indices = new IntCollection();

            var sd = t1.Sd;

            // Angles above pi move down by a full turn into (-pi, pi], so 350 degrees becomes -10
            // and a triangle that spans zero keeps continuous angles. The same shift is applied to
            // Va below.
            var t1Ha = t1.Ha > Math.PI ? t1.Ha - Math.PI * 2 : t1.Ha;
            var t2Ha = t2.Ha > Math.PI ? t2.Ha - 2 * Math.PI : t2.Ha;
            var t3Ha = t3.Ha > Math.PI ? t3.Ha - 2 * Math.PI : t3.Ha;

            var t1Va = t1.Va > Math.PI ? t1.Va - Math.PI * 2 : t1.Va;
            var t2Va = t2.Va > Math.PI ? t2.Va - 2 * Math.PI : t2.Va;
            var t3Va = t3.Va > Math.PI ? t3.Va - 2 * Math.PI : t3.Va;
            // Three compare-and-swap passes sort the corners by horizontal angle, leaving t1
            // leftmost and t3 rightmost.
            SortHaVa(ref t1Ha, ref t1Va, ref t2Ha, ref t2Va);
            SortHaVa(ref t2Ha, ref t2Va, ref t3Ha, ref t3Va);
            SortHaVa(ref t1Ha, ref t1Va, ref t2Ha, ref t2Va);

            // Both counts start at the leftmost corner: steps12 runs to the middle corner and
            // steps23 to the rightmost corner.
            int steps12 = (int)Math.Ceiling((t2Ha - t1Ha) / _stepAngleRad);
            int steps23 = (int)Math.Ceiling((t3Ha - t1Ha) / _stepAngleRad);
            // These capacities only preallocate.
            List<double> vaFromT2T3 = new List<double>((int)Math.Floor((t3Ha - t2Ha) / _stepAngleRad) + steps23);
            List<double> vaFromT1T3 = new List<double>(steps23);

            var t1P = new Avd(t1Ha, t1Va, 0);
            var t2P = new Avd(t2Ha, t2Va, 0);
            var t3P = new Avd(t3Ha, t3Va, 0);
            List<double> peakHa = new List<double>();
            // For column i, vaFromT1T3 holds the long edge t1-t3 at that angle. vaFromT2T3 holds
            // the opposite boundary, taken from edge t1-t2 up to the middle corner and from edge
            // t2-t3 after it, and peakHa keeps the horizontal angle used for that boundary.
            for (int i = 0; i <= steps23; i++)
            {
                var newHa = i * _stepAngleRad + t1Ha;
                if (newHa > t3Ha)
                {
                    newHa = t3Ha;
                }
                if (i > steps12)
                {
                    var newHaInSecondHalf = (i - steps12) * _stepAngleRad + t2Ha;
                    if (newHaInSecondHalf > t3Ha)
                    {
                        newHa = t3Ha;
                    }
                    vaFromT2T3.Add(GetVaFromHa(t2P, t3P, newHaInSecondHalf));
                    peakHa.Add(newHaInSecondHalf);
                }
                else
                {
                    vaFromT2T3.Add(GetVaFromHa(t1P, t2P, newHa));
                    peakHa.Add(newHa);
                }
                vaFromT1T3.Add(GetVaFromHa(t1P, t3P, newHa));
            }

            // Ring 0 is the single apex point t1, and each later ring is one column.
            List<List<Vector3>> ringPoints = new List<List<Vector3>>();
            var startingRing = new List<Vector3>();

            startingRing.Add(GetPointFromAngleSet(t1Ha, t1Va, sd));
            ringPoints.Add(startingRing);
            for (int ringIndex = 1; ringIndex < peakHa.Count; ringIndex++)
            {
                var currentRing = new List<Vector3>();
                var begVa = vaFromT2T3[ringIndex];
                var endVa = vaFromT1T3[ringIndex];
                var minBandRingVa = Math.Min(begVa, endVa);
                var maxBandRingVa = Math.Max(begVa, endVa);
                // Column points run from the lower to the upper boundary one degree apart, and the
                // last snaps to the upper boundary. A band from 10 to 12.5 degrees gives 3 steps
                // and points at 10, 11, 12 and 12.5; equal boundaries give one point.
                var newBandVertSteps = (int)Math.Ceiling((maxBandRingVa - minBandRingVa) / _stepAngleRad);
                // The tolerance snaps a sample that falls within rounding of the upper boundary
                // onto it, instead of adding a near-duplicate point beside it.
                var innerMaxBandRingVa = maxBandRingVa - .000001;
                var newHa = peakHa[ringIndex];
                bool exitLoop = false;

                ringPoints.Add(currentRing);
                for (int j = 0; j <= newBandVertSteps; j++)
                {
                    if (exitLoop)
                    {
                        break;
                    }

                    var newVa = j * _stepAngleRad + minBandRingVa;
                    if (newVa >= innerMaxBandRingVa)
                    {
                        newVa = maxBandRingVa;
                        exitLoop = true;
                    }
                    var newPoint = GetPointFromAngleSet(newHa, newVa, sd);
                    currentRing.Add(newPoint);
                }
            }
            // Points are appended ring by ring. Right after a point is added its index is
            // points.Count - 1, the next point of its ring will be points.Count, and the matching
            // point of the previous ring sits lastRingCount positions earlier.
            for (int ringIndex = 0; ringIndex < ringPoints.Count; ringIndex++)
            {
                var previousRingIndex = Math.Max(ringIndex - 1, 0);
                var lastRingCount = ringPoints[previousRingIndex].Count;
                var currentRingCount = ringPoints[ringIndex].Count;
                for (int pointIndex = 0; pointIndex < ringPoints[ringIndex].Count; pointIndex++)
                {
                    points.Add(ringPoints[ringIndex][pointIndex]);
                    if (ringIndex == 0)
                    {
                        continue;
                    }
                    // The last point of a ring has no next point to form triangles with. If the
                    // previous ring is longer, one triangle is emitted for each surplus point of
                    // that ring, and all of them share this last point.
                    if (pointIndex == currentRingCount - 1)
                    {
                        if (lastRingCount > currentRingCount)
                        {
                            var offset = lastRingCount - currentRingCount;
                            for (int offsetIndex = 0; offsetIndex < offset; offsetIndex++)
                            {
                                indices.Add(points.Count - 1);
                                indices.Add((points.Count - 1 - pointIndex) - offsetIndex - 1);
                                indices.Add((points.Count - 1 - pointIndex) - offsetIndex);
                            }
                        }
                        continue;
                    }

                    indices.Add(points.Count - 1);
                    // The first point of a ring forms one triangle with the next point in its ring
                    // and the first point of the previous ring.
                    if (pointIndex == 0 && pointIndex != ringPoints[ringIndex].Count - 1)
                    {
                        indices.Add(points.Count);
                        indices.Add(points.Count - ringPoints[ringIndex - 1].Count - 1);
                        continue;
                    }

                    var index1 = (points.Count - 1) - lastRingCount;
                    var index2 = (points.Count - 1) - pointIndex;
                    // A point beyond the previous ring's length has no partner there. It forms a
                    // triangle with the next point in its ring and the previous ring's last point,
                    // index2 - 1.
                    if (index1 >= index2)
                    {
                        indices.Add(points.Count);
                        indices.Add(index2 - 1);
                        continue;
                    }
                    // Otherwise two triangles are emitted. One joins the current point with the
                    // previous-ring points at pointIndex - 1 and pointIndex, and the other joins
                    // it with that previous-ring point and the next point in its own ring.
                    var index3 = (points.Count - 1) - lastRingCount;

                    indices.Add(index3 - 1);
                    indices.Add(index3);
                    indices.Add(points.Count - 1);

                    indices.Add(index3);
                    indices.Add(points.Count);
                }
            }
        }

        /// <summary>
        /// Interpolates the vertical angle linearly along the line through two (Ha, Va) pairs. For
        /// (0, 10) and (10, 20) in degrees, Ha 5 gives a slope of 1 and a Va of 15.
        /// </summary>
        private double GetVaFromHa(Avd a1, Avd a2, double newHa)
        {
            var slope = ((a2.Va - a1.Va) / (a2.Ha - a1.Ha));
            // Equal horizontal angles make the double division infinite, or NaN when the points
            // are identical, so the larger vertical angle is returned instead.
            if (double.IsInfinity(slope) ||
                double.IsNaN(slope))
            {
                return a1.Va > a2.Va ? a1.Va : a2.Va;
            }
            return a1.Va - (slope * a1.Ha) + (slope * newHa);
        }

        /// <summary>
        /// Swaps the two (Ha, Va) pairs so that the first has the smaller horizontal angle; ties
        /// keep their order.
        /// </summary>
        private void SortHaVa(ref double t1Ha, ref double t1Va, ref double t2Ha, ref double t2Va)
        {
            if (t1Ha > t2Ha)
            {
                var oldHa = t1Ha;
                var oldVa = t1Va;
                t1Ha = t2Ha;
                t1Va = t2Va;
                t2Ha = oldHa;
                t2Va = oldVa;
            }
        }

        /// <summary>
        /// Triangulates the given points directly as one polygon mesh. Failures are swallowed and
        /// leave the current geometry as it was.
        /// </summary>
        protected override void CreateModel(List<Vector3> points)
        {
            try
            {
                var polygon = new HelixToolkit.Wpf.SharpDX.Polygon3D(points);
                if (GetTriangleIndices(polygon, out var indices))
                {
                    var mesh = new MeshGeometry3D()
                    {
                        Positions = new Vector3Collection(points),
                        TriangleIndices = indices
                    };
                    _model.Geometry = mesh;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Flattens the polygon to a plane and runs ear-cutting on it. Returns false with null
        /// indices when the triangulation gives null or throws.
        /// </summary>
        private bool GetTriangleIndices(HelixToolkit.Wpf.SharpDX.Polygon3D p3, out IntCollection indices)
        {
            indices = null;
            try
            {
                var ints = HelixToolkit.Wpf.CuttingEarsTriangulator.Triangulate(p3.Flatten().Points);
                if (ints == null)
                {
                    return false;
                }
                indices = new IntCollection(ints);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Draws a band between the vertical angles of two readings, either over the horizontal span
    /// between them or all the way round.
    /// </summary>
    public class RingPlot : IViewer3DPlot
    {


        public RingPlot()
        {
            _maxPointCount = 2;
        }


        protected override void UpdatePlot()
        {
            base.UpdatePlot();
            if (IsVisible && IsValidFrame && PlotList != null && PlotList.Count() == 2)
            {
                var tempStartPoint = PlotList.First();
                var tempEndPoint = PlotList.Last();

                Avd startPoint;
                Avd endPoint;
                // Two readings with the same horizontal angle mean a full ring, so the sweep is
                // forced from 0 to 2 pi and keeps each reading's vertical angle. Otherwise the
                // readings' own angles bound a partial band, which Get2PointFace wraps through
                // zero when the start lies past the end.
                if (tempStartPoint.Ha == tempEndPoint.Ha)
                {
                    startPoint = new Avd(0, tempStartPoint.Va, tempStartPoint.Sd);
                    endPoint = new Avd(2 * Math.PI, tempEndPoint.Va, tempEndPoint.Sd);
                }
                else
                {
                    startPoint = new Avd(tempStartPoint.Ha, tempStartPoint.Va, tempStartPoint.Sd);
                    endPoint = new Avd(tempEndPoint.Ha, tempEndPoint.Va, tempEndPoint.Sd);
                }


                var points = Get2PointFace(startPoint, endPoint);
                try
                {
                    CreateRectangularModel(points);
                }
                catch (Exception)
                {

                }
            }
        }
    }
    /// <summary>
    /// Draws full-circle surfaces around the +Z axis. One reading gives a cap from its vertical
    /// angle to the axis, and two readings give a band between their vertical angles.
    /// </summary>
    public class DomePlot : IViewer3DPlot
    {

        public DomePlot()
        {
            _maxPointCount = 1;
        }

        protected override void UpdatePlot()
        {
            base.UpdatePlot();
            if (IsVisible && IsValidFrame && PlotList != null && PlotList.Count() == 1)
            {
                var currentData = PlotList.First();
                // The cap closes at Va 0, or at 2 pi when the reading's Va exceeds pi, so the
                // sweep stays on the reading's side; Va 60 degrees sweeps down to 0 and Va 300
                // degrees sweeps up to 360. The value is passed as the end vertical angle despite
                // its name.
                double haOffset = currentData.Va > Math.PI ? 2 * Math.PI : 0;

                Avd startPoint = new Avd(0, currentData.Va, currentData.Sd);
                Avd endPoint = new Avd(2 * Math.PI, haOffset, currentData.Sd);
                var points = Get2PointFace(startPoint, endPoint);
                try
                {
                    CreateRectangularModel(points);
                }
                catch (Exception)
                {

                }
            }
            else if (IsVisible && PlotList != null && PlotList.Count() == 2)
            {
                // This branch does not check IsValidFrame, and the band uses the first reading's
                // distance for both edges.
                var currentFirstData = PlotList.First();
                var currentLastData = PlotList.Last();
                Avd startPoint = new Avd(0, currentFirstData.Va, currentFirstData.Sd);
                Avd endPoint = new Avd(2 * Math.PI, currentLastData.Va, currentFirstData.Sd);
                var points = Get2PointFace(startPoint, endPoint);
                try
                {
                    CreateRectangularModel(points);
                }
                catch (Exception)
                {

                }

            }
        }

    }
}
