/*
 * Restores the controller manager service configuration from XML, adding the Platforms array to
 * what the base class restores.
 */
using System.Linq;
using System.Xml.Serialization;

namespace SelbeLia.Controllers.RT.Services.ControllerManager.Persistance
{
    [XmlRoot("ControllerManagerService")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnassignedField.Global")]
    public class PersistControllerManagerServiceConfig : AlvaVio.Framework.Core.Services.Base.Persistance.PersistServiceBaseConfig
    {
        [XmlArray("Platforms")]
        [XmlArrayItem("Platform")]
        public PlatformDef[] Platforms;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = ((ControllerManagerServiceConfig)obj);
            // A missing Platforms element leaves the existing dictionary as it is; otherwise the
            // dictionary is replaced by one keyed by Id, and duplicate Ids make ToDictionary
            // throw.
            if (Platforms != null)
                config.Platforms = Platforms.ToDictionary(def => def.Id);
        }
    }
}
