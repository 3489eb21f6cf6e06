using System;
using System.Xml.Serialization;

namespace FB.Persist
{
    /// <summary>
    /// Конфигурация класса ФБ: карта пинов, карта переменных визуализации, события и права.
    /// Хранится в XML-файлах папки Config\DynamicFBConfig (см. FBsConfigCache).
    /// </summary>
    [Serializable]
    [XmlRoot("FB")]
    public class StaticFBConfigurator
    {
        /// <summary> CLSID класса ФБ </summary>
        [XmlAttribute]
        public Guid FBID;

        /// <summary> Карта пинов ФБ </summary>
        public PersistGroup Map;

        /// <summary> Карта переменных визуализации (для визуальных ФБ) </summary>
        public PersistGroup VisualMap;

        [XmlArray("Events")]
        [XmlArrayItem("Event")]
        public PersistEvent[] Events;

        [XmlArray("Rights")]
        [XmlArrayItem("Right")]
        public FBRightDefinition[] Rights;
    }
}
