/*
 * Base adapter whose virtual members do nothing by default: no configuration output, no project
 * update, an empty action list and a null action result.
 */
using SelbeLia.Controllers.Services.ConfigurationService;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Controllers.Adapters
{
    public class SystemItemAdapterBase: IInstanceAdapter
    {
        public ItemInstance HostItem { get; set; }

        public virtual void CreateConfig(ControllerConfiguration config)
        {
        }

        public virtual void UpdateItemInProject()
        {
        }

		public virtual string[] GetCustomActionsList()
		{
			return new string[0];
		}

		public virtual object DoCustomAction(string action)
		{
			return null;
		}
    }
}
