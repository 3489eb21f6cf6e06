using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Связь параметра с другим параметром или переменной.
    /// </summary>
    public class Connection : BaseIDElement
    {
        /// <summary>
        /// Другой конец связи.
        /// </summary>
        public UID Target;

        /// <summary>
        /// "Forward" - значение передается к Target, "Backward" - от Target.
        /// </summary>
        [XmlAttribute]
        public string Direction;

        /// <summary>
        /// true - обновление по изменению.
        /// </summary>
        [XmlAttribute]
        public bool UpdateType;

        public ConvertationUsage[] Convertations;

        public Connection(UID parent)
            : base(parent)
        {
        }

        public Connection()
        {
        }

        public bool IsEqual(Connection other)
        {
            return other != null && Direction == other.Direction && UpdateType == other.UpdateType &&
                   (Target == null ? other.Target == null : Target.Equals(other.Target));
        }
    }
}
