/*
 * Loads and saves a settings object of type T as an object property of a tree item. The property
 * sits in the CatID.Objects category under the int key that PropertyAttribute gives for T's type,
 * so each settings type has one slot per item. The inheritable variant also reads the same slot
 * from the item's parent into _parentSettings, one level up only.
 */
using AlvaVio.Library.Types;
using SelbeLia.Common;
using SelbeLia.Hlp;

namespace SelbeLia.Config
{
    /// <summary>
    /// Базовый класс для реализации настроек объекта.
    /// </summary>
    public class ItemSettingsBase<T>
        where T : class, new()
    {
        #region Static methods
        /// <summary>
        /// Reads T from the item's slot without throwing when it is missing; unlike
        /// FromItemIfExists, addIfDoesntExist is left at its default.
        /// </summary>
        public static T FromItem(ITreeObjectHlp item)
        {
            T s = item.Properties.GetObjectProperty<T>(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), throwIfDoesntExist: false);
            return s;
        }

        public static T FromItemIfExists(ITreeObjectHlp item)
        {
            T s = item.Properties.GetObjectProperty<T>(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), throwIfDoesntExist: false, addIfDoesntExist: false);
            return s;
        }

        #endregion
        #region Instance methods
        public void SaveToItem(ITreeObjectHlp item)
        {
            // Stores this object under the same key that FromItem reads.
            item.Properties.SetObjectProperty(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), this);
        }
        #endregion
    }

    /// <summary>
    /// Базовый класс для реализации настроек объекта с поддержкой наследования.
    /// </summary>
    public class ItemInheritableSettingsBase<T>
        where T : ItemInheritableSettingsBase<T>, new()
    {
        #region Static methods
        public static T FromItem(ITreeObjectHlp item)
        {
            T s = item.Properties.GetObjectProperty<T>(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), throwIfDoesntExist: false);
            if (item.Parent != null)
            {
                // The parent lookup passes throwIfDoesntExist: true, unlike the item's own lookup;
                // the parent object it returns gets no _parentSettings of its own here.
                s._parentSettings = item.Parent.Properties.GetObjectProperty<T>(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), throwIfDoesntExist: true, addIfDoesntExist: false);
            }
            return s;
        }

        public static T FromItemIfExists(ITreeObjectHlp item)
        {
            T s = item.Properties.GetObjectProperty<T>(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), throwIfDoesntExist: false, addIfDoesntExist: false);
            // When the item has no settings of this type (null), the parent is not read and null
            // is returned.
            if (s != null && item.Parent != null)
            {
                s._parentSettings = item.Parent.Properties.GetObjectProperty<T>(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), throwIfDoesntExist: true, addIfDoesntExist: false);
            }
            return s;
        }
        #endregion

        #region Instance Methods
        public void SaveToItem(ITreeObjectHlp item)
        {
            item.Properties.SetObjectProperty(CatID.Objects, PropertyAttribute.GetValueByValueType<int>(typeof(T)), this);
        }

        protected T _parentSettings;
        #endregion
    }
}
