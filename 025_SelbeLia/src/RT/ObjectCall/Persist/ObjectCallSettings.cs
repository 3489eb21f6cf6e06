using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using SelbeLia.Common;
using SelbeLia.Hlp;

namespace SelbeLia.RT.ObjectCall.Persist
{
    /// <summary>
    /// Settings of a callable object (an object whose states are called in turn): kept as a class
    /// property (General, 41) of the item; an item without them is not callable.
    /// </summary>
    [SerializationType(SerializationType.Xml)]
    public class ObjectCallSettings
    {
        public const int PropertyID = 41;

        [XmlAttribute]
        public bool IsActive;

        /// <summary>
        /// The item's settings, of the type stored there; null when it has none.
        /// </summary>
        public static ObjectCallSettings Load(ITreeItemHlp item)
        {
            return (ObjectCallSettings)item.Properties.GetClassProperty(CatID.General, PropertyID, typeof(ObjectCallSettings));
        }

        /// <summary>
        /// The settings of the item or of the nearest parent that has them.
        /// </summary>
        public static ObjectCallSettings FindCallableObject(ITreeItemHlp item)
        {
            for (var current = item; current != null; current = current.Parent)
            {
                var settings = Load(current);
                if (settings != null)
                    return settings;
            }
            return null;
        }

        public void Save(ITreeItemHlp item)
        {
            item.Properties.SetClassProperty(CatID.General, PropertyID, this);
        }
    }
}
