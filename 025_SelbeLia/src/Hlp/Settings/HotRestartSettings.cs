/*
 * Keeps the hot restart flags of a tree object as one entry per HotRestartElement kind, and moves
 * them to and from the object's properties. The constructor fills the array and GetSetting looks
 * entries up. Load, Save and Clear read, write and reset the HotRestartSettings property, and the
 * Inherated pair does the same through an Inheritable wrapper.
 */
using System;
using AlvaVio.Library;
using SelbeLia.Common;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Inheritable;

namespace SelbeLia.Hlp.Settings
{
    [SerializationType(SerializationType.Xml)]
    public class HotRestartSettings
    {
        public HotRestartElementSettings[] ElementsSettings;

        public HotRestartElementSettings GetSetting(HotRestartElement element)
        {
            if (element == HotRestartElement.Undefined) //стоит по умолчанию у всех, когда хотрестарт отключен
                return HotRestartElementSettings.DefaultSettings;
            // Array.Find returns the first entry of that kind, or null when the array has none.
            return Array.Find(ElementsSettings, e=>e.Element == element);
        }

        public HotRestartSettings()
        {
            var values = Enum.GetValues(typeof (HotRestartElement));
            // The array holds one fewer item than the enum because Undefined gets no entry. An
            // enum of eight values yields seven entries, filled in declaration order.
            ElementsSettings = new HotRestartElementSettings[values.Length-1];
            int i = 0;
            foreach (var val in values)
            {
                var v = (HotRestartElement) val;
                if (v == HotRestartElement.Undefined)
                    continue;
                ElementsSettings[i++] = new HotRestartElementSettings(v);
            }
            
        }

        public static HotRestartSettings Load(ITreeObjectHlp item)
        {
            var hotRestart = item.Properties.GetObjectProperty<HotRestartSettings>(CatID.Objects, (int)PropID.Objects.HotRestartSettings, true, true);
            return hotRestart;
        }

        public void Save(ITreeObjectHlp item)
        {
			item.Properties.SetObjectProperty(CatID.Objects, (int)PropID.Objects.HotRestartSettings, this);
        }

        public void Clear(ITreeObjectHlp item)
        {
            item.Properties.SetProperty(CatID.Objects, (int)PropID.Objects.HotRestartSettings, null);
        }

        public static void LoadInherated(ITreeObjectHlp item, Inheritable<HotRestartSettings> settings)
        {
            // Fills the given wrapper in place rather than returning a new object.
            item.Properties.GetInheritableObjectProperty(CatID.Objects, (int)PropID.Objects.HotRestartSettings, settings, true);
        }

        public static void SaveInherated(ITreeObjectHlp item, Inheritable<HotRestartSettings> settings)
        {
            item.Properties.SetInheritableObjectProperty(CatID.Objects, (int)PropID.Objects.HotRestartSettings, settings);

        }



    }
}
