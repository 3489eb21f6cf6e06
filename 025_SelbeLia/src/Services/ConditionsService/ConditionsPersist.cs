/*
 * Acts as the <Conditions> XML root, with the array written as repeated <Condition> child elements
 * and no wrapper element.
 */
using System.Xml.Serialization;

namespace SelbeLia.Services.ConditionsService
{
    [XmlRoot("Conditions")]
    public class ConditionsPersist
    {
        private Condition[] _conditions;

        [XmlElement("Condition")]
        public Condition[] Conditions
        {
            get { return _conditions; }
            set { _conditions = value; }
        }
    }
}
