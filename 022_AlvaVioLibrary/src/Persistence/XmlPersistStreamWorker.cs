using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// PersistStreamWorker на XmlSerializer; атрибуты Persistent задают имена элементов,
    /// элементов коллекций и значения по умолчанию, которые не записываются.
    /// </summary>
    public class XmlPersistStreamWorker : PersistStreamWorker
    {
        private static readonly Dictionary<string, XmlSerializer> s_serializers = new Dictionary<string, XmlSerializer>();

        private XmlSerializer GetSerializer(Type type, string rootName)
        {
            var key = type.AssemblyQualifiedName + "|" + rootName;
            lock (s_serializers)
            {
                XmlSerializer serializer;
                if (!s_serializers.TryGetValue(key, out serializer))
                {
                    var overrides = CreateOverrides(type);
                    serializer = rootName == null
                        ? new XmlSerializer(type, overrides)
                        : new XmlSerializer(type, overrides, new Type[0], new XmlRootAttribute(rootName), null);
                    s_serializers[key] = serializer;
                }
                return serializer;
            }
        }

        /// <summary>
        /// Правила атрибутов Persistent всех типов, достижимых из type через открытые поля и свойства.
        /// </summary>
        private static XmlAttributeOverrides CreateOverrides(Type type)
        {
            var overrides = new XmlAttributeOverrides();
            var visited = new HashSet<Type>();
            var pending = new Stack<Type>();
            pending.Push(type);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                if (current == null || current.IsPrimitive || current == typeof(string) || !visited.Add(current))
                    continue;
                foreach (var member in current.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // not stored: neither its type nor its rules matter (and its type may not load here)
                    if (Attribute.IsDefined(member, typeof(XmlIgnoreAttribute)))
                        continue;
                    var memberType = member is FieldInfo ? ((FieldInfo) member).FieldType
                        : member is PropertyInfo ? ((PropertyInfo) member).PropertyType : null;
                    if (memberType == null)
                        continue;
                    pending.Push(memberType);
                    if (memberType.IsArray)
                        pending.Push(memberType.GetElementType());
                    else if (memberType.IsGenericType)
                        foreach (var argument in memberType.GetGenericArguments())
                            pending.Push(argument);

                    var persistent = (PersistentAttribute) Attribute.GetCustomAttribute(member, typeof(PersistentAttribute));
                    if (persistent == null)
                        continue;
                    var attributes = new XmlAttributes(member);
                    var isCollection = memberType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(memberType);
                    if (isCollection)
                    {
                        if (persistent.Name != null)
                            attributes.XmlArray = new XmlArrayAttribute(persistent.Name);
                        if (persistent.XmlItemName != null)
                            attributes.XmlArrayItems.Add(new XmlArrayItemAttribute(persistent.XmlItemName));
                    }
                    else if (persistent.Name != null && attributes.XmlAttribute == null)
                    {
                        attributes.XmlElements.Add(new XmlElementAttribute(persistent.Name));
                    }
                    else if (persistent.Name != null)
                    {
                        attributes.XmlAttribute.AttributeName = persistent.Name;
                    }
                    if (persistent.SerializeDefaultValue == DefaultValuePersistence.Hide && !isCollection)
                        attributes.XmlDefaultValue = persistent.DefaultValue;
                    overrides.Add(current, member.Name, attributes);
                }
                if (current.BaseType != null)
                    pending.Push(current.BaseType);
            }
            return overrides;
        }

        private Type SavingType
        {
            get { return SavingObject != null ? SavingObject.GetType() : PersistClassType; }
        }

        public override void Save(Stream stream)
        {
            GetSerializer(SavingType, null).Serialize(stream, SavingObject);
        }

        public override object Load(Stream stream)
        {
            return Restore(GetSerializer(PersistClassType, null).Deserialize(stream));
        }

        /// <summary>
        /// SavingObject в виде XML-элемента с именем elementName.
        /// </summary>
        public override XmlElement SaveToXmlElement(string elementName)
        {
            var document = new XmlDocument();
            using (var writer = document.CreateNavigator().AppendChild())
                GetSerializer(SavingType, elementName).Serialize(writer, SavingObject);
            return document.DocumentElement;
        }

        /// <summary>
        /// Объект из XML-элемента (имя элемента может быть любым).
        /// </summary>
        public override object Load(XmlElement element)
        {
            using (var reader = new XmlNodeReader(element))
                return Restore(GetSerializer(PersistClassType, element.Name).Deserialize(reader));
        }
    }
}
