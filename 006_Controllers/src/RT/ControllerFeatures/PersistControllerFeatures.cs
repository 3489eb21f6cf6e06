/*
 * XML shape of the embedded feature description: each Feature element becomes a Features entry and
 * each FeatureParameter element a Parameters entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Controllers.RT.ControllerFeatures
{
    [XmlRoot("ControllerFeatures")]
    public class PersistControllerFeatures
    {
        [XmlElement("Feature")]
        public List<FeatureOption> Features;
        [XmlElement("FeatureParameter")]
        public List<FeatureParameter> Parameters;
    }

}
