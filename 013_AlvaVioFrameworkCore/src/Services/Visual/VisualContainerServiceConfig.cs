/*
 * ServiceBaseConfig subclass with no members of its own; its attribute routes XML persistence
 * through PersistVisualContainerServiceConfig.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Library.Collections;
using AlvaVio.Framework.Core.Services.Visual.VisualCreator.Persistance;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Properties;

namespace AlvaVio.Framework.Core.Services.Visual
{
    [SerializationType(SerializationType.Xml, typeof(PersistVisualContainerServiceConfig))]
    public class VisualContainerServiceConfig : ServiceBaseConfig
    {
    }
}
