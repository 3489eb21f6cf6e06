/*
 * Passes every command and its parameter unchanged to VisualService and returns whatever the base
 * implementation returns.
 */
using AlvaVio.Framework.Core.Services.Visual;
using SelbeLia.Controllers.RT.Services.ProjectManager;

namespace SelbeLia.Controllers.RT.UI.Services
{
	public class ControllerConfigUIService : VisualService
	{
        public override object ExecuteCommand(string command, object commandParameter)
        {
            return base.ExecuteCommand(command, commandParameter);
        }
	}
}
