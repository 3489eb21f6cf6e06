using Controllers.RT.Commands;
using AlvaVio.Library;

namespace SelbeLia.Controllers.RT.Common
{
	///<summary>
	///<para>Класс описывает команды, используемые в конфигурации</para>
	///</summary>
	public class ControllerCommands
	{
		///<summary>
		///Проверить конфигурацию контроллера
		///</summary>
		public const string CheckControllerConfigCommmand = "CheckControllerConfig";

		///<summary>
		///Рестарт контроллера с загрузкой
		///</summary>
		public const string StartControllerWithLoadCommmand = "StartControllerWithLoad";

		///<summary>
		///Рестарт контроллера без загрузки
		///</summary>
		public const string StartControllerWithoutLoadCommmand = "StartControllerWithoutLoad";

		///<summary>
		///Перевести контроллер в режим эмулятора
		///</summary>
		public const string StartControllerEmulateCommmand = "StartControllerEmulate";

		///<summary>
		///Остановить контроллер
		///</summary>
		public const string StopControllerCommmand = "StopController";

		///<summary>
		///Выгрузить ПЛК-проект
		///</summary>
		public const string UploadControllerCommmand = "UploadControllerConfig";

		///<summary>
		///Загрузить ПЛК-проект
		///</summary>
		public const string DownloadControllerCommmand = "DownloadControllerConfig";

		/// <summary>
		/// Открыть окно Клиента
		/// </summary>
		public const string OpenClientWindowCommmand = "OpenClientWindow";

		/// <summary>
		/// Загрузить ПЛК-проект
		/// </summary>
		public const string DownloadPLCControllerCommmand = "DownloadPLCController";

		/// <summary>
		/// Рестарт контроллера с ПЛК-проектом
		/// </summary>
		public const string WarmRebootControllerCommmand = "WarmRebootController";

		/// <summary>
		/// Рестарт контроллера без ПЛК-проекта 
		/// </summary>
		public const string ColdRebootControllerCommmand = "ColdRebootController";
	}
}
