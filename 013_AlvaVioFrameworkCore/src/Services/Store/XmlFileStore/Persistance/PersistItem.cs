namespace AlvaVio.Framework.Core.Services.Store.XmlFileStore.Persistance {
    using global::System.ComponentModel;
    using global::System.Linq;
    using global::System.Xml;
    using global::System.Xml.Serialization;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.Core.Services.Project.Clipboard;
    using AlvaVio.Library.Persistence;

    /// <summary>
    /// Saved item: id, item type and the values of its serialized properties.
    /// </summary>
    public class PersistItem {
        [XmlAttribute] public long Id;
        [XmlAttribute("Type")] public string TypeName;
        [XmlElement("StringProperty", typeof(PersistStringProperty))]
        [XmlElement("XmlProperty", typeof(PersistXmlProperty))]
        public PersistProperty[] Properties;

        public PersistItem() {
        }

        public PersistItem(ItemInstance item) {
            Id = item.Id;
            TypeName = item.ItemType.TypeName;
            Properties = item.GetProperties()
                .Where(prop => !prop.PropertyType.NonSerialized && prop.Value != null)
                .Select(prop => PersistProperty.Create(prop.Value, prop.PropertyType, prop.ValueVersion)).ToArray();
        }

        public ItemInstance CreateItem(ProjectInstance project) {
            var item = project.TypesManager.GetItemType(TypeName).CreateItemInstance(project);
            item.Id = Id;
            if (Properties != null) {
                foreach (var property in Properties) {
                    var snapshot = property.CreateSnapshot();
                    item.SetPropertyInternal(snapshot.PropertyType, snapshot.Value, property.ValueVersion, false, false);
                }
            }
            return item;
        }
    }

    /// <summary>
    /// Saved property value: a value with a string type converter is kept as invariant text
    /// (PersistStringProperty), any other value as its persisted XML (PersistXmlProperty).
    /// </summary>
    public abstract class PersistProperty {
        [XmlAttribute("Name")] public string TypeName;
        [XmlAttribute] public long ValueVersion;

        public static PersistProperty Create(object value, PropertyType propertyType, long valueVersion) {
            var converter = TypeDescriptor.GetConverter(value.GetType());
            if (converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
                return new PersistStringProperty { TypeName = propertyType.TypeName, ValueVersion = valueVersion, StringValue = converter.ConvertToInvariantString(value) };
            return new PersistXmlProperty { TypeName = propertyType.TypeName, ValueVersion = valueVersion, XmlValue = PersistStreamWorker.GetWorkerForObject(value).SaveToXmlElement("Value") };
        }

        public PropertySnapshot CreateSnapshot() {
            var propertyType = TypesManager.Instance.GetPropertyType(TypeName);
            return new PropertySnapshot(propertyType, GetValue(propertyType.ValueType ?? typeof(string)));
        }

        protected abstract object GetValue(global::System.Type valueType);
    }

    public class PersistStringProperty : PersistProperty {
        [XmlAttribute("Value")] public string StringValue;

        protected override object GetValue(global::System.Type valueType) {
            return TypeDescriptor.GetConverter(valueType).ConvertFromInvariantString(StringValue);
        }
    }

    public class PersistXmlProperty : PersistProperty {
        [XmlAnyElement] public XmlElement XmlValue;

        protected override object GetValue(global::System.Type valueType) {
            return PersistStreamWorker.GetWorker(valueType).Load(XmlValue);
        }
    }

    /// <summary>
    /// Saved link: link type and the ids of its source and target items.
    /// </summary>
    public class PersistLink {
        [XmlAttribute("Type")] public string TypeName;
        [XmlAttribute("Source")] public long SourceId;
        [XmlAttribute("Target")] public long TargetId;

        public PersistLink() {
        }

        public PersistLink(LinkInstance link) {
            TypeName = link.LinkType.TypeName;
            SourceId = link.Source.Id;
            TargetId = link.Target.Id;
        }
    }
}
