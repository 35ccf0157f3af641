// Stand-in for the Brimeto JobXML library: a JXL job holds its records in the order added, each
// with an ID; Write stores them as a JobXML file (<JOBFile><FieldBook> with one element per record,
// <Reductions> with the reduced points) and Read loads such a file back. Record values are written
// as child elements; a value that is another record is written as that record's ID.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Brimeto.Jxl
{
    /// <summary>A record of a job file.</summary>
    public abstract class JXLRecord
    {
        /// <summary>The record's ID in its job, given when the record is added.</summary>
        public int Id { get; internal set; }
    }

    public class JXL
    {
        private const string RecordPrefix = "JXL";
        private readonly List<JXLRecord> _records = new List<JXLRecord>();
        private readonly List<(JXLRecord Measurement, JXLPointGridRecord Point)> _reductions = new List<(JXLRecord, JXLPointGridRecord)>();
        private int _nextId = 1;

        public JXL(string application, string version)
        {
            Application = application;
            Version = version;
        }

        public string Application { get; }
        public string Version { get; }
        public IReadOnlyList<JXLRecord> Records => _records;

        /// <summary>The reduced (grid) points with the measurement each was reduced from.</summary>
        public IReadOnlyList<(JXLRecord Measurement, JXLPointGridRecord Point)> Reductions => _reductions;

        public void Add(JXLRecord record)
        {
            record.Id = _nextId++;
            _records.Add(record);
        }

        public void AddCoordinateSystem(params JXLRecord[] records)
        {
            foreach (var record in records)
            {
                Add(record);
            }
        }

        public void AddReductionsRecord(JXLRecord measurement, JXLPointGridRecord point)
        {
            point.Id = _nextId++;
            _reductions.Add((measurement, point));
        }

        public void Write(string fileName)
        {
            var fieldBook = new XElement("FieldBook", _records.Select(ToElement));
            var reductions = new XElement("Reductions", _reductions.Select(r =>
            {
                var element = ToElement(r.Point);
                element.Add(new XAttribute("From", r.Measurement.Id));
                return element;
            }));
            var root = new XElement("JOBFile",
                new XAttribute("product", Application ?? ""),
                new XAttribute("productVersion", Version ?? ""),
                new XAttribute("TimeStamp", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)),
                fieldBook, reductions);
            new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(fileName);
        }

        public static JXL Read(string fileName)
        {
            var root = XDocument.Load(fileName).Root;
            var jxl = new JXL((string)root.Attribute("product"), (string)root.Attribute("productVersion"));
            var byId = new Dictionary<int, JXLRecord>();
            var links = new List<Action>();
            foreach (var element in root.Element("FieldBook")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var record = FromElement(element, byId, links);
                jxl._records.Add(record);
            }
            foreach (var element in root.Element("Reductions")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var point = (JXLPointGridRecord)FromElement(element, byId, links);
                int from = (int)element.Attribute("From");
                links.Add(() => jxl._reductions.Add((byId[from], point)));
            }
            links.ForEach(link => link());
            jxl._nextId = byId.Keys.DefaultIfEmpty(0).Max() + 1;
            return jxl;
        }

        private static XElement ToElement(JXLRecord record)
        {
            var element = new XElement(record.GetType().Name.Substring(RecordPrefix.Length), new XAttribute("ID", record.Id));
            WriteValues(element, record);
            return element;
        }

        private static void WriteValues(XElement element, object value)
        {
            foreach (var property in Properties(value.GetType()))
            {
                var item = property.GetValue(value);
                if (item != null)
                {
                    element.Add(ToValueElement(property.Name, item));
                }
            }
        }

        private static XElement ToValueElement(string name, object item)
        {
            if (item is JXLRecord reference)
            {
                return new XElement(name, reference.Id);
            }
            if (IsSimple(item.GetType()))
            {
                return new XElement(name, Format(item));
            }
            var element = new XElement(name);
            if (item is IList list)
            {
                foreach (var entry in list)
                {
                    element.Add(ToValueElement("Item", entry));
                }
            }
            else
            {
                WriteValues(element, item);
            }
            return element;
        }

        private static JXLRecord FromElement(XElement element, Dictionary<int, JXLRecord> byId, List<Action> links)
        {
            var type = typeof(JXL).Assembly.GetType(typeof(JXL).Namespace + "." + RecordPrefix + element.Name.LocalName, false)
                ?? typeof(JXL).Assembly.GetTypes().FirstOrDefault(t => t.Name == RecordPrefix + element.Name.LocalName && typeof(JXLRecord).IsAssignableFrom(t))
                ?? throw new FormatException($"Unknown record '{element.Name.LocalName}'.");
            var record = (JXLRecord)Activator.CreateInstance(type);
            record.Id = (int)element.Attribute("ID");
            byId[record.Id] = record;
            ReadValues(element, record, byId, links);
            return record;
        }

        private static void ReadValues(XElement element, object target, Dictionary<int, JXLRecord> byId, List<Action> links)
        {
            foreach (var property in Properties(target.GetType()))
            {
                var child = element.Element(property.Name);
                if (child == null)
                {
                    continue;
                }
                if (typeof(JXLRecord).IsAssignableFrom(property.PropertyType))
                {
                    int id = (int)child;
                    links.Add(() => property.SetValue(target, byId[id]));
                }
                else if (IsSimple(property.PropertyType))
                {
                    property.SetValue(target, Parse(child.Value, property.PropertyType));
                }
                else
                {
                    var value = property.GetValue(target);
                    if (value == null)
                    {
                        value = Activator.CreateInstance(property.PropertyType);
                        property.SetValue(target, value);
                    }
                    if (value is IList list)
                    {
                        var itemType = property.PropertyType.GetGenericArguments()[0];
                        foreach (var entry in child.Elements("Item"))
                        {
                            if (IsSimple(itemType))
                            {
                                list.Add(Parse(entry.Value, itemType));
                                continue;
                            }
                            var item = Activator.CreateInstance(itemType);
                            ReadValues(entry, item, byId, links);
                            list.Add(item);
                        }
                    }
                    else
                    {
                        ReadValues(child, value, byId, links);
                    }
                }
            }
        }

        /// <summary>The values a record or part of a record stores: public properties with a getter, except the ID.</summary>
        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name != nameof(JXLRecord.Id) && p.GetIndexParameters().Length == 0 && p.CanRead
                    && (p.CanWrite || !IsSimple(p.PropertyType)))
                .OrderBy(p => p.MetadataToken);
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                case float f: return f.ToString("R", CultureInfo.InvariantCulture);
                case bool b: return b ? "true" : "false";
                case DateTime t: return t.ToString("o", CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static object Parse(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
