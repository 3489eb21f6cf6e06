using AlvaVio.Library.Collections;
using SelbeLia.Controllers.RT.Services.ProjectManager;

namespace SelbeLia.Controllers.RT.UI.Common
{
	/// <summary>
	/// Команды, для панели кнопок узла.
	/// </summary>
	public class ControllerUICommands
	{
		/// <summary>
		/// Загрузить конфигурацию в контроллер.
		/// </summary>
		public const string SetupConfigCommmand = "SetupConfig";
	}
}
