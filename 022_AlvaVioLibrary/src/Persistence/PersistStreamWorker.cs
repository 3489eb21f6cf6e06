using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Xml;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// Сохранение и чтение объекта в потоке, строке, упакованной строке и XML-элементе.
    /// Объект хранится в виде своего persist-класса (SerializationTypeAttribute.PersistClassType,
    /// без него - как есть); прочитанный persist-объект переносит настройки в объект нужного типа
    /// своим методом RestoreObject(object obj, object context). Способ хранения - SerializationType
    /// (Binary - BinaryPersistStreamWorker, иначе XmlPersistStreamWorker).
    /// </summary>
    public abstract class PersistStreamWorker
    {
        /// <summary>
        /// Класс, в виде которого объект хранится.
        /// </summary>
        public Type PersistClassType { get; set; }

        /// <summary>
        /// Тип объекта, который нужен вызывающему (по умолчанию - PersistClassType).
        /// </summary>
        public Type ObjectType { get; set; }

        /// <summary>
        /// Сохраняемый объект; при чтении в него же переносятся прочитанные настройки.
        /// </summary>
        public object SavingObject { get; set; }

        /// <summary>
        /// Контекст, передаваемый RestoreObject при чтении.
        /// </summary>
        public object LoadingContext { get; set; }

        public static PersistStreamWorker GetWorker(Type type)
        {
            var attribute = (SerializationTypeAttribute) Attribute.GetCustomAttribute(type, typeof(SerializationTypeAttribute));
            if (attribute != null && attribute.Type == SerializationType.Binary)
                return new BinaryPersistStreamWorker { ObjectType = type, PersistClassType = type };
            return new XmlPersistStreamWorker
            {
                ObjectType = type,
                PersistClassType = attribute != null && attribute.PersistClassType != null ? attribute.PersistClassType : type
            };
        }

        public static PersistStreamWorker GetWorker<T>()
        {
            return GetWorker(typeof(T));
        }

        public static PersistStreamWorker GetWorkerForObject(object obj)
        {
            var worker = GetWorker(obj.GetType());
            worker.SavingObject = obj;
            return worker;
        }

        public abstract void Save(Stream stream);

        public abstract object Load(Stream stream);

        public abstract XmlElement SaveToXmlElement(string elementName);

        public abstract object Load(XmlElement element);

        public string SaveToString()
        {
            using (var stream = new MemoryStream())
            {
                Save(stream);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public object LoadObjectFromString(string data)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(data)))
                return Load(stream);
        }

        /// <summary>
        /// Данные Save (XML или двоичные), сжатые GZip, в base64.
        /// </summary>
        public string SaveToPackedString()
        {
            using (var packed = new MemoryStream())
            {
                using (var zip = new GZipStream(packed, CompressionMode.Compress, true))
                    Save(zip);
                return Convert.ToBase64String(packed.ToArray());
            }
        }

        public object LoadFromPackedString(string data)
        {
            using (var packed = new MemoryStream(Convert.FromBase64String(data)))
            using (var zip = new GZipStream(packed, CompressionMode.Decompress))
            using (var unpacked = new MemoryStream())
            {
                zip.CopyTo(unpacked);
                unpacked.Position = 0;
                return Load(unpacked);
            }
        }

        /// <summary>
        /// Прочитанный persist-объект в виде объекта ObjectType: если это другой тип, настройки
        /// переносятся методом RestoreObject persist-объекта в SavingObject или в новый объект.
        /// </summary>
        protected object Restore(object persistObject)
        {
            var objectType = ObjectType ?? PersistClassType;
            if (persistObject == null)
                return null;
            if (objectType.IsInstanceOfType(persistObject))
            {
                if (SavingObject == null || SavingObject.GetType() != persistObject.GetType())
                    return persistObject;
                CopyMembers(persistObject, SavingObject);
                return SavingObject;
            }
            var restore = persistObject.GetType().GetMethod("RestoreObject", BindingFlags.Public | BindingFlags.Instance,
                null, new[] { typeof(object), typeof(object) }, null);
            if (restore == null)
                return persistObject;
            var target = SavingObject ?? Activator.CreateInstance(objectType, true);
            restore.Invoke(persistObject, new[] { target, LoadingContext });
            return target;
        }

        /// <summary>
        /// Переносит в target то, что хранится в XML: открытые поля и свойства с чтением и записью,
        /// кроме помеченных XmlIgnore.
        /// </summary>
        private static void CopyMembers(object source, object target)
        {
            foreach (var field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (!field.IsInitOnly && !Attribute.IsDefined(field, typeof(System.Xml.Serialization.XmlIgnoreAttribute)))
                    field.SetValue(target, field.GetValue(source));
            foreach (var property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && property.GetSetMethod() != null
                    && !Attribute.IsDefined(property, typeof(System.Xml.Serialization.XmlIgnoreAttribute)))
                    property.SetValue(target, property.GetValue(source, null), null);
        }
    }
}
