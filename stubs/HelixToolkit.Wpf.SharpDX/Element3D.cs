// Stand-in for HelixToolkit.Wpf.SharpDX's scene elements: models keep their geometry, material,
// transform and render settings. The attach/render path of a real renderer is kept as the virtual
// members that custom models override; with no render host here nothing is attached or drawn.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using global::SharpDX;
using global::SharpDX.Direct3D11;
using HelixToolkit.Wpf.SharpDX.Utilities;

namespace HelixToolkit.Wpf.SharpDX
{
    public abstract class Element3D : FrameworkElement, IDisposable
    {
        protected IRenderHost renderHost;

        public bool IsAttached { get; private set; }

        public void Attach(IRenderHost host)
        {
            if (IsAttached || host == null)
            {
                return;
            }
            renderHost = host;
            IsAttached = OnAttach(host);
            if (!IsAttached)
            {
                renderHost = null;
            }
        }

        public void Detach()
        {
            if (IsAttached)
            {
                OnDetach();
            }
            IsAttached = false;
            renderHost = null;
        }

        public void Render(RenderContext context)
        {
            if (IsAttached && Visibility == Visibility.Visible)
            {
                OnRender(context);
            }
        }

        public void InvalidateRender()
        {
            renderHost?.InvalidateRender();
        }

        protected virtual bool OnAttach(IRenderHost host)
        {
            return true;
        }

        protected virtual void OnDetach()
        {
        }

        protected virtual void OnRender(RenderContext renderContext)
        {
        }

        public virtual void Dispose()
        {
            Detach();
        }
    }

    public abstract class Model3D : Element3D
    {
        public static readonly DependencyProperty TransformProperty = DependencyProperty.Register(
            nameof(Transform), typeof(Transform3D), typeof(Model3D), new PropertyMetadata(Transform3D.Identity, (d, e) => ((Model3D)d).OnTransformChanged()));

        protected Matrix modelMatrix = Matrix.Identity;

        public Transform3D Transform
        {
            get => (Transform3D)GetValue(TransformProperty);
            set => SetValue(TransformProperty, value);
        }

        public Matrix ModelMatrix => modelMatrix;

        public BoundingBox Bounds { get; set; }

        private void OnTransformChanged()
        {
            modelMatrix = (Transform?.Value ?? Matrix3D.Identity).ToMatrix();
            InvalidateRender();
        }
    }

    public abstract class GeometryModel3D : Model3D
    {
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register(
            nameof(Geometry), typeof(Geometry3D), typeof(GeometryModel3D), new PropertyMetadata(null, (d, e) => ((GeometryModel3D)d).OnGeometryChanged()));

        protected Geometry3D geometryInternal;
        protected Effect effect;
        protected EffectTechnique effectTechnique;
        protected InputLayout vertexLayout;
        protected RenderTechnique renderTechnique;
        private int _depthBias;
        private FillMode _fillMode = FillMode.Solid;
        private CullMode _cullMode = CullMode.None;
        private bool _isScissorEnabled = true;

        public Geometry3D Geometry
        {
            get => (Geometry3D)GetValue(GeometryProperty);
            set => SetValue(GeometryProperty, value);
        }

        public int DepthBias
        {
            get => _depthBias;
            set { _depthBias = value; OnRasterStateChanged(); }
        }

        public FillMode FillMode
        {
            get => _fillMode;
            set { _fillMode = value; OnRasterStateChanged(); }
        }

        public CullMode CullMode
        {
            get => _cullMode;
            set { _cullMode = value; OnRasterStateChanged(); }
        }

        public bool IsScissorEnabled
        {
            get => _isScissorEnabled;
            set { _isScissorEnabled = value; OnRasterStateChanged(); }
        }

        public bool IsThrowingShadow { get; set; }

        /// <summary>Whether the vertex array of the last buffer build may be reused by the next.</summary>
        public bool ReuseVertexArrayBuffer { get; set; } = true;

        public virtual IBufferProxy VertexBuffer => null;
        public virtual IBufferProxy IndexBuffer => null;

        protected RasterizerState RasterState { get; private set; }

        /// <summary>The Direct3D device of the render host; null while not attached.</summary>
        protected Device Device => renderHost?.Device;

        protected EffectTransformVariables EffectTransforms { get; private set; }

        protected virtual bool OnHitTest(IRenderMatrices context, Ray rayWS, ref List<HitTestResult> hits)
        {
            return false;
        }

        protected virtual RenderTechnique SetRenderTechnique(IRenderHost host)
        {
            return host.RenderTechnique;
        }

        protected virtual bool CheckGeometry()
        {
            return geometryInternal != null && geometryInternal.Positions != null && geometryInternal.Positions.Count > 0;
        }

        /// <summary>
        /// This stub gives null, so RasterState stays null and subclasses that call the base get no
        /// state. In the library, the base builds a rasterizer state on the device from FillMode,
        /// CullMode, DepthBias and IsScissorEnabled.
        /// </summary>
        protected virtual RasterizerState CreateRasterState()
        {
            return null;
        }

        /// <summary>Rebuilds the rasterizer state while attached.</summary>
        protected void OnRasterStateChanged()
        {
            if (!IsAttached)
            {
                return;
            }
            var old = RasterState;
            RasterState = CreateRasterState();
            old?.Dispose();
        }

        protected virtual void OnCreateGeometryBuffers()
        {
        }

        protected override bool OnAttach(IRenderHost host)
        {
            renderTechnique = SetRenderTechnique(host);
            effect = host.EffectsManager.GetEffect(renderTechnique);
            effectTechnique = effect.GetTechniqueByName(renderTechnique.Name);
            vertexLayout = host.EffectsManager.GetLayout(renderTechnique);
            EffectTransforms = new EffectTransformVariables(effect);
            return CheckGeometry();
        }

        protected override void OnDetach()
        {
            var raster = RasterState;
            Disposer.RemoveAndDispose(ref raster);
            RasterState = null;
            EffectTransforms?.Dispose();
            EffectTransforms = null;
            effectTechnique = null;
            effect = null;
            vertexLayout = null;
        }

        private void OnGeometryChanged()
        {
            geometryInternal = Geometry;
            Bounds = geometryInternal?.Bound ?? default;
            if (IsAttached)
            {
                OnCreateGeometryBuffers();
            }
            InvalidateRender();
        }
    }

    public abstract class MaterialGeometryModel3D : GeometryModel3D
    {
        public static readonly DependencyProperty MaterialProperty = DependencyProperty.Register(
            nameof(Material), typeof(Material), typeof(MaterialGeometryModel3D), new PropertyMetadata(null));

        public Material Material
        {
            get => (Material)GetValue(MaterialProperty);
            set => SetValue(MaterialProperty, value);
        }
    }

    /// <summary>
    /// The body is empty in this stub, so this model builds no buffers, draws nothing and never
    /// hits. The library's mesh model renders the mesh with its material and hit-tests its
    /// triangles.
    /// </summary>
    public class MeshGeometryModel3D : MaterialGeometryModel3D
    {
    }

    public class BillboardTextModel3D : MaterialGeometryModel3D
    {
        /// <summary>Whether the billboard keeps its pixel size at any distance.</summary>
        public bool FixedSize { get; set; } = true;
    }

    public class LineGeometryModel3D : GeometryModel3D
    {
        public Color Color { get; set; } = Color.Black;
        public double Thickness { get; set; } = 1.0;
        public double Smoothness { get; set; }
    }

    public class PointGeometryModel3D : GeometryModel3D
    {
        public Color Color { get; set; } = Color.Black;
        public Size Size { get; set; } = new Size(1, 1);
    }

    /// <summary>The result of a hit test on a model.</summary>
    public class HitTestResult
    {
        public Element3D ModelHit { get; set; }
        public Point3D PointHit { get; set; }
        public Vector3D NormalAtHit { get; set; }
        public double Distance { get; set; }
        public object Tag { get; set; }
        public bool IsValid { get; set; }
    }
}
