// Stand-in for the Brimeto SSI SDK: a two-way lookup table filled once per table type.
using System;
using System.Collections.Generic;

namespace Brimeto.Ssi.DriverCommon
{
    public abstract partial class MappingTable<TSelf, TKey, TValue> where TSelf : MappingTable<TSelf, TKey, TValue>, new()
    {
        private static readonly Lazy<TSelf> _map = new Lazy<TSelf>(() =>
        {
            var table = new TSelf();
            table.Fill();
            return table;
        });

        private readonly Dictionary<TKey, TValue> _keyToValue = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TValue, TKey> _valueToKey = new Dictionary<TValue, TKey>();

        /// <summary>The filled table.</summary>
        public static TSelf Map => _map.Value;

        protected abstract void Fill();

        protected void Add(TKey key, TValue value)
        {
            _keyToValue.Add(key, value);
            _valueToKey.TryAdd(value, key);
        }

        /// <exception cref="KeyNotFoundException">The key is not in the table.</exception>
        public TValue MapKeyToValue(TKey key)
        {
            if (!_keyToValue.TryGetValue(key, out var value))
            {
                throw new KeyNotFoundException($"{typeof(TSelf).Name} has no entry for key '{key}'.");
            }
            return value;
        }

        /// <exception cref="KeyNotFoundException">The value is not in the table.</exception>
        public TKey MapValueToKey(TValue value)
        {
            if (!_valueToKey.TryGetValue(value, out var key))
            {
                throw new KeyNotFoundException($"{typeof(TSelf).Name} has no entry for value '{value}'.");
            }
            return key;
        }
    }
}
