using AlvaVio.Library;
using AlvaVio.Library.Inheritable;
using AlvaVio.Library.Persistence;
using SelbeLia.Hlp;
using SelbeLiaLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace SelbeLia.Common.Hlp
{
    #region Интерфейсы С++ и .Net
    /// <summary>
    /// Помогает работать с INumProperties
    /// </summary>
    public class INumPropertiesHlp
    {
        private INumProperties _props;

        public INumPropertiesHlp(object props)
        {
            // Throws InvalidCastException when props does not implement INumProperties.
            _props = (INumProperties)props;
        }

        #region Работа с настройками

        /// <summary>
        /// Устанавливает свойство объекта.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="value">Значение.</param>
        public void SetProperty(CatID catID, int propID, object value)
        {
            _props.PutProperty((int)catID, propID, value);
        }

        /// <summary>
        /// Stores the value as an XML string read back by GetClassProperty. A null value writes
        /// null, which leaves the property undefined.
        /// </summary>
        public void SetClassProperty(CatID catID, int propID, object value)
        {
            var xml = value != null ? XmlSerializerCache.SaveToString(value) : null;

            SetProperty(catID, propID, xml);
        }

        /// <summary>
        /// Получает значение свойства.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="inherated">Получить унаследованное значение свойства.</param>
        /// <param name="defaultValue">Возвращаемое значение, если свойство было не определенно.</param>
        /// <returns>Значение свойства.</returns>
        public object GetProperty(CatID catID, int propID, bool inherated = true, object defaultValue = null)
        {
            object value = null;

            if (inherated)
            {
                // Passes 0 in the last argument, while the parent lookups below pass 1.
                _props.GetInheratedProperty((int)catID, propID, out value, 0);
            }
            else
            {
                _props.GetProperty((int)catID, propID, out value);
            }

            // An undefined property comes back as null and is replaced by defaultValue, so a null
            // result is possible only when defaultValue is null.
            return (value ?? defaultValue);
        }

        public T GetProperty<T>(CatID catID, int propID, bool inherated = true, T defaultValue = default(T))
        {
            // defaultValue is boxed and substituted before conversion, so it goes through the same
            // ConversionUtils path as a stored value.
            return ConversionUtils.Convert<T>(GetProperty(catID, propID, inherated, (object)defaultValue));
        }

        /// <summary>
        /// The own value is read without inheritance, and Inherited is true exactly when it is
        /// undefined. The parent value is read with flag 1, as in GetParentProperty.
        /// </summary>
        public void GetInheritableProperty<T>(CatID catID, int propID, Inheritable<T> value)
        {
            object valueObj;
            _props.GetProperty((int)catID, propID, out valueObj);

            object parentValueObj;
            _props.GetInheratedProperty((int)catID, propID, out parentValueObj, 1);

            value.Inherited = (valueObj == null);
            value.Value = ConversionUtils.Convert<T>(valueObj);
            // With no parent value, ParentValue keeps its current value and is not cleared.
            if (parentValueObj != null)
                value.ParentValue = ConversionUtils.Convert<T>(parentValueObj);
            else
                value.ParentValue = value.ParentValue;
        }

        /// <summary>
        /// Storing null for an inherited value is what GetInheritableProperty reads back as
        /// Inherited = true.
        /// </summary>
        public void SetInheritableProperty<T>(CatID catID, int propID, Inheritable<T> value)
        {
            if (value.Inherited)
                _props.PutProperty((int)catID, propID, null);
            else
                _props.PutProperty((int)catID, propID, value.Value);
        }

        public object GetParentProperty(CatID catID, int propID, object defaultValue)
        {
            object value = null;

            _props.GetInheratedProperty((int)catID, propID, out value, 1);

            return (value ?? defaultValue);
        }

        /// <summary>
        /// Получает значение свойства типа Integer.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="inherated">Получить унаследованное значение свойства.</param>
        /// <param name="defaultValue">Возвращаемое значение, если свойство было не определенно.</param>
        /// <returns>Значение свойства.</returns>
        public int GetIntProperty(CatID catID, int propID, bool inherated = true, int defaultValue = 0)
        {
            return GetProperty<int>(catID, propID, inherated, defaultValue);
        }

        /// <summary>
        /// Получает значение свойства типа Boolean.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="inherated">Получить унаследованное значение свойства.</param>
        /// <param name="defaultValue">Возвращаемое значение, если свойство было не определенно.</param>
        /// <returns>Значение свойства.</returns>
        public bool GetBoolProperty(CatID catID, int propID, bool inherated = true, bool defaultValue = false)
        {
            return GetProperty<bool>(catID, propID, inherated, defaultValue);
        }

        /// <summary>
        /// Получает значение свойства типа Double.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="inherated">Получить унаследованное значение свойства.</param>
        /// <param name="defaultValue">Возвращаемое значение, если свойство было не определенно.</param>
        /// <returns>Значение свойства.</returns>
        public double GetDoubleProperty(CatID catID, int propID, bool inherated = true, double defaultValue = 0)
        {
            return (double)GetProperty<double>(catID, propID, inherated, defaultValue);
        }

        /// <summary>
        /// Получает значение свойства типа String.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="inherated">Получить унаследованное значение свойства.</param>
        /// <param name="defaultValue">Возвращаемое значение, если свойство было не определенно.</param>
        /// <returns>Значение свойства.</returns>
        public string GetStringProperty(CatID catID, int propID, bool inherated = true, string defaultValue = null)
        {
            return GetProperty<string>(catID, propID, inherated, defaultValue);
        }

        /// <summary>
        /// Получает значение свойства типа класса.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="type">Тип класса.</param>
        /// <param name="inherated">Получить унаследованное значение свойства.</param>
        /// <param name="defaultValue">Возвращаемое значение, если свойство было не определенно.</param>
        /// <returns>Значение свойства.</returns>
        public object GetClassProperty(CatID catID, int propID, Type type, bool inherated, object defaultValue)
        {
            // A missing string and a deserialization failure both yield defaultValue. A failure is
            // traced with the type name and the raw text.
            var str = GetStringProperty(catID, propID, inherated, null);
            if (str == null)
                return defaultValue;

            try
            {
                return XmlSerializerCache.LoadFromString(type, str);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex, string.Format("Ошибка чтения класса {0} :\n{1}", type.FullName, str));
                return defaultValue;
            }
        }

        /// <summary>
        /// Получает значение свойства типа класса.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="type">Тип класса.</param>
        /// <returns>Значение свойства.</returns>
        public object GetClassProperty(CatID catID, int propID, Type type)
        {
            return GetClassProperty(catID, propID, type, false, null);
        }

        /// <summary>
        /// Получает значение свойства типа класса. Для классов, отнаследованных от PersistStreamWorker.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <returns>Значение свойства.</returns>
        /// <summary>
        /// A missing object throws with throwIfDoesntExist, and is created only when both
        /// createNew and addIfDoesntExist allow it (callers name either pair).
        /// </summary>
        public T GetObjectProperty<T>(CatID catID, int propID, bool inherated = false, bool createNew = true,
            bool throwIfDoesntExist = false, bool addIfDoesntExist = true) where T : class, new()
        {
            var str = GetStringProperty(catID, propID, inherated, null);
            if (throwIfDoesntExist && string.IsNullOrEmpty(str))
                throw new InvalidOperationException(string.Format("Свойство {0}.{1} не задано", catID, propID));
            return CreateObjectFromString<T>(str, createNew && addIfDoesntExist);
        }

        /// <summary>
        /// Null or empty text, and text that fails to load, both give new T() when createNew is set
        /// and null otherwise.
        /// </summary>
        public static T CreateObjectFromString<T>(string s, bool createNew) where T : class, new()
        {
            if (string.IsNullOrEmpty(s))
            {
                if (createNew)
                    return new T();
                else
                    return null;
            }
            else
            {
                var pstream = PersistStreamWorker.GetWorker<T>();
                T value;
                try
                {
                    value = (T)pstream.LoadFromPackedString(s);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(ex);
                    if (createNew)
                        value = new T();
                    else
                        return null;
                }
                return value;
            }
        }
        #endregion
        /// <summary>
        /// Устанавливает значение свойства типа класса. Для классов, отнаследованных от PersistStreamWorker.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="propID">Номер свойства.</param>
        /// <param name="obj">Объект.</param>
        public void SetObjectProperty(CatID catID, int propID, object obj)
        {
            // Writes the packed format read by GetObjectProperty and CreateObjectFromString, not
            // the XML of SetClassProperty.
            var pstream = PersistStreamWorker.GetWorkerForObject(obj);
            var str = pstream.SaveToPackedString();
            SetProperty(catID, propID, str);
        }

        public void GetInheritableObjectProperty<T>(CatID catID, int propID, Inheritable<T> value, bool createNew) where T : class, new()
        {
            // The own value is read with createNew false, so a missing or unreadable value gives
            // null and counts as inherited. createNew applies only to the parent value.
            var valueObj = GetObjectProperty<T>(catID, propID, false, false);

            object parentValueObj;
            _props.GetInheratedProperty((int)catID, propID, out parentValueObj, 1);

            value.Inherited = (valueObj == null);
            value.Value = valueObj;
            // The parent value is cast to string, so a non-string stored value throws
            // InvalidCastException.
            value.ParentValue = CreateObjectFromString<T>((string)parentValueObj, createNew);
        }

        public void SetInheritableObjectProperty<T>(CatID catID, int propID, Inheritable<T> value)
        {
            if (value.Inherited)
                _props.PutProperty((int)catID, propID, null);
            else
                SetObjectProperty(catID, propID, value.Value);
        }

        #region Работа со списком свойств


        /// <summary>
        /// Получает свойства.
        /// </summary>
        /// <param name="catID">Номер категории.</param>
        /// <param name="inherated">Получить унаследованный список свойств.</param>
        /// <returns>Свойства.</returns>
        public List<ListCatEntry> GetPropertyList(ListID catID, bool inherated)
        {
            int count;
            var list = new List<ListCatEntry>();
            var dataSize = Marshal.SizeOf(typeof(ListCatEntry));

            // This buffer is one pointer wide. The callee writes into it the address of its entry
            // array, which is read on the next line.
            IntPtr ptr = Marshal.AllocCoTaskMem(IntPtr.Size);
            _props.GetPropertyList((int)catID, (inherated ? 1 : 0), out count, ptr);
            IntPtr dataPtr = Marshal.ReadIntPtr(ptr);
            
            try
            {
                var dataType = typeof(ListCatEntry);

                for (int i = 0; i < count; i++)
                {
                    // The offset is computed in 64 bits so i * dataSize cannot overflow int. For
                    // example, a 24-byte entry at i = 3 is read at +72 bytes.
                    var current = new IntPtr(dataPtr.ToInt64() + (long)i * dataSize);
                    // Each entry is copied into a managed struct, so the list stays usable after
                    // the pointer slot is freed. A count of 0 gives an empty list.
                    var entry = (ListCatEntry)Marshal.PtrToStructure(current, typeof(ListCatEntry));
                   
                    list.Add(entry);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }

            return list;
        }

        /// <summary>
        /// Очищает список свойств.
        /// </summary>
        /// <param name="listID">Список.</param>
        public void ClearPropertyList(ListID listID)
        {
            _props.Clear((int)listID);
        }

        /// <summary>
        /// Добавляет свойство.
        /// </summary>
        /// <param name="listID">Список.</param>
        /// <param name="id">ID свойства.</param>
        /// <param name="name">Имя свойства.</param>
        /// <param name="top"><c>true</c> Верхние свойства дублируются. Снизу отображаются только свойства майства <c>false</c>.</param>
        /// <param name="value">Параметр.</param>
        public void AddListProperty(ListID listID, int id, string name, bool top, object value)
        {
            // COM takes the flag as int, so true becomes 1 and false becomes 0.
            _props.AddProperty((int)listID, id, name, (top ? 1 : 0), value);
        }

        /// <summary>
        /// Получает свойство.
        /// </summary>
        /// <param name="listID">Список.</param>
        /// <param name="id">ID свойства.</param>
        /// <param name="options">Опции.</param>
        /// <returns>Свойство.</returns>
        public ListCatEntry GetListProperty(ListID listID, int id, EGetPropertyOption options)
        {
            string name;
            object value;
            int isTop;
            // The options are passed as uint for the COM call. The returned entry carries the
            // requested id and does not read it back.
            _props.GetListProperty((int)listID, (uint)options, id, out name, out value, out isTop);

            return new ListCatEntry()
            {
                lPropID = id, 
                bstrName = name, 
                varValue = value,
                bTopProp = (sbyte)isTop
            };
        }
        #endregion
}
    #endregion
}
