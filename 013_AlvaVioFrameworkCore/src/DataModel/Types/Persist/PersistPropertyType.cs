/*
 * Holds a property type's XML attributes and turns them into a runtime PropertyType. CreateType
 * only creates the empty object, and InitType fills it after base.InitType. InitType resolves the
 * value type before the store type and the initial value, because both of those depend on it.
 */
using System;
using AlvaVio.Library;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
    public class PersistPropertyType : PersistTypeBase
    {
        public override TypeKind TypeKind { get { return TypeKind.Property; } }

        [XmlAttribute]
        public string ValueType;

        [XmlAttribute]
        public StoreValueType StoreValueType;

        [XmlAttribute]
        public string InitialValue;

        [XmlAttribute]
        public bool ReadOnly;

        [XmlAttribute]
        public bool NonSerialized;

        [XmlAttribute]
        public string Category;

        /// <summary>
        /// The category is localized by its own text rather than by the type's name, and the lookup
        /// runs again on each read.
        /// </summary>
        [XmlIgnore]
        public string LocalizedCategory
        {
            get
            {
                return TypesManager.GetLocalizedStringByValue(TypeKind, "Category", Category);
            }
        }

        [XmlAttribute]
        public string MinValue;

        [XmlAttribute]
        public string MaxValue;

        [XmlAttribute]
        public bool DenyCopy;

        [XmlAttribute]
        public bool IncrementOnDuplicate;

        [XmlAttribute]
        public bool NonInherited;

        [XmlAttribute]
        public bool CanBeAttached;

        [XmlAttribute]
        public PropertyType.LocalizableType Localizable;

        [XmlAttribute]
        public bool IsComplex;

        [XmlAttribute]
        public bool DenyCacheValue;

        public override void CreateType(PersistTypesLoader loader)
        {
            CreatedType = new PropertyType();
            base.CreateType(loader);
        }

        public override void InitType()
        {
            base.InitType();

            PropertyType type = (PropertyType)CreatedType;

            type.Browsable = Browsable;
            type.IsComplex = IsComplex;
            type.ReadOnly = ReadOnly;
            type.NonSerialized = NonSerialized;
            type.DenyCopy = DenyCopy;
            type.IncrementOnDuplicate = IncrementOnDuplicate;
            type.NonInherited = NonInherited;
            type.CategoryName = LocalizedCategory;
            type.Localizable = Localizable;
            // An empty ValueType means object; a name the types manager cannot resolve stops
            // loading with an ArgumentException.
            if (string.IsNullOrEmpty(ValueType))
                type.ValueType = typeof(object);
            else
            {
                type.ValueType = Loader.TypesManager.ResolveType(ValueType);
                if (type.ValueType == null)
                    throw new ArgumentException("Не удается загрузить тип " + ValueType);
            }
            // Auto derives the store type from the resolved value type; for example, ValueType int
            // gives Numeric through StoreValueTypeHlp.FromType. Any other setting is kept as
            // written.
            if (this.StoreValueType == StoreValueType.Auto)
                type.StoreValueType = StoreValueTypeHlp.FromType(type.ValueType);
            else
                type.StoreValueType = this.StoreValueType;
            // The initial value text is converted to the resolved value type, while the bounds are
            // converted to double whatever the ValueType is.
            if (!string.IsNullOrEmpty(InitialValue))
                type.InitialValue = ConversionUtils.Convert(InitialValue, type.ValueType);
            if (!string.IsNullOrEmpty(MinValue))
                type.MinValue = ConversionUtils.Convert<double>(MinValue);
            if (!string.IsNullOrEmpty(MaxValue))
                type.MaxValue = ConversionUtils.Convert<double>(MaxValue);
            type.CanBeAttached = CanBeAttached;
            type.DenyCacheValue = DenyCacheValue;
        }
    }

}
