/*
 * Draws an image and depth map produced by the SdeViewHandler renderer as a screen-space billboard
 * inside a Helix SharpDX viewport, and answers hit tests by picking in that renderer at the last
 * mouse position. Each OnRender sends the current world, model, view and projection matrices to
 * SdeViewHandler, asks it to render ClientDisplayList, and copies the returned color and depth
 * arrays row by row into two CPU-writable textures. The billboard shader then samples those
 * textures. To limit cost, the external render runs only on some frames, and a one-shot dispatcher
 * timer schedules a later frame for the skipped ones. OnAttach must run first: it looks up the
 * effect variables and creates the textures that OnRender and RenderPointCloud use, and view
 * resizes recreate them.
 */
using HelixToolkit.Wpf.SharpDX;
using HelixToolkit.Wpf.SharpDX.Utilities;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Sde;
using ProjectSally.Sde.ModelObject;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using WinMedia = System.Windows.Media;
using Brimeto.Sde;
using static Brimeto.Sde.Camera;
using Point = System.Windows.Point;
using Vector3 = SharpDX.Vector3;
using Vector4 = SharpDX.Vector4;
using GL = ProjectSally.Sde.SdeViewHandler;
using HT = HelixToolkit.Wpf.SharpDX;
using static HelixToolkit.Wpf.SharpDX.Disposer;

namespace ProjectSally.HelixCustomObjects
{
    public class ScanModelWithViewHandler : MaterialGeometryModel3D
    {
        /// <summary>
        /// Vertex scratch array reused by CreateBillboardVertexArray; ThreadStatic gives each
        /// thread its own array, shared by every instance on that thread.
        /// </summary>
        [ThreadStatic]
        private static BillboardVertex[] vertexArrayBuffer;

        private enum Direction { Right = 0, Down = 1, Left = 2, Up = 3 }

        /// <summary>
        /// Models whose bounding boxes form Bounds and whose SdeList is passed to GL.Render.
        /// </summary>
        public ClientModelList ClientDisplayList { get; set; } = new ClientModelList();

        public Func<List<DbCoordinateExt>> GetUnionPointListFunc { get; set; }
        /// <summary>
        /// Sent to the shader's useDepth flag, and also decides whether the depth buffer is copied
        /// into the depth texture at all.
        /// </summary>
        public bool UseDepth { get; set; } = true;

        /// <summary>
        /// When true and the camera matrices match the previous render, RenderPointCloud reuses
        /// GL.CurrentBuffer instead of calling GL.Render again.
        /// </summary>
        public bool RenderOnlyWhenCameraChanges { get; set; } = true;

        /// <summary>
        /// The viewport supplies mouse positions for hit testing; OnAttach subscribes to its
        /// PreviewMouseMove.
        /// </summary>
        public ScanModelWithViewHandler(Viewport3DX element)
        {
            _mouseController = element;
        }

        /// <summary>
        /// Set to true to force one fresh GL.Render even if the camera has not moved;
        /// RenderPointCloud resets it after every pass that gets past the null-buffer checks.
        /// </summary>
        public bool ForceRender { get; set; }

        private EffectVectorVariable _viewportVectorVariable;

        private EffectScalarVariable _hasScanTextureVariable;
        private EffectScalarVariable _useDepthVariable;
        private ShaderResourceView _scanTextureView;

        private EffectShaderResourceVariable _scanTextureVariable;

        private BillboardType billboardType;
        private EffectScalarVariable _fixedSizeVariable;

        /// <summary>
        /// Stopwatch time at the end of the previous OnRender, used to detect gaps longer than 500
        /// ms between frames.
        /// </summary>
        private long _lastMills;

        /// <summary>
        /// Started on the first OnRender and never reset, so it gives the elapsed time that the
        /// frame throttle compares against.
        /// </summary>
        readonly Stopwatch _frameMonitor = new Stopwatch();

        protected EffectMatrixVariable viewMatrixVar;
        protected EffectMatrixVariable projectionMatrixVar;

        /// <summary>
        /// Holds the billboard vertices built by CreateBillboardVertexArray; drawing is
        /// non-indexed, which is why IndexBuffer returns null.
        /// </summary>
        private readonly ImmutableBufferProxy<BillboardVertex> vertexBuffer =
            new ImmutableBufferProxy<BillboardVertex>(BillboardVertex.SizeInBytes, BindFlags.VertexBuffer, ResourceOptionFlags.None);

        public override IBufferProxy VertexBuffer => vertexBuffer;
        public override IBufferProxy IndexBuffer => null;

        protected Matrix projectionMatrix;

        /// <summary>
        /// One-shot timer that OnRender enables when it skips the external render, so a later frame
        /// still refreshes the image after the camera stops moving.
        /// </summary>
        private DispatcherTimer _skippedFrameRenderTimer = new DispatcherTimer();

        private EffectScalarVariable _hasDepthTextureVariable;

        private EffectScalarVariable _isScreenSpaceTexture;
        private EffectShaderResourceVariable _scanDepthTextureVariable;
        private Texture2D _scanDepthTexture;
        private ShaderResourceView _scanDepthTextureView;

#pragma warning disable format
        /// <summary>
        /// Width/height of the last viewport, used by OnCreateProjectionMatrix to widen the
        /// orthographic volume.
        /// </summary>
        protected float screenRatio = 1;

        private Matrix _lastViewMatrix;
        private Matrix _lastProjectionMatrix;
        private Texture2D _scanTexture;

        private Point _currentMousePosition;
        /// <summary>
        /// Frame counter; every third OnRender (0, 3, 6, …) refreshes the external image.
        /// </summary>
        private int _runCount;

        /// <summary>
        /// Aperture size passed to AperturePointPicker in OnHitTest.
        /// </summary>
        private int _pickerSize = 10;
        private TimeSpan _skippedFrameRenderTimespan = new TimeSpan(0, 0, 0, 0, 500);

#pragma warning restore format
        private int _width;
        private int _height;
        private GlMatrix _sdeCameraMatrix;
        private Viewport3DX _mouseController;
        /// <summary>
        /// Bytes in one image row: four bytes per pixel for both the RGBA8 color and the R32 depth
        /// formats.
        /// </summary>
        private int _scanStride;

        /// <summary>
        /// One-row byte scratch used to move int pixels into mapped texture memory.
        /// </summary>
        private byte[] _gpuStrideBuffer;

        /// <summary>
        /// Uses the mouse position from PreviewMouseMove rather than the ray to pick; rayWS only
        /// supplies the origin for the hit distance.
        /// </summary>
        protected override bool OnHitTest(IRenderMatrices context, Ray rayWS, ref List<HitTestResult> hits)
        {
            // Before the scan buffers have a size there is nothing to normalize against, so no hit
            // is reported.
            if (_width == 0 || _height == 0)
                return false;

            var mouseX = _currentMousePosition.X;
            var mouseY = _currentMousePosition.Y;

            // Normalizes the mouse to 0..1 with Y flipped to a bottom-up origin; e.g. (200,150) in
            // an 800×600 view becomes (0.25, 0.75), and points outside the view are clamped to the
            // edge.
            var picker = new AperturePointPicker(new PointUV(
                Math.Max(0.0, Math.Min(mouseX / _width, 1.0)),
                Math.Max(0.0, Math.Min((1 - mouseY / _height), 1.0))))
            {
                Size = _pickerSize,
                Strategy = SdeConstants.MODEL_PROVIDER_ID_PCLOUD_A
            };

            // A picking failure is treated as a miss: the exception is swallowed, and
            // PickingResult is then checked as usual.
            try
            {
                SdeViewHandler.Pick(picker);
            }
            catch (SdeException)
            {
            }

            if (picker.PickingResult != null && picker.PickingResult.IsPickingFound)
            {
                // picking successful
                var p = picker.PickingResult;
                // The picked point is moved into world space with ModelMatrix; the scan object is
                // returned as Tag, and Distance is measured from the ray origin to that world
                // point.
                hits.Add(new HitTestResult
                {
                    ModelHit = this,
                    PointHit = ModelMatrix.ToMatrix3D().Transform(p.Point3D),
                    Tag = p.Scan,
                    NormalAtHit = p.Normal,
                    Distance = (rayWS.Position.ToPoint3D() - ModelMatrix.ToMatrix3D().Transform(p.Point3D)).Length,
                    IsValid = true
                });
                return true;
            }

            return false;
        }

        protected override RenderTechnique SetRenderTechnique(IRenderHost host)
        {
            // Uses the billboard technique; OnRender draws with its pass index 2.
            return host.RenderTechniquesManager.RenderTechniques["RenderBillboard"];
        }

        protected override bool CheckGeometry()
        {
            return geometryInternal is IBillboardText;
        }

        /// <summary>
        /// Culling is off so the quad shows whatever its winding; scissoring is used only when
        /// enabled and the model is not casting shadows.
        /// </summary>
        protected override RasterizerState CreateRasterState()
        {
            var description = new RasterizerStateDescription
            {
                FillMode = FillMode.Solid,
                CullMode = CullMode.None,
                DepthBias = DepthBias,
                DepthBiasClamp = -1000,
                SlopeScaledDepthBias = 0,
                IsDepthClipEnabled = true,
                IsFrontCounterClockwise = false,
                IsMultisampleEnabled = false,
                IsScissorEnabled = !IsThrowingShadow && IsScissorEnabled,
            };
            return new RasterizerState(Device, description);
        }

        /// <summary>
        /// Syncs the cached size with the external view, swaps in a correctly sized ScanGeometry
        /// when needed, then fills the vertex buffer.
        /// </summary>
        protected override void OnCreateGeometryBuffers()
        {
            _width = (int)SdeViewHandler.Width;
            _height = (int)SdeViewHandler.Height;

            if (Geometry is ScanGeometry sg)
            {
                if (_width != sg.Width || _height != sg.Height)
                {
                    // A new ScanGeometry of the current size replaces the old one and keeps its
                    // Center.
                    Geometry = new ScanGeometry(_width, _height)
                    {
                        Center = (Geometry as ScanGeometry).Center,
                    };
                }
            }


            if (geometryInternal != null
                && geometryInternal.Positions != null)
            {
                // Only Positions.Count elements are uploaded, because the reused array may be
                // longer than that.
                vertexBuffer.CreateBufferFromDataArray(Device, CreateBillboardVertexArray(), geometryInternal.Positions.Count);
            }
        }

        /// <summary>
        /// Hooks the timer and resize events, resolves the shader variables, then builds the
        /// geometry, raster state and scan textures, in that order.
        /// </summary>
        protected override bool OnAttach(IRenderHost host)
        {
            // Removing the handler before adding it keeps a repeated attach from subscribing
            // twice; ViewResized below follows the same pattern.
            _skippedFrameRenderTimer.Tick -= SkippedFrameRenderTimer_Tick;
            _skippedFrameRenderTimer.Tick += SkippedFrameRenderTimer_Tick;
            _skippedFrameRenderTimer.Interval = _skippedFrameRenderTimespan;

            if (!base.OnAttach(host))
                return false;

            SdeViewHandler.ViewResized -= SdeViewHandler_ViewResized;
            SdeViewHandler.ViewResized += SdeViewHandler_ViewResized;

            if (_mouseController != null)
                _mouseController.PreviewMouseMove += MouseCountroller_PreviewMouse;

            // Effect variables are looked up only after base.OnAttach has succeeded; OnRender
            // writes through these handles each frame.
            _viewportVectorVariable = effect.GetVariableByName("vViewport").AsVector();
            _fixedSizeVariable = effect.GetVariableByName("bBillboardFixedSize").AsScalar();
            _hasDepthTextureVariable = effect.GetVariableByName("bHasDepthTexture").AsScalar();
            _isScreenSpaceTexture = effect.GetVariableByName("screenSpaceBillboard").AsScalar();
            _useDepthVariable = effect.GetVariableByName("useDepth").AsScalar();

            viewMatrixVar = effect.GetVariableByName("mView").AsMatrix();
            projectionMatrixVar = effect.GetVariableByName("mProjection").AsMatrix();

            // Get Variables
            if (!(geometryInternal is IBillboardText))
            {
                // The vertex layout and CreateBillboardVertexArray need IBillboardText, so any
                // other geometry is rejected before buffers are built.
                throw new Exception("Geometry must implement IBillboardText");
            }

            _hasScanTextureVariable = effect.GetVariableByName("bHasTexture").AsScalar();
            _scanTextureVariable = effect.GetVariableByName("billboardTexture").AsShaderResource();
            _scanDepthTextureVariable = effect.GetVariableByName("depthTexture").AsShaderResource();

            // The geometry buffers come before the scan textures, and both come after the variable
            // lookups, so OnRender finds every resource in place.
            base.OnCreateGeometryBuffers();
            OnRasterStateChanged();
            OnCreateScanBuffers();

            return true;
        }

        /// <summary>
        /// Recreates the color and depth textures at the current SdeViewHandler size; called on
        /// attach, on resize and when RenderPointCloud sees the size change.
        /// </summary>
        private void OnCreateScanBuffers()
        {
            // The previous views and textures are released first, so repeated calls do not leak
            // GPU resources.
            RemoveAndDispose(ref _scanTextureView);
            RemoveAndDispose(ref _scanDepthTextureView);
            RemoveAndDispose(ref _scanTexture);
            RemoveAndDispose(ref _scanDepthTexture);

            _width = (int)SdeViewHandler.Width;
            _height = (int)SdeViewHandler.Height;

            // e.g. a 1024-pixel-wide view gives a stride of 4096 bytes, and the scratch row is
            // sized to match.
            _scanStride = _width * 4;
            _gpuStrideBuffer = new byte[_scanStride];

            _sdeCameraMatrix = new GlMatrix(System.Windows.Media.Media3D.Matrix3D.Identity, System.Windows.Media.Media3D.Matrix3D.Identity);

            if (geometryInternal is IBillboardText)
            {
                // Dynamic usage with CPU write lets RenderPointCloud map the texture with
                // WriteDiscard every frame; the size equals the view, matching the length check on
                // the external buffers.
                _scanDepthTexture = new Texture2D(Device, new Texture2DDescription
                {
                    Format = SharpDX.DXGI.Format.R32_Float,
                    ArraySize = 1,
                    MipLevels = 1,
                    Width = _width,
                    Height = _height,
                    SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
                    Usage = ResourceUsage.Dynamic,
                    BindFlags = BindFlags.ShaderResource,
                    CpuAccessFlags = CpuAccessFlags.Write,
                    OptionFlags = ResourceOptionFlags.None
                });

                _scanDepthTextureView = new ShaderResourceView(Device, _scanDepthTexture);

                _scanTexture = new Texture2D(Device, new Texture2DDescription
                {
                    Format = SharpDX.DXGI.Format.R8G8B8A8_UNorm,
                    ArraySize = 1,
                    MipLevels = 1,
                    Width = _width,
                    Height = _height,
                    SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
                    Usage = ResourceUsage.Dynamic,
                    BindFlags = BindFlags.ShaderResource,
                    CpuAccessFlags = CpuAccessFlags.Write,
                    OptionFlags = ResourceOptionFlags.None
                });

                _scanTextureView = new ShaderResourceView(Device, _scanTexture);
            }
        }

        /// <summary>
        /// Unions the bounding boxes of all client models, then maps the min and max corners
        /// through the inverse model matrix.
        /// </summary>
        private BoundingBox GetBoundingBox()
        {
            var boundingBox = new System.Windows.Media.Media3D.Rect3D();

            foreach (Brimeto.Sde.Model model in ClientDisplayList)
            {
                boundingBox.Union(model.BoundingBox);
            }

            var modelMatrix = ModelMatrix.ToMatrix3D();

            // Inverting brings the world-space boxes into the model's own space, which is the
            // space Bounds is expressed in.
            modelMatrix.Invert();
            var min = modelMatrix.Transform(boundingBox.Location);
            var max = new Vector3D(
                boundingBox.X + boundingBox.SizeX,
                boundingBox.Y + boundingBox.SizeY,
                boundingBox.Z + boundingBox.SizeZ);

            max = modelMatrix.Transform(max);

            return new BoundingBox(min.ToVector3(), max.ToVector3());
        }

        // called by the viewport on removal, to remove it from the scene manager
        protected override void OnDetach()
        {
            // Unhooks the timer, resize and mouse handlers before releasing resources, so no
            // callback reaches disposed objects.
            _skippedFrameRenderTimer.Tick -= SkippedFrameRenderTimer_Tick;
            // Unhook viewport size changes
            SdeViewHandler.ViewResized -= SdeViewHandler_ViewResized;
            if (_mouseController != null)
                _mouseController.PreviewMouseMove -= MouseCountroller_PreviewMouse;

            // Releases the effect variable handles and the textures and views from
            // OnCreateScanBuffers; they are rebuilt on the next attach.
            RemoveAndDispose(ref _viewportVectorVariable);
            RemoveAndDispose(ref _scanTextureVariable);
            RemoveAndDispose(ref _useDepthVariable);

            // Dispose of the native resources
            RemoveAndDispose(ref _scanTextureView);
            RemoveAndDispose(ref _scanDepthTextureView);
            RemoveAndDispose(ref _scanDepthTextureVariable);
            RemoveAndDispose(ref _hasDepthTextureVariable);
            RemoveAndDispose(ref _hasScanTextureVariable);
            RemoveAndDispose(ref _fixedSizeVariable);
            RemoveAndDispose(ref _isScreenSpaceTexture);
            RemoveAndDispose(ref _scanDepthTexture);
            RemoveAndDispose(ref viewMatrixVar);
            RemoveAndDispose(ref projectionMatrixVar);
            RemoveAndDispose(ref _scanTexture);

            // The vertex buffer is released here, and base.OnDetach runs last.
            vertexBuffer.Dispose();
            base.OnDetach();
        }

        // Create a new projection matrix for this configuration
        protected virtual void OnCreateProjectionMatrix(float scale)
        {
            // Orthographic volume 140 units tall and 140×ratio wide, divided by scale; e.g. ratio
            // 1.5 and scale 1 gives 210×140 with depth from 1 to 200000.
            projectionMatrix = Matrix.OrthoRH(140f * screenRatio / scale, 140f / scale, 1f, 200000f);
            projectionMatrix.M41 = 0;
            projectionMatrix.M42 = 0;
        }

        /// <summary>
        /// Rebuilds the projection only when the aspect ratio changes, always with scale 1.
        /// </summary>
        protected void UpdateProjectionMatrix(double width, double height)
        {
            var nextScreenRatio = (float)(width / height);
            if (screenRatio != nextScreenRatio)
            {
                screenRatio = nextScreenRatio;
                OnCreateProjectionMatrix(1);
            }
        }

        /// <summary>
        /// Sets the billboard's own camera matrices, refreshes the external image on throttled
        /// frames, draws the textured billboard, then restores the scene's view and projection for
        /// later models.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected override void OnRender(RenderContext renderContext)
        {
            // Any pending skipped-frame timer is cancelled, because this frame is rendering now.
            _skippedFrameRenderTimer.IsEnabled = false;

            if (!_frameMonitor.IsRunning)
                _frameMonitor.Start();

            // Bounds are computed lazily, only while their maximum is still the zero vector.
            if (Bounds.Maximum == Vector3.Zero)
                Bounds = GetBoundingBox();

            if (!(geometryInternal is IBillboardText))
            {
                throw new Exception("Geometry must implement IBillboardText");
            }

            UpdateProjectionMatrix(renderContext.ActualWidth, renderContext.ActualHeight);

            var worldMatrix = renderContext.WorldMatrix;
            // Removing the translation row keeps the billboard at the origin, where
            // CreateViewMatrix looks.
            worldMatrix.Row4 = new Vector4(0, 0, 0, 1);

            EffectTransforms.mWorld.SetMatrix(ref worldMatrix);
            // The shader gets a view that only follows the camera's rotation, not the scene
            // camera's position.
            viewMatrixVar.SetMatrix(CreateViewMatrix(renderContext));
            projectionMatrixVar.SetMatrix(projectionMatrix);

            _fixedSizeVariable?.Set(true);
            _isScreenSpaceTexture?.Set(true);
            _hasDepthTextureVariable?.Set(true);
            _useDepthVariable?.Set(UseDepth);

            // Standard drawing routine
            renderContext.DeviceContext.InputAssembler.InputLayout = vertexLayout;
            renderContext.DeviceContext.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;

            var milliseconds = _frameMonitor.ElapsedMilliseconds;
            // The external image refreshes on every third frame, or when more than 500 ms have
            // passed since the previous OnRender; e.g. frames 1 and 2 of a fast orbit reuse the
            // texture from frame 0.
            if (_runCount % 3 == 0 || milliseconds - _lastMills > 500)
            {
                RenderPointCloud(renderContext);
            }
            else
            {
                // On a skipped frame the 500 ms timer is armed, so one more render follows if no
                // new frame arrives.
                _skippedFrameRenderTimer.IsEnabled = true;
            }
            _runCount++;

            renderContext.DeviceContext.Rasterizer.State = RasterState;
            // Binds the billboard vertices built in OnCreateGeometryBuffers at slot 0.
            renderContext.DeviceContext.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(VertexBuffer.Buffer, VertexBuffer.StructureSize, 0));

            _hasScanTextureVariable.Set(true);

            _scanTextureVariable.SetResource(_scanTextureView);
            _scanDepthTextureVariable.SetResource(_scanDepthTextureView);

            // Pass 2 is applied and a 4-vertex strip, one quad, is drawn with the two textures
            // bound above.
            effectTechnique.GetPassByIndex(2).Apply(renderContext.DeviceContext);
            renderContext.DeviceContext.Draw(4, 0);
            var csPoints = geometryInternal.Positions.Count;

            effectTechnique.GetPassByIndex(2).Apply(renderContext.DeviceContext);
            // A second draw covers every billboard position in the geometry.
            renderContext.DeviceContext.Draw(csPoints, 0);

            // Restores the scene camera's matrices in the shared variables, so other models
            // rendered with this effect are not affected.
            viewMatrixVar.SetMatrix(renderContext.ViewMatrix);
            projectionMatrixVar.SetMatrix(renderContext.ProjectionMatrix);

            // Recorded at the end of every OnRender, whether or not the external image was
            // refreshed.
            _lastMills = _frameMonitor.ElapsedMilliseconds;
        }

        /// <summary>
        /// Places the eye 20 units back along the camera's look direction and aims it at the
        /// origin, keeping the camera's up vector.
        /// </summary>
        protected Matrix CreateViewMatrix(RenderContext renderContext)
        {
            var eye = -renderContext.Camera.LookDirection.ToVector3().Normalized() * 20;
            var at = Vector3.Zero;
            var up = renderContext.Camera.UpDirection.ToVector3();

            return Matrix.LookAtRH(eye, at, up);
        }

        /// <summary>
        /// Sends the camera to SdeViewHandler, gets a rendered frame, and uploads its color and
        /// depth arrays into the scan textures.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void RenderPointCloud(RenderContext renderContext)
        {
            var gl = renderContext.ProjectionMatrix.ToMatrix3D();
            // Mirrors the projection in Y before it is passed to the external renderer.
            gl.Scale(new Vector3D(1, -1, 1));

            // The model-view given to the external renderer is world × model × scene view, set in
            // meters through SetMatrixGlInMeter.
            _sdeCameraMatrix = new GlMatrix((renderContext.WorldMatrix * modelMatrix * renderContext.ViewMatrix).ToMatrix3D(), gl);
            GL.SetMatrixGlInMeter(_sdeCameraMatrix);

            string cameraModelView = _sdeCameraMatrix.ModelView;

            string cameraProjection = _sdeCameraMatrix.Projection;

            // render only when camera changes
            var needRender = RenderOnlyWhenCameraChanges && GL.IsRenderComplete
                && renderContext.ViewMatrix == _lastViewMatrix && renderContext.ProjectionMatrix == _lastProjectionMatrix;

            // needRender is true when the camera has not moved and GL reports its render complete;
            // the GL.Render loop below then does not run. ForceRender clears the flag, so the loop
            // does run.
            if (ForceRender)
            {
                needRender = false;
            }

            // Forcefully fix image resolution to viewport resolution if possible. Auxiliary view should have te same resolution as the window.
            var uiWidth = (int)GL.Width;
            var uiHeight = (int)GL.Height;
            // A valid external size that differs from the cached one rebuilds the geometry and
            // textures before rendering, so the buffer-length checks below can pass.
            if (uiWidth > 0 && uiHeight > 0)
            {
                if (uiWidth != _width || uiHeight != _height)
                {
                    base.OnCreateGeometryBuffers();
                    OnCreateScanBuffers();
                }
            }

            // Starts from the renderer's current buffer, which is what gets uploaded when no new
            // render is requested.
            var buffer = GL.CurrentBuffer;

            if (!needRender)
            {
                // Re-renders while the color buffer comes back as one uniform value, at most four
                // attempts; a null buffer or color array leaves the textures untouched.
                var triedCount = 0;
                do
                {
                    buffer = GL.Render(ClientDisplayList.SdeList);
                    if (buffer == null)
                    {
                        return;
                    }

                    if (buffer.ColorBuffer == null)
                    {
                        return;
                    }

                    // Counts the pixels equal to the first one; if any differ, the image has
                    // content and the loop ends.
                    if (buffer.ColorBuffer.Count(x => x == buffer.ColorBuffer[0]) != buffer.ColorBuffer.Length) break;

                    triedCount++;
                } while (triedCount <= 3);
            }

            // Reached only when a usable buffer exists, so ForceRender stays set after an early
            // return.
            ForceRender = false;

            _lastViewMatrix = renderContext.ViewMatrix;
            _lastProjectionMatrix = renderContext.ProjectionMatrix;

            // A color buffer of the wrong size, e.g. from before a resize, is not uploaded; the
            // texture keeps its last image.
            if (buffer.ColorBuffer == null || buffer.ColorBuffer.Length != (_width * _height))
            {
                return;
            }

            // WriteDiscard replaces the whole texture contents; every row is then written by
            // CopyBufferToMappedTexture.
            var dataBox = renderContext.DeviceContext.MapSubresource(_scanTexture, 0, MapMode.WriteDiscard, MapFlags.None);
            CopyBufferToMappedTexture(dataBox.DataPointer, dataBox.RowPitch, buffer.ColorBuffer);
            renderContext.DeviceContext.UnmapSubresource(_scanTexture, 0);

            var depthBox = renderContext.DeviceContext.MapSubresource(_scanDepthTexture, 0, MapMode.WriteDiscard, MapFlags.None);

            // Depth is copied only when enabled and sized to the view, but the depth texture is
            // mapped and unmapped either way.
            if (UseDepth && buffer.DepthBuffer != null && buffer.DepthBuffer.Length == _width * _height)
            {
                CopyBufferToMappedTexture(depthBox.DataPointer, depthBox.RowPitch, buffer.DepthBuffer);
            }

            renderContext.DeviceContext.UnmapSubresource(_scanDepthTexture, 0);
        }

        /// <summary>
        /// Copies width × height 32-bit values into mapped texture memory one row at a time,
        /// honoring the GPU's row pitch.
        /// </summary>
        private void CopyBufferToMappedTexture(IntPtr destination, int rowPitch, int[] sourceBuffer)
        {
            if (sourceBuffer == null || sourceBuffer.Length != _width * _height)
            {
                return;
            }

            // The scratch row is reallocated if a resize made it too short.
            if (_gpuStrideBuffer == null || _gpuStrideBuffer.Length < _scanStride)
            {
                _gpuStrideBuffer = new byte[_scanStride];
            }
            for (var l = 0; l < _height; ++l)
            {
                // Buffer.BlockCopy counts in bytes, so row l starts at l × stride; e.g. with a
                // stride of 4096, row 2 starts at byte 8192.
                var loffset = l * _scanStride;
                System.Buffer.BlockCopy(sourceBuffer, loffset, _gpuStrideBuffer, 0, _scanStride);
                // The destination advances by rowPitch, which may be larger than the stride
                // because of GPU row alignment.
                Utilities.Write(destination + (l * rowPitch), _gpuStrideBuffer, 0, _scanStride);
            }
        }

        /// <summary>
        /// Builds one vertex per position with its color and texture data, after DrawTexture has
        /// run on the geometry.
        /// </summary>
        private BillboardVertex[] CreateBillboardVertexArray()
        {
            var text = geometryInternal as IBillboardText;

            billboardType = text.Type;
            text.DrawTexture();
            var positions = text.Positions;
            var textCnt = text.Positions.Count;

            // The thread-static array is reused when reuse is allowed and it is large enough;
            // otherwise a new array of exactly textCnt elements is made and, when reuse is on,
            // stored for later calls.
            var vertexArray = ReuseVertexArrayBuffer && vertexArrayBuffer != null && vertexArrayBuffer.Length >= textCnt ? vertexArrayBuffer
                : new BillboardVertex[textCnt];
            if (ReuseVertexArrayBuffer)
            {
                vertexArrayBuffer = vertexArray;
            }
            var offsets = text.TextureOffsets;
            for (var i = 0; i < textCnt; ++i)
            {
                var tex = text.TextureCoordinates[i];
                vertexArray[i].Position = new Vector4(positions[i], 1);
                vertexArray[i].Color = text.Colors[i];
                // XY hold the texture coordinate and ZW hold the per-vertex texture offset, packed
                // into one Vector4.
                vertexArray[i].TexCoord = new Vector4(tex.X, tex.Y, offsets[i].X, offsets[i].Y);
            }

            return vertexArray;
        }

        #region Mouse3DController

        /// <summary>
        /// Unsubscribes from the viewport's mouse events and drops the reference before base
        /// disposal.
        /// </summary>
        public override void Dispose()
        {
            if (_mouseController != null)
            {
                _mouseController.PreviewMouseMove -= MouseCountroller_PreviewMouse;
                _mouseController = null;
            }
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Fires once after a skipped frame to request a new render; if the model is no longer
        /// attached, it also unhooks and stops the timer.
        /// </summary>
        private void SkippedFrameRenderTimer_Tick(object sender, EventArgs e)
        {
            if (!IsAttached)
            {
                _skippedFrameRenderTimer.Tick -= SkippedFrameRenderTimer_Tick;
                _skippedFrameRenderTimer.Stop();
            }

            // Disabling the timer makes it one-shot; OnRender arms it again only on another
            // skipped frame.
            _skippedFrameRenderTimer.IsEnabled = false;
            InvalidateRender();
        }

        /// <summary>
        /// A collapsed view (zero or negative size) detaches the model; otherwise buffers are
        /// rebuilt at the new size and a redraw is requested.
        /// </summary>
        private void SdeViewHandler_ViewResized(object sender, EventArgs e)
        {
            if (GL.Width <= 0 || GL.Height <= 0)
            {
                Detach();
                return;
            }

            base.OnCreateGeometryBuffers();
            OnCreateScanBuffers();
            // Resetting the counter to 0 makes the next OnRender refresh the external image,
            // because 0 % 3 == 0.
            _runCount = 0;
            InvalidateRender();
        }

        /// <summary>
        /// Keeps the latest mouse position relative to the viewport for OnHitTest.
        /// </summary>
        private void MouseCountroller_PreviewMouse(object sender, MouseEventArgs e)
        {
            _currentMousePosition = e.GetPosition(_mouseController);
        }
    }
}
