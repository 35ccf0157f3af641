// Stand-in for HelixToolkit.Wpf.SharpDX's render plumbing: the render host, render context and
// matrices, techniques, the effects manager that hands out effects and input layouts, vertex
// buffers, the billboard vertex and the disposer. No host is created here: nothing is rendered.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using global::SharpDX;
using global::SharpDX.Direct3D11;

namespace HelixToolkit.Wpf.SharpDX
{
    public interface IRenderMatrices
    {
        Matrix ViewMatrix { get; }
        Matrix ProjectionMatrix { get; }
        double ActualWidth { get; }
        double ActualHeight { get; }
    }

    public interface IRenderHost
    {
        Device Device { get; }
        IEffectsManager EffectsManager { get; }
        IRenderTechniquesManager RenderTechniquesManager { get; }
        RenderTechnique RenderTechnique { get; }
        void InvalidateRender();
    }

    /// <summary>What one render pass sees: the device context, camera and matrices.</summary>
    public class RenderContext : IRenderMatrices
    {
        public RenderContext(DeviceContext deviceContext, ProjectionCamera camera)
        {
            DeviceContext = deviceContext;
            Camera = camera;
        }

        public DeviceContext DeviceContext { get; }
        public ProjectionCamera Camera { get; }
        public Matrix WorldMatrix { get; set; } = Matrix.Identity;
        public Matrix ViewMatrix { get; set; } = Matrix.Identity;
        public Matrix ProjectionMatrix { get; set; } = Matrix.Identity;
        public double ActualWidth { get; set; }
        public double ActualHeight { get; set; }
    }

    public class RenderTechnique
    {
        public RenderTechnique(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public interface IRenderTechniquesManager
    {
        IDictionary<string, RenderTechnique> RenderTechniques { get; }
    }

    /// <summary>The techniques by name: the default ones, and any a subclass adds.</summary>
    public class DefaultRenderTechniquesManager : IRenderTechniquesManager
    {
        public DefaultRenderTechniquesManager()
        {
            foreach (var name in new[] { "RenderPhong", "RenderBlinn", "RenderLines", "RenderPoints", "RenderBillboard", "RenderColors", "RenderNormals" })
            {
                AddRenderTechnique(name);
            }
        }

        public IDictionary<string, RenderTechnique> RenderTechniques { get; } = new Dictionary<string, RenderTechnique>();

        protected RenderTechnique AddRenderTechnique(string name)
        {
            var technique = new RenderTechnique(name);
            RenderTechniques[name] = technique;
            return technique;
        }
    }

    public interface IEffectsManager
    {
        IRenderTechniquesManager RenderTechniquesManager { get; }
        Effect GetEffect(RenderTechnique technique);
        InputLayout GetLayout(RenderTechnique technique);
    }

    /// <summary>One effect (with its technique) per render technique, made on first use; the input layouts that a device would make are not made here.</summary>
    public class EffectsManager : IEffectsManager, IDisposable
    {
        private readonly Dictionary<string, Effect> _effects = new Dictionary<string, Effect>();

        public EffectsManager(IRenderTechniquesManager renderTechniquesManager)
        {
            RenderTechniquesManager = renderTechniquesManager;
        }

        public IRenderTechniquesManager RenderTechniquesManager { get; }

        public Effect GetEffect(RenderTechnique technique)
        {
            lock (_effects)
            {
                if (!_effects.TryGetValue(technique.Name, out var effect))
                {
                    effect = new Effect(technique.Name);
                    _effects.Add(technique.Name, effect);
                }
                return effect;
            }
        }

        /// <summary>No device makes input layouts here, so a technique has none.</summary>
        public InputLayout GetLayout(RenderTechnique technique)
        {
            return null;
        }

        public void Dispose()
        {
            foreach (var effect in _effects.Values)
            {
                effect.Dispose();
            }
            _effects.Clear();
        }
    }

    public class DefaultEffectsManager : EffectsManager
    {
        public DefaultEffectsManager(IRenderTechniquesManager renderTechniquesManager)
            : base(renderTechniquesManager)
        {
        }
    }

    /// <summary>The world matrix variable every model's effect has.</summary>
    public class EffectTransformVariables : IDisposable
    {
        public EffectTransformVariables(Effect effect)
        {
            mWorld = effect.GetVariableByName("mWorld").AsMatrix();
        }

        public EffectMatrixVariable mWorld { get; private set; }

        public void Dispose()
        {
            var world = mWorld;
            Disposer.RemoveAndDispose(ref world);
            mWorld = null;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct BillboardVertex
    {
        public Vector4 Position;
        public Color4 Color;
        public Vector4 TexCoord;
        public const int SizeInBytes = 4 * (4 + 4 + 4);
    }

    public static class Disposer
    {
        /// <summary>Disposes the object, if any, and clears the reference.</summary>
        public static void RemoveAndDispose<T>(ref T objectToDispose) where T : class, IDisposable
        {
            objectToDispose?.Dispose();
            objectToDispose = null;
        }
    }
}

namespace HelixToolkit.Wpf.SharpDX.Utilities
{
    public interface IBufferProxy : IDisposable
    {
        global::SharpDX.Direct3D11.Buffer Buffer { get; }
        int StructureSize { get; }
        int Count { get; }
    }

    /// <summary>A vertex or index buffer that is made once from an array and not written again.</summary>
    public class ImmutableBufferProxy<T> : IBufferProxy where T : struct
    {
        private readonly BindFlags _bindFlags;
        private readonly ResourceOptionFlags _optionFlags;

        public ImmutableBufferProxy(int structureSize, BindFlags bindFlags, ResourceOptionFlags optionFlags = ResourceOptionFlags.None)
        {
            StructureSize = structureSize;
            _bindFlags = bindFlags;
            _optionFlags = optionFlags;
        }

        public global::SharpDX.Direct3D11.Buffer Buffer { get; private set; }
        public int StructureSize { get; }
        public int Count { get; private set; }

        /// <summary>Makes the buffer on the device from the first <paramref name="count"/> items.</summary>
        public void CreateBufferFromDataArray(Device device, T[] data, int count)
        {
            Dispose();
            Buffer = global::SharpDX.Direct3D11.Buffer.Create(device, data, new BufferDescription
            {
                BindFlags = _bindFlags,
                OptionFlags = _optionFlags,
                SizeInBytes = StructureSize * count,
                StructureByteStride = StructureSize,
                Usage = ResourceUsage.Immutable,
                CpuAccessFlags = CpuAccessFlags.None,
            });
            Count = count;
        }

        public void Dispose()
        {
            Buffer?.Dispose();
            Buffer = null;
            Count = 0;
        }
    }
}
