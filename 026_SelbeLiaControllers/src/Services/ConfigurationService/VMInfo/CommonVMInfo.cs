/*
 * Base for VM info contributors, keeping the controller item given to the constructor for the
 * subclasses' AddVMInfo implementations.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Controllers.Services.ConfigurationService.VMInfo
{
    public abstract class CommonVMInfo : IVMInfo
    {
        protected ItemInstance _controller;

        public abstract void AddVMInfo(VMInformation vmInfo);

        public CommonVMInfo(ItemInstance controller)
        {
            _controller = controller;
        }
    }
}
