/*
 * Keeps 3D markers for surveyed points, lines between points, one direction line and one ground
 * grid in a Helix viewport, all placed through one scan transform given at construction. Every
 * model lives in _models and is found by its Name. Adding a name that is already there is skipped.
 * Removal looks the name up, takes the model out of the viewport, disposes it and drops it from
 * the list. Database coordinates become viewport points with Y in the X slot, X in the Y slot, and
 * Z only when the item is 3D. AddPointItemModel and AddLineItemModel do not call ReAttach on the
 * viewport; the batch point add, grid, new direction line and remove paths do.
 */
using HelixToolkit.Wpf.SharpDX;
using Logicross.Calc;
using Logicross.TotalStation.Calc;
using ProjectSally.DatabaseExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

namespace ProjectSally.HelixCustomObjects
{
    public class ScanItemModelHandler
    {
        #region ----- Fields -----

        /// <summary>
        /// Common shape of every drawn item. Name is the key the handler's add and remove methods
        /// match against, and lookups take the first model with that name whatever its kind.
        /// </summary>
        interface IItemModel : IDisposable
        {
            string Name { get; }

            void AddToViewPort(Viewport3DX viewport);

            void RemoveFromViewPort(Viewport3DX viewport);
        }

        /// <summary>
        /// A point drawn as two billboards: a text label and an image marker whose shape depends on
        /// PointImageType. Both are placed by applying the transform to the point itself rather
        /// than through a model Transform, unlike the line and grid.
        /// </summary>
        class PointItemModel : IItemModel
        {
            BillboardTextModel3D _text;
            /// <summary>
            /// Holds the image billboard built by CreateSphere and stays null when that builds
            /// nothing.
            /// </summary>
            BillboardTextModel3D _sphere;
            Matrix3D _transform;

            public string Name { get; private set; }

            public PointItemModel(Point3D point, string name, PointImageType type, bool textShow, Matrix3D transform = new Matrix3D())
            {
                // Name and _transform must be set before the two Create calls, which read them.
                Name = name;
                _transform = transform;

                CreateBillboard(point, textShow);
                CreateSphere(point, type);

            }

            /// <summary>
            /// Nulling each field after disposal makes a second Dispose, or a later add or remove,
            /// do nothing for that part.
            /// </summary>
            public void Dispose()
            {
                if (_sphere != null)
                {
                    _sphere.Dispose();
                    _sphere = null;
                }
                if (_text != null)
                {
                    _text.Dispose();
                    _text = null;
                }
            }

            public void AddToViewPort(Viewport3DX viewport)
            {
                // Parts that were never built are skipped, so a point without a marker image shows
                // only its label.
                if (_sphere != null)
                {
                    viewport.Items.Add(_sphere);
                }
                if (_text != null)
                {
                    viewport.Items.Add(_text);
                }
            }

            public void RemoveFromViewPort(Viewport3DX viewport)
            {
                if (_sphere != null)
                {
                    _sphere.Detach();
                    viewport.Items.Remove(_sphere);
                }
                if (_text != null)
                {
                    _text.Detach();
                    viewport.Items.Remove(_text);
                }
            }

            void CreateBillboard(Point3D point, bool textShow)
            {
                // The label origin is the transformed point raised by 0.2 along world Y, so it
                // sits just above the marker; a point transformed to (10, 5, 2) gets its label at
                // (10, 5.2, 2).
                var insPoint = _transform.Transform(point).ToVector3();
                insPoint.Y += 0.2f;

                // When textShow is false the billboard is still built, with a single space and a
                // fully transparent background, so the point still adds two items to the viewport.
                _text = new BillboardTextModel3D()
                {
                    Geometry = new BillboardSingleText3D()
                    {
                        TextInfo = new TextInfo()
                        {
                            Text = textShow ? " " + Name + " " : " ",
                            Origin = insPoint
                        },
                        FontColor = new SharpDX.Color4(0, 0, 0, 1),
                        BackgroundColor = new SharpDX.Color4(1, 1, 1, textShow ? 0.6f : 0.0f),
                        FontSize = 14,
                        FontWeight = FontWeights.Bold,
                    },
                    FixedSize = true,
                    IsHitTestVisible = false
                };
            }

            void CreateSphere(Point3D point, PointImageType type)
            {
                // A type whose static bitmap stream is null, or any value other than these three,
                // leaves _sphere null and the point gets no marker. The ring is 18 by 18 and the
                // other two shapes 20 by 20.
                switch (type)
                {
                    case PointImageType.Ring:
                        if (_ringBitmap == null) return;

                        _sphere = new BillboardTextModel3D()
                        {
                            Geometry = new BillboardSingleImage3D(_ringBitmap, 18, 18)
                            {
                                Center = _transform.Transform(point).ToVector3(),
                                MaskColor = SharpDX.Color4.White
                            },
                            FixedSize = true,
                            IsHitTestVisible = false
                        };

                        break;
                    case PointImageType.Rect:
                        if (_rectBitmap == null) return;

                        _sphere = new BillboardTextModel3D()
                        {
                            Geometry = new BillboardSingleImage3D(_rectBitmap, 20, 20)
                            {
                                Center = _transform.Transform(point).ToVector3(),
                                MaskColor = SharpDX.Color4.White
                            },
                            FixedSize = true,
                            IsHitTestVisible = false
                        };
                        break;
                    case PointImageType.Triangle:
                        if (_triangleBitmap == null) return;

                        _sphere = new BillboardTextModel3D()
                        {
                            Geometry = new BillboardSingleImage3D(_triangleBitmap, 20, 20)
                            {
                                Center = _transform.Transform(point).ToVector3(),
                                MaskColor = SharpDX.Color4.White
                            },
                            FixedSize = true,
                            IsHitTestVisible = false
                        };
                        break;
                }
            }
        }

        /// <summary>
        /// A single semi-transparent square drawn as the ground grid. Its Name is fixed, so name
        /// lookups find at most one.
        /// </summary>
        private class GridItemModel : IItemModel
        {
            public string Name { get { return "GridPlane"; } }
            private MeshGeometryModel3D _grid;
            private Matrix3D _transform;

            public GridItemModel(Point3D center, double size, Matrix3D transform = new Matrix3D())
            {
                _transform = transform;
                CreateGrid(center, size);
            }

            public void Dispose()
            {
                if (_grid != null)
                {
                    _grid.Dispose();
                    _grid = null;
                }
            }

            public void AddToViewPort(Viewport3DX viewport)
            {
                if (_grid != null)
                {
                    viewport.Items.Add(_grid);
                }
            }

            public void RemoveFromViewPort(Viewport3DX viewport)
            {
                if (_grid != null)
                {
                    _grid.Detach();
                    viewport.Items.Remove(_grid);
                }
            }

            /// <summary>
            /// The box is centred at (center.X, -center.Z, 0) with center.Y unused, and each side
            /// is size plus 50. For size 100 that gives a 150 by 150 square 0.1 thick, of which
            /// only the NegativeZ face is built.
            /// </summary>
            void CreateGrid(Point3D center, double size)
            {
                var x = (float)center.X;
                var y = (float)center.Z;
                var s = (float)size + 50f;
                var meshbuilder = new MeshBuilder(false, false, false);
                meshbuilder.AddBox(new SharpDX.Vector3(x, -y, 0), s, s, 0.1, BoxFaces.NegativeZ);
                // The scan transform goes on the model Transform, not into the vertices. Every
                // colour carries alpha 0.5, CullMode None draws the single face from either side,
                // and DepthBias 1000 shifts its depth.
                _grid = new MeshGeometryModel3D()
                {
                    Geometry = meshbuilder.ToMesh(),
                    Transform = new MatrixTransform3D(_transform),
                    IsHitTestVisible = false,
                    Material = new PhongMaterial()
                    {
                        AmbientColor = new SharpDX.Color4(new SharpDX.Color3(0.3490196f, 0.3490196f, 0.3490196f), 0.5f),
                        DiffuseColor = new SharpDX.Color4(new SharpDX.Color3(0.8431373f, 0.8431373f, 0.8431373f), 0.5f),
                        EmissiveColor = new SharpDX.Color4(new SharpDX.Color3(0.0f / 1f, 0.0f / 1f, 0.0f / 1f), 0.5f),
                        ReflectiveColor = new SharpDX.Color4(new SharpDX.Color3(0.1f / 1f, 0.1f / 1f, 0.1f / 1f), 0.5f),
                        SpecularColor = new SharpDX.Color4(new SharpDX.Color3(0.1607843f, 0.1607843f, 0.1607843f), 0.5f),
                        SpecularShininess = 12.8f
                    },
                    CullMode = SharpDX.Direct3D11.CullMode.None,
                    FillMode = SharpDX.Direct3D11.FillMode.Solid,
                    DepthBias = 1000
                };
            }
        }

        /// <summary>
        /// A single coloured segment. The transform sits on the model Transform, so Reset can
        /// rebuild the geometry from untransformed points and keep the placement.
        /// </summary>
        private class LineItemModel : IItemModel
        {
            public string Name { get; private set; }
            private LineGeometryModel3D _line;
            private Matrix3D _transform;

            public LineItemModel(Point3D point1, Point3D point2, string name, Matrix3D transform = new Matrix3D())
            {
                Name = name;
                _transform = transform;

                CreateLine(point1, point2);
            }

            public void Dispose()
            {
                if (_line != null)
                {
                    _line.Dispose();
                    _line = null;
                }
            }

            public void AddToViewPort(Viewport3DX viewport)
            {
                if (_line != null)
                {
                    viewport.Items.Add(_line);
                }
            }

            public void RemoveFromViewPort(Viewport3DX viewport)
            {
                if (_line != null)
                {
                    _line.Detach();
                    viewport.Items.Remove(_line);
                }
            }

            /// <summary>
            /// Replaces only the geometry. Transform, colour and name stay, and the model remains
            /// in the viewport; this is how the direction line is moved without being recreated.
            /// </summary>
            public void Reset(Point3D point1, Point3D point2)
            {
                var lineBuilder = new LineBuilder();
                lineBuilder.AddLine(point1.ToVector3(), point2.ToVector3());
                _line.Geometry = lineBuilder.ToLineGeometry3D();
            }

            void CreateLine(Point3D point1, Point3D point2)
            {
                var lineBuilder = new LineBuilder();
                lineBuilder.AddLine(point1.ToVector3(), point2.ToVector3());
                _line = new LineGeometryModel3D()
                {
                    Geometry = lineBuilder.ToLineGeometry3D(),
                    Transform = new MatrixTransform3D(_transform),
                    IsHitTestVisible = false,
                    Thickness = 1.0,
                    Smoothness = 1.0,
                };

                // Colour comes from the name, so it is set after Name is assigned in the
                // constructor.
                _line.Color = GetColor(this.Name);
            }

            /// <summary>
            /// Checks run in order: a name starting with R is ForestGreen and one starting with K
            /// DodgerBlue before the direction-line name is tested. So R3to7 is green,
            /// DirectionAngleLine is Tomato, and anything else is BlueViolet.
            /// </summary>
            SharpDX.Color GetColor(string name)
            {
                if (name.StartsWith("R"))
                {
                    return SharpDX.Color.ForestGreen;
                }

                if (name.StartsWith("K"))
                {
                    return SharpDX.Color.DodgerBlue;
                }

                if(name == DIRECTION_ANGLE_LINE)
                {
                    return SharpDX.Color.Tomato;
                }

                return SharpDX.Color.BlueViolet;
            }
        }

        /// <summary>
        /// Shared by every PointItemModel; a shape's stream must be set before points of that type
        /// are created, or they get no marker.
        /// </summary>
        static Stream _ringBitmap;
        static Stream _rectBitmap;
        static Stream _triangleBitmap;

        private Viewport3DX _viewport;
        /// <summary>
        /// Handed to every model this class creates, so all items share one placement.
        /// </summary>
        private Matrix3D _scanTransform;
        private const string DIRECTION_ANGLE_LINE = "DirectionAngleLine";
        private const string GRID_PLANE = "GridPlane";

        /// <summary>
        /// The only record of what this handler has put in the viewport; each add and remove keeps
        /// it in step with viewport.Items.
        /// </summary>
        List<IItemModel> _models = new List<IItemModel>();
        #endregion

        #region ----- Initialize -----
        public ScanItemModelHandler(Viewport3DX vp, Matrix3D scanTransform)
        {
            _viewport = vp;
            _scanTransform = scanTransform;
        }
        #endregion
        #region ----- Point -----
        /// <summary>
        /// Adds each item through AddPointItemModel and calls ReAttach once at the end, even if
        /// nothing was added.
        /// </summary>
        public void AddPointItemModels(IEnumerable<DbCoordinateExt> items, PointImageType type, bool textShow)
        {
            foreach (var item in items)
            {
                AddPointItemModel(item, type, textShow);
            }

            _viewport.ReAttach();
        }

        public void AddPointItemModel(DbCoordinateExt item, PointImageType type, bool textShow)
        {
            // Items that are null, numbered 0 or not valid are skipped silently.
            if (item == null || item.No == 0 || !item.IsValid)
            {
                return;
            }

            // Y goes into the X slot and X into the Y slot, and Z stays 0 unless the item is 3D.
            // An item with X=100, Y=200, Z=5 that is not 3D-valid becomes (200, 100, 0).
            var insPoint = new Point3D(item.Y, item.X, 0);

            if (item.IsValid3D)
            {
                insPoint.Z = item.Z;
            }

            // A null or empty name becomes No_name, so all unnamed points share that name and only
            // the first of them is shown.
            var name = !string.IsNullOrEmpty(item.Name) ? item.Name ?? "" : "No_name";

            // The match spans every model kind, so a line with the same name also blocks the
            // point.
            var model = _models.FirstOrDefault(x => x.Name == name);

            if (model != null)
            {
                return;
            }

            var newModel = new PointItemModel(insPoint, name, type, textShow, _scanTransform);
            newModel.AddToViewPort(_viewport);
            _models.Add(newModel);
        }

        /// <summary>
        /// Only null and No 0 are filtered here, not validity. Names are built as in
        /// AddPointItemModel so they match what was stored.
        /// </summary>
        public void RemovePointItemModels(IEnumerable<DbCoordinateExt> items)
        {
            var flag = false;

            foreach (var item in items)
            {
                if (item == null || item.No == 0)
                {
                    continue;
                }

                var name = !string.IsNullOrEmpty(item.Name) ? item.Name ?? "" : "No_name";

                // The cast leaves out any non-point model with that name, so only points are
                // removed.
                var findModel = _models.FirstOrDefault(x => x.Name == name) as PointItemModel;

                if (findModel != null)
                {
                    findModel.RemoveFromViewPort(_viewport);
                    findModel.Dispose();
                    _models.Remove(findModel);

                    flag = true;
                }
            }

            // ReAttach runs only when at least one point was removed.
            if (flag)
            {
                _viewport.ReAttach();
            }
        }

        #endregion

        #region ----- Line -----
        /// <summary>
        /// Names the line from key and both numbers: key R with Nos 3 and 7 gives R3to7. Swapping
        /// item1 and item2 gives R7to3, so a reversed pair is a separate line. The viewport is not
        /// reattached here.
        /// </summary>
        public void AddLineItemModel(string key, DbCoordinateExt item1, DbCoordinateExt item2)
        {
            if (item1 == null || item1.No == 0 || !item1.IsValid ||
                item2 == null || item2.No == 0 || !item2.IsValid)
            {
                return;
            }

            var insPoint1 = new Point3D(item1.Y, item1.X, 0);

            if (item1.IsValid3D)
            {
                insPoint1.Z = item1.Z;
            }
            // A 2D second point takes the first point's Z. A line from a 3D point at Z 12.5 to a
            // 2D point stays level at 12.5, and if both are 2D both ends are at 0.
            var insPoint2 = new Point3D(item2.Y, item2.X, insPoint1.Z);
            if (item2.IsValid3D)
            {
                insPoint2.Z = item2.Z;
            }

            var name = $"{key}{item1.No}to{item2.No}";

            var model = _models.FirstOrDefault(x => x.Name == name);
            if (model != null)
            {
                return;
            }

            var newModel = new LineItemModel(insPoint1, insPoint2, name, _scanTransform);
            newModel.AddToViewPort(_viewport);
            _models.Add(newModel);
        }


        /// <summary>
        /// The name is built with the same key as in AddLineItemModel.
        /// </summary>
        public void RemoveLineItemModel(string key, DbCoordinateExt item1, DbCoordinateExt item2)
        {
            // item1 and item2 must be non-null, since their No is read without a check; no
            // validity test applies here.
            var name = $"{key}{item1.No}to{item2.No}";

            var findModel = _models.FirstOrDefault(x => x.Name == name) as LineItemModel;

            if (findModel != null)
            {
                findModel.RemoveFromViewPort(_viewport);
                findModel.Dispose();
                _models.Remove(findModel);
                _viewport.ReAttach();
            }
        }

        /// <summary>
        /// Keeps one direction line from item1 to the point that BasicCalc.CalcCoordinate gives for
        /// angles ha and va at distance 1000. Ends use the same Y/X swap as points but take Z from
        /// both as they are.
        /// </summary>
        public void AddDirectionAngleItemModel(Xyz item1, double ha, double va)
        {
            var name = DIRECTION_ANGLE_LINE;
            var item2 = BasicCalc.CalcCoordinate(item1, new Avd(ha, va, 1000d));

            var insPoint1 = new Point3D(item1.Y, item1.X, item1.Z);
            var insPoint2 = new Point3D(item2.Y, item2.X, item2.Z);

            LineItemModel model = _models.FirstOrDefault(x => x.Name == name) as LineItemModel;

            // An existing line is moved by Reset and the method returns without ReAttach; only a
            // newly created line triggers it.
            if (model != null)
            {
                model.Reset(insPoint1, insPoint2);
                return;
            }

            LineItemModel newModel = new LineItemModel(insPoint1, insPoint2, name, _scanTransform);
            newModel.AddToViewPort(_viewport);
            _models.Add(newModel);

            _viewport.ReAttach();
        }

        public void RemoveDirectionAngleItemModel()
        {
            var name = DIRECTION_ANGLE_LINE;
            var findModel = _models.FirstOrDefault(x => x.Name == name) as LineItemModel;

            if (findModel != null)
            {
                findModel.RemoveFromViewPort(_viewport);
                findModel.Dispose();
                _models.Remove(findModel);
                _viewport.ReAttach();
            }
        }
        #endregion

        #region ----- Grid -----
        /// <summary>
        /// Removing first keeps at most one grid. That removal may call ReAttach, and this method
        /// calls it again afterwards.
        /// </summary>
        public void AddGridItemModel(Point3D center, double size)
        {
            RemoveGridItemModel();

            var newModel = new GridItemModel(center, size, _scanTransform);
            newModel.AddToViewPort(_viewport);
            _models.Add(newModel);

            _viewport.ReAttach();
        }

        public void RemoveGridItemModel()
        {
            var name = GRID_PLANE;

            // The cast means only a GridItemModel under this name is removed.
            var findModel = _models.FirstOrDefault(x => x.Name == name) as GridItemModel;
            if (findModel != null)
            {
                findModel.RemoveFromViewPort(_viewport);
                findModel.Dispose();
                _models.Remove(findModel);
                _viewport.ReAttach();
            }
        }
        #endregion

        /// <summary>
        /// Every model is taken out of the viewport and disposed before the list is cleared, and
        /// ReAttach runs even when the list was already empty.
        /// </summary>
        public void RemoveAll()
        {
            foreach (var model in _models)
            {
                model.RemoveFromViewPort(_viewport);
                model.Dispose();
            }

            _models.Clear();
            _viewport.ReAttach();
        }
    }
}
