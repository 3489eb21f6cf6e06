/*
 * Common base for item-service persistence configurations, adding nothing to
 * PersistServiceBaseConfig.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Item.Persistance
{
	public class PersistItemServiceConfig : PersistServiceBaseConfig
	{
	}
}
