/*
 * Common base for item definitions and fixed content. It links to a parent group, describes a
 * value type, and resolves named properties on the owning function block. GetPropertyValue first
 * tries a reflected property on the host's property type. For FBHostObject hosts it then falls
 * back to indexed instance properties or to reflected properties on the instance. TemplateDef
 * finds the template matching TemplateID in the parent's template or in the host root's template.
 * The abstract FB property ties every lookup to a host.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using AlvaVio.Library.Persistence;
using AlvaVio.Library;
using FB.Persist;
using FB.TreeStruct;
using System.Xml.Serialization;

namespace FB
{
    [Serializable]
    [Guid("6A2FFC12-DF81-42e9-9BF6-E9B285A8D9E9")]
    [ComVisible(true)]
    public abstract class ItemBase
    {
        /// <summary> Родительская группа </summary>
        [NonSerialized]
        protected FBGroup _parent;

        /// <summary>
        /// When set, this names a property whose value supplies the value type at run time.
        /// </summary>
        [XmlAttribute]
        public string TypeProperty;
        [XmlAttribute("Type")]
        public string ValueTypeName;
        /// <summary>
        /// An explicitly set type; it overrides ValueTypeName but not TypeProperty.
        /// </summary>
        protected Type _valueType;
        /// <summary>
        /// 0 means no template.
        /// </summary>
        [XmlAttribute]
        public int TemplateID;

        /// <summary> 
        /// Владеющая сущность
        /// </summary>
        [XmlIgnore]
        public abstract FBDesignBase FB { get; }

        [XmlIgnore]
        public FBGroup Parent
        {
            get { return _parent; }
            set
            {
                // One-shot: once a parent is set, any further assignment throws, even the same
                // group or null.
                if (_parent != null)
                {
                    throw new InvalidOperationException("Parent already present");
                }
                _parent = value;
            }
        }

        [XmlIgnore]
        public Type ValueType
        {
            get
            {
                // Precedence is TypeProperty, then _valueType, then ValueTypeName. A property
                // value of EMSPinTypes is converted; any other value is cast to string, and a
                // non-string throws InvalidCastException.
                if (TypeProperty != null)
                {
                    var valueType = GetPropertyValue<object>(TypeProperty);
                    if (valueType is EMSPinTypes)
                    {
                        return EMSPinTypeConvertor.MSPinTypeToType((EMSPinTypes)valueType);
                    }
                    return TypeHlp.StringToType((string)valueType);
                }
                if (_valueType != null)
                    return _valueType;

                if (ValueTypeName != null)
                    return TypeHlp.StringToType(ValueTypeName);

                return null;
            }
            set
            {
                _valueType = value;
            }
        }

        /// <summary>
        /// Возвращает значение свойства из контейнера класса.
        /// Если свойства нет, вызывает исключение
        /// </summary>
        public T GetPropertyValue<T>(string propName)
        {
            var fb = FB;
            var type = fb.TypeForProps;
            // The host's property type is inspected first; the fallbacks below run only when it
            // lacks the name.
            var prop = type.GetProperty(propName);
            if (prop == null)
            {
                if (fb is FBHostObject)
                {
                    var fbInstance = ((FBHostObject)fb).Instance;
                    if (fbInstance.Properties != null)
                    {
                        int nIndex;
                        // A numeric name denotes an indexed instance property. For an ItemDef its
                        // ID is passed, so the value can differ per item.
                        if (Int32.TryParse(propName, out nIndex))
                        {
                            object Value;
                            if (this is ItemDef)
                            {
                                Value = fbInstance.GetPropertyValue<T>(nIndex, ((ItemDef)this).ID);
                            }
                            else
                            {
                                Value = fbInstance.GetPropertyValue<T>(nIndex);
                            }
                            return ConversionUtils.Convert<T>(Value);
                        }
                    }
                    // Names that are not numeric, or hosts without indexed properties, fall back
                    // to a public property on the instance.
                    var instanceProperty = fbInstance.GetType().GetProperty(propName);
                    if (instanceProperty != null)
                    {
                        return ConversionUtils.Convert<T>(instanceProperty.GetValue(fbInstance, null));
                    }
                }
            }
            // Reached with prop null only when no fallback returned a value.
            if (prop == null)
            {
                throw new Exception(string.Format("Не могу найти свойство {0} у фб {2} с CLSID={1}", propName, type.GUID, type.FullName));
            }

            // The value is read from ObjectForProps, which need not be the object whose type was
            // inspected.
            return ConversionUtils.Convert<T>(prop.GetValue(fb.ObjectForProps, null));
        }

        /// <summary>
        /// Устанавливает значение свойства в контейнере класса.
        /// Если свойства нет (или есть, с таким именем - сработает неявное преобразование типов), 
        /// вызывает исключение
        /// </summary>
        public void SetPropertyValue(string propName, object value)
        {
            var fb = FB;
            var type = fb.TypeForProps;
            var prop = type.GetProperty(propName);
            if (prop == null)
            {
                // The fallback applies only to an ItemDef on an FBHostObject with indexed
                // properties. int.Parse throws FormatException for a non-numeric name.
                if (fb is FBHostObject && ((FBHostObject)fb).Instance.Properties != null && this is ItemDef)
                {
                    ((FBHostObject)fb).Instance.SetPropertyValue(int.Parse(propName), ((ItemDef)this).ID, value);
                    return;
                }
            }
            if (prop == null)
            {
                throw new Exception(string.Format("Не могу найти свойство {0} у фб {2} с CLSID={1}", propName, type.GUID, type.FullName));
            }
            prop.SetValue(fb.ObjectForProps, value, new object[0]);
        }

        /// <summary>
        /// Шаблон ItemDef-а
        /// </summary>
        [XmlIgnore]
        public FB.Persist.TemplateDef TemplateDef
        {
            get
            {
                if (TemplateID == 0)
                {
                    return null;
                }
                if (_parent == null)
                {
                    // в течении десериализации 
                    return null;
                }
                // The parent group's own template is preferred over the root's. Find returns null
                // when no TemplateID matches.
                var persistTemplate = _parent.Template ?? _parent.FB.Root.Template;
                if (persistTemplate == null || persistTemplate.TemplateDefs == null)
                {
                    return null;
                }
                return persistTemplate.TemplateDefs.Find(delegate(TemplateDef d)
                {
                    return d.TemplateID == TemplateID;
                });
            }
        }
    }
}
