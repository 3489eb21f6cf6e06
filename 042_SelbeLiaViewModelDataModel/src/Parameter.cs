using System.Linq;
using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Параметр элемента: роль, значение и связи.
    /// </summary>
    [XmlInclude(typeof(RowParameter))]
    public class Parameter : BaseIDElement
    {
        [XmlAttribute]
        public string Role;

        [XmlAttribute]
        public string Value;

        public Connection[] Connections;

        public Parameter[] ChildValues;

        /// <summary>
        /// true, если у параметра есть связи
        /// </summary>
        [XmlAttribute]
        public bool IsDynamized;

        [XmlAttribute]
        public bool ContiniuosUpdate;

        public Parameter(UID parent)
            : base(parent)
        {
        }

        public Parameter()
        {
        }

        /// <summary>
        /// Параметры окна, которые копируются на обертку окна.
        /// </summary>
        public static bool IsWindowParameter(string role)
        {
            return role == "Width" || role == "Height" || role == "XType" || role == "YType" ||
                   role == "WidthType" || role == "HeightType" || role == "ProportionType";
        }

        public bool IsEqual(Parameter other)
        {
            if (other == null || Role != other.Role || Value != other.Value)
                return false;
            if ((ChildValues?.Length ?? 0) != (other.ChildValues?.Length ?? 0))
                return false;
            for (int i = 0; i < (ChildValues?.Length ?? 0); i++)
            {
                if (!ChildValues[i].IsEqual(other.ChildValues[i]))
                    return false;
            }
            return true;
        }

        public Parameter Clone()
        {
            var cloned = (Parameter)MemberwiseClone();
            cloned.ID = ID?.Clone();
            cloned.ChildValues = ChildValues?.Select(c => c.Clone()).ToArray();
            return cloned;
        }
    }

    /// <summary>
    /// Параметр строки журнала: поле источника и его преобразования.
    /// </summary>
    public class RowParameter : Parameter
    {
        [XmlAttribute]
        public string Field;

        /// <summary>
        /// Тип ST поля события.
        /// </summary>
        [XmlAttribute]
        public string FieldType;

        public ConvertationUsage[] Convertations;

        public RowParameter(UID parent)
            : base(parent)
        {
        }

        public RowParameter()
        {
        }
    }
}
