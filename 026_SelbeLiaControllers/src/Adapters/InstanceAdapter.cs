/*
 * Declares the adapter contract over a project item: HostItem holds the item and CreateConfig
 * writes it into a controller configuration. A separate interface reports internal historizing.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.Adapters
{
    public interface IInstanceAdapter
    {
		ItemInstance HostItem { get; set; }
		void CreateConfig(ControllerConfiguration config);
		void UpdateItemInProject();
    }

	public interface IHistorizingControlInstanceAdapter
	{
		bool IsInternalHistorizing(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance item);
	}
}
