/*
 * Reads a settings object from a class property of a tree item and writes it back to the same
 * slot. Load stores the item, category and property ids on the object, and Save uses them, so Save
 * works only on objects returned by Load. SettingsExBase takes the ids from a SettingsIdAttribute
 * on the type instead.
 */
using System;
using AlvaVio.Library;
using AlvaVio.Library.Inheritable;
using SelbeLia.Common;

namespace SelbeLia.Hlp.Settings
{
    public class SettingsIdAttribute : Attribute
    {
        public CatID CatId { get; set; }
        public int PropId { get; set; }

        public SettingsIdAttribute(CatID catId, int propId)
        {
            CatId = catId;
            PropId = propId;
        }
    }
	public abstract class SettingsExBase<T>: SettingsBase where T:SettingsBase, new()
    {
        public static T Load(ITreeItemHlp item)
        {
            SettingsIdAttribute id;
            // A type without SettingsIdAttribute throws ArgumentNullException here instead of
            // loading.
            if ((id = Attribute.GetCustomAttribute(typeof(T), typeof(SettingsIdAttribute)) as SettingsIdAttribute) == null)
                throw new ArgumentNullException(typeof(T).ToString(), "settingsID == null");
            return (T) Load(item, new T(), id.CatId, id.PropId);
        }


    }

    public abstract class SettingsBase
    {
        protected ITreeObjectHlp _item;
        protected CatID _catID;
        protected int _propID;


        public static object Load(ITreeItemHlp item, SettingsBase defaultValue, CatID catID, int propID)
        {
            // When the property holds nothing, the default instance passed in is used and bound in
            // its place.
            var settings = ((SettingsBase)item.Properties.GetClassProperty(catID, propID, defaultValue.GetType()) ?? defaultValue);
            settings._item = item;
            settings._catID = catID;
            settings._propID = propID;
            return settings;
        }

        public void Save(bool applayChange, string message)
        {
            _item.Properties.SetClassProperty(_catID, _propID, this);
            if (applayChange)
                _item.ApplyChange(message);
        }

        public virtual void Save()
        {
            // Writes the property without applying the change.
            Save(false, string.Empty);
        }
    }
}
