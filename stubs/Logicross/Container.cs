// Stand-in for the Logicross settings containers: each settings class is kept as one JSON file
// "<prefix><class name>" in the container's folder, read on first Pop and written on Flush.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Logicross.Container
{
    /// <summary>A settings class that a Container keeps.</summary>
    public interface IContainerData
    {
    }

    /// <summary>A dictionary that a container stores with its settings class.</summary>
    public class DictionaryData<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    public class Container : IDisposable
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        private readonly Dictionary<Type, IContainerData> _items = new Dictionary<Type, IContainerData>();
        private readonly string _folder;
        private readonly string _prefix;

        public Container(string folder, string prefix)
        {
            _folder = folder;
            _prefix = prefix;
        }

        /// <summary>The stored settings of <typeparamref name="T"/>, or new defaults when none are stored.</summary>
        public T Pop<T>() where T : class, IContainerData, new()
        {
            lock (_items)
            {
                if (_items.TryGetValue(typeof(T), out var item))
                {
                    return (T)item;
                }
                T value = null;
                string path = PathOf(typeof(T));
                if (File.Exists(path))
                {
                    try
                    {
                        value = JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options);
                    }
                    catch (JsonException ex)
                    {
                        Logger.Error(ex);
                    }
                }
                value = value ?? new T();
                _items[typeof(T)] = value;
                return value;
            }
        }

        /// <summary>Keeps the settings until the next Flush.</summary>
        public void Push<T>(T data) where T : class, IContainerData, new()
        {
            lock (_items)
            {
                _items[typeof(T)] = data;
            }
        }

        /// <summary>Writes every settings class held to its file.</summary>
        public void Flush()
        {
            lock (_items)
            {
                Directory.CreateDirectory(_folder);
                foreach (var item in _items)
                {
                    File.WriteAllText(PathOf(item.Key), JsonSerializer.Serialize(item.Value, item.Key, Options));
                }
            }
        }

        /// <summary>Forgets what is held and removes the container's files.</summary>
        public void Delete()
        {
            lock (_items)
            {
                _items.Clear();
                if (Directory.Exists(_folder))
                {
                    foreach (var file in Directory.GetFiles(_folder, _prefix + "*"))
                    {
                        File.Delete(file);
                    }
                }
            }
        }

        /// <summary>Forgets what is held without writing it.</summary>
        public void Dispose()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }

        private string PathOf(Type type)
        {
            return Path.Combine(_folder, _prefix + type.Name);
        }
    }
}
