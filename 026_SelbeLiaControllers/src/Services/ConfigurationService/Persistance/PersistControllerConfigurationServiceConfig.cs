/*
 * XML persistence form of the controller configuration service settings, holding each task
 * definition as a RootPath and TaskPath string pair. RestoreObject lets the base restore its part
 * first, then parses both strings with ItemXPath.Parse into the live config's TaskDefs.
 */
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Controllers.Services.ConfigurationService.Persistance
{
    [XmlRoot("ControllerConfigurationService")]
    public class PersistControllerConfigurationServiceConfig : PersistServiceBaseConfig
    {
        [XmlElement("TaskDef")]
        public PersistTaskDef[] TaskDefs;

        public override void RestoreObject(object obj,
            object context)
        {
            base.RestoreObject(obj,
                context);

            // obj must be a ControllerConfigurationServiceConfig; any other type makes this cast
            // throw InvalidCastException.
            var srv = (ControllerConfigurationServiceConfig) obj;

            // With no TaskDef elements, the target's TaskDefs is left as it was.
            if (TaskDefs != null)
            {
                srv.TaskDefs = TaskDefs.Select(def => new ControllerConfigurationServiceConfig.TaskDef
                {
                    RootPath = ItemXPath.Parse(def.RootPath, null),
                    TaskPath = ItemXPath.Parse(def.TaskPath, null)
                })
                    .ToArray();
            }
        }

        public class PersistTaskDef
        {
            [XmlAttribute]
            public string RootPath;

            [XmlAttribute]
            public string TaskPath;
        }
    }
}
