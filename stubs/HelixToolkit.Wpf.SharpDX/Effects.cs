// Stand-in for the SharpDX Direct3D11 Effects types (SharpDX.Direct3D11.Effects, which no registry
// serves): an effect hands out its named variables and techniques; each variable keeps the value
// last set on it, and applying a pass records it on the effect.
using System;
using System.Collections.Generic;
using SharpDX;

namespace SharpDX.Direct3D11
{
    public class Effect : IDisposable
    {
        private readonly Dictionary<string, EffectVariable> _variables = new Dictionary<string, EffectVariable>();
        private readonly Dictionary<string, EffectTechnique> _techniques = new Dictionary<string, EffectTechnique>();

        /// <summary>
        /// The library's Effect is built from a device and compiled effect bytecode; this stub
        /// takes only a name and holds no shaders.
        /// </summary>
        public Effect(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Any name gives a variable here, made on the first request and returned as the same
        /// object after that. The library instead gives an invalid variable (IsValid false) for a
        /// name the compiled effect lacks, and this stub has no way to signal that.
        /// </summary>
        public EffectVariable GetVariableByName(string name)
        {
            lock (_variables)
            {
                if (!_variables.TryGetValue(name, out var variable))
                {
                    variable = new EffectVariable(name);
                    _variables.Add(name, variable);
                }
                return variable;
            }
        }

        public EffectTechnique GetTechniqueByName(string name)
        {
            lock (_techniques)
            {
                if (!_techniques.TryGetValue(name, out var technique))
                {
                    technique = new EffectTechnique(name);
                    _techniques.Add(name, technique);
                }
                return technique;
            }
        }

        public void Dispose()
        {
            _variables.Clear();
            _techniques.Clear();
        }
    }

    /// <summary>A named variable of an effect, seen as one of the typed variables below.</summary>
    public class EffectVariable : IDisposable
    {
        private EffectScalarVariable _scalar;
        private EffectVectorVariable _vector;
        private EffectMatrixVariable _matrix;
        private EffectShaderResourceVariable _resource;

        public EffectVariable(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public EffectScalarVariable AsScalar() => _scalar ?? (_scalar = new EffectScalarVariable(Name));
        public EffectVectorVariable AsVector() => _vector ?? (_vector = new EffectVectorVariable(Name));
        public EffectMatrixVariable AsMatrix() => _matrix ?? (_matrix = new EffectMatrixVariable(Name));
        public EffectShaderResourceVariable AsShaderResource() => _resource ?? (_resource = new EffectShaderResourceVariable(Name));

        public virtual void Dispose()
        {
        }
    }

    public class EffectScalarVariable : EffectVariable
    {
        public EffectScalarVariable(string name) : base(name) { }

        public object Value { get; private set; }

        public void Set(bool value) => Value = value;
        public void Set(int value) => Value = value;
        public void Set(float value) => Value = value;
    }

    public class EffectVectorVariable : EffectVariable
    {
        public EffectVectorVariable(string name) : base(name) { }

        public Vector4 Value { get; private set; }

        public void Set(Vector4 value) => Value = value;
        public void Set(Vector2 value) => Value = new Vector4(value, 0, 0);
        public void Set(Color4 value) => Value = value.ToVector4();
    }

    public class EffectMatrixVariable : EffectVariable
    {
        public EffectMatrixVariable(string name) : base(name) { }

        public Matrix Value { get; private set; }

        public void SetMatrix(Matrix value) => Value = value;
        public void SetMatrix(ref Matrix value) => Value = value;
    }

    public class EffectShaderResourceVariable : EffectVariable
    {
        public EffectShaderResourceVariable(string name) : base(name) { }

        public ShaderResourceView Resource { get; private set; }

        public void SetResource(ShaderResourceView view) => Resource = view;
    }

    public class EffectTechnique
    {
        private readonly Dictionary<int, EffectPass> _passes = new Dictionary<int, EffectPass>();

        public EffectTechnique(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public EffectPass GetPassByIndex(int index)
        {
            lock (_passes)
            {
                if (!_passes.TryGetValue(index, out var pass))
                {
                    pass = new EffectPass(index);
                    _passes.Add(index, pass);
                }
                return pass;
            }
        }
    }

    public class EffectPass
    {
        public EffectPass(int index)
        {
            Index = index;
        }

        public int Index { get; }

        /// <summary>How often the pass was applied.</summary>
        public int AppliedCount { get; private set; }

        /// <summary>
        /// This stub only counts the call and ignores the context, whereas the library's Apply sets
        /// the pass's shaders and states on that context.
        /// </summary>
        public void Apply(DeviceContext context)
        {
            AppliedCount++;
        }
    }
}
