using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Base.Persistance
{
	/// <summary>
	/// Базовый класс хранения конфигурации сервиса в XML типов. Прочитанный объект переносит
	/// настройки в конфигурацию сервиса методом RestoreObject.
	/// </summary>
	public class PersistServiceBaseConfig
	{
		/// <summary>
		/// Дополнительные команды сервиса
		/// </summary>
		[XmlElement("Command")]
		public List<PersistCommand> Commands;

		/// <summary>
		/// Перенос настроек в конфигурацию сервиса
		/// </summary>
		/// <param name="obj">конфигурация сервиса (ServiceBaseConfig)</param>
		/// <param name="context">контекст чтения (описание типа, PersistTypeBase)</param>
		public virtual void RestoreObject(object obj, object context)
		{
			var config = (ServiceBaseConfig)obj;
			if (Commands != null)
				config.Commands = Commands.Select(command => command.CreateObject()).ToList();
		}
	}
}
