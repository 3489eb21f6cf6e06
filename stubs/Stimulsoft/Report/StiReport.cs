// Stand-in for Stimulsoft's report (Stimulsoft.Report.StiReport), not served: a report with its dictionary
// and referenced assemblies, no pages or rendering. SaveToString/LoadFromString keep it as XML: every
// database, data source, column and parameter as an element named by its class's full name (found again in
// the loaded assemblies, which is why a report names the assemblies of its own classes), holding the
// properties marked [StiSerializable] (nested objects for classes of Class visibility). SaveToJsonString writes the
// JSON form, each object through its SaveToJsonObject.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        public StiReport()
        {
            Dictionary = new StiDictionary(this);
        }

        public StiDictionary Dictionary { get; }

        public string[] ReferencedAssemblies { get; set; } = { "System.Dll", "System.Data.Dll" };

        public bool IsModified { get; set; }

        /// <summary>
        /// The designer the report is open in; null when none.
        /// </summary>
        public Stimulsoft.Report.Design.IStiDesigner Designer { get; set; }

        /// <summary>
        /// Empty (null) values of data sources are turned into their types' defaults.
        /// </summary>
        public bool ConvertNulls { get; set; } = true;

        public StiComponentsCollection GetComponents()
        {
            return new StiComponentsCollection();
        }

        public string SaveToJsonString()
        {
            var json = new JObject();
            json.AddPropertyString("ReportVersion", "stand-in");
            var assemblies = new JObject();
            foreach (var name in ReferencedAssemblies)
                assemblies.AddPropertyString(assemblies.Count.ToString(), name);
            json.AddPropertyJObject("ReferencedAssemblies", assemblies);
            json.AddPropertyBool("ConvertNulls", ConvertNulls);
            json.AddPropertyJObject("Dictionary", Dictionary.SaveToJsonObject(StiJsonSaveMode.Report));
            return json.ToString();
        }

        public string SaveToString()
        {
            var root = new XElement("StiSerializer",
                new XElement("ReferencedAssemblies", ReferencedAssemblies.Select(a => new XElement("value", a))),
                new XElement("ConvertNulls", ConvertNulls),
                new XElement("Databases", Dictionary.Databases.Select(d => Save(d))),
                new XElement("DataSources", Dictionary.DataSources.Select(s => Save(s,
                    new XElement("Columns", s.Columns.Select(c => Save(c))),
                    new XElement("Parameters", s.Parameters.Select(p => Save(p)))))));
            return root.ToString();
        }

        public void LoadFromString(string text)
        {
            var root = XElement.Parse(text);
            Dictionary.Databases.Clear();
            Dictionary.DataSources.Clear();
            ReferencedAssemblies = root.Element("ReferencedAssemblies").Elements().Select(e => e.Value).ToArray();
            ConvertNulls = (bool)root.Element("ConvertNulls");
            foreach (var element in root.Element("Databases").Elements())
                Dictionary.Databases.Add((StiDatabase)Load(element));
            foreach (var element in root.Element("DataSources").Elements())
            {
                var source = (StiDataSource)Load(element);
                Dictionary.DataSources.Add(source);
                foreach (var column in element.Element("Columns").Elements())
                    source.Columns.Add((StiDataColumn)Load(column));
                foreach (var parameter in element.Element("Parameters").Elements())
                    source.Parameters.Add((StiDataParameter)Load(parameter));
            }
            IsModified = false;
        }

        /// <summary>
        /// The serialized properties of the type: for each writable property name, the nearest declaration
        /// (from the type down to its bases) marked [StiSerializable] decides, and None keeps it out; a value
        /// whose class is marked with Class visibility is written as a nested object.
        /// </summary>
        private static IEnumerable<Tuple<PropertyInfo, StiSerializationVisibility>> SerializedProperties(Type type)
        {
            var seen = new HashSet<string>();
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var attribute = property.GetCustomAttribute<StiSerializableAttribute>();
                    if (attribute == null || property.GetIndexParameters().Length > 0 || !seen.Add(property.Name))
                        continue;
                    var outer = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.Name == property.Name).OrderBy(p => Depth(p.DeclaringType)).Last();
                    if (attribute.Visibility == StiSerializationVisibility.None || !outer.CanWrite)
                        continue;
                    var classAttribute = outer.PropertyType.GetCustomAttribute<StiSerializableAttribute>();
                    yield return Tuple.Create(outer, classAttribute != null && classAttribute.Visibility == StiSerializationVisibility.Class
                        ? StiSerializationVisibility.Class : attribute.Visibility);
                }
            }
        }

        private static int Depth(Type type)
        {
            var depth = 0;
            for (var t = type; t != null; t = t.BaseType)
                depth++;
            return depth;
        }

        private static XElement Save(object obj, params object[] content)
        {
            var element = new XElement(obj.GetType().FullName);
            foreach (var property in SerializedProperties(obj.GetType()))
            {
                var value = property.Item1.GetValue(obj);
                if (value == null)
                    continue;
                element.Add(property.Item2 == StiSerializationVisibility.Class
                    ? new XElement(property.Item1.Name, Save(value))
                    : new XElement(property.Item1.Name, ToText(value)));
            }
            element.Add(content);
            return element;
        }

        private static object Load(XElement element)
        {
            var type = StiTypeFinder.GetType(element.Name.LocalName);
            if (type == null)
                throw new TypeLoadException("The report names the unknown type " + element.Name.LocalName + ".");
            var obj = Activator.CreateInstance(type);
            foreach (var property in SerializedProperties(type))
            {
                var child = element.Element(property.Item1.Name);
                if (child == null)
                    continue;
                property.Item1.SetValue(obj, property.Item2 == StiSerializationVisibility.Class
                    ? Load(child.Elements().First())
                    : FromText(child.Value, property.Item1.PropertyType));
            }
            return obj;
        }

        private static string ToText(object value)
        {
            var type = value as Type;
            if (type != null)
                return type.AssemblyQualifiedName;
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(Type))
                return Type.GetType(text, false) ?? StiTypeFinder.GetType(text.Split(',')[0]);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }

    public static class StiNameValidator
    {
        /// <summary>
        /// The name with every character that can't stand in an identifier replaced by '_'.
        /// </summary>
        public static string CorrectName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            var chars = name.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray();
            return new string(chars);
        }
    }

    public static class StiNameCreation
    {
        /// <summary>
        /// The name is an identifier: not empty, made of letters, digits and '_', and not starting with a digit.
        /// </summary>
        public static bool IsValidName(StiReport report, string name)
        {
            return !string.IsNullOrEmpty(name) && !char.IsDigit(name[0]) && StiNameValidator.CorrectName(name) == name;
        }
    }
}
