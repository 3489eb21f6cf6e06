using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Library.Persistence;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Item.Persistance
{
	/// <summary>
	/// Класс для загрузки/выгрузки модели правил для встроенной команды
	/// </summary>
	public class PersistMergedCommand
	{
		/// <summary>
		/// Сохраняет путь к узлу, к которому относится встроенная команда
		/// </summary>
		[XmlAttribute]
		[DisplayName("Путь к узлу, который требуется встроить")]
		public string Path { get; set; }

		/// <summary>
		/// Сохраняет имя встраиваемой команды
		/// </summary>
		[XmlAttribute]
		[DisplayName("Имя команды для встраивания")]
		public string CommandName { get; set; }

		/// <summary>
		/// Сохраняет переопределенное имя встраиваемой команды
		/// </summary>
		[XmlAttribute]
		[DisplayName("Переопределенное имя команды")]
		public string NewCommandName { get; set; }

		/// <summary>
		/// Сохраняемый дополнительный параметр для встраиваемой команды
		/// </summary>
		[XmlAttribute]
		[DisplayName("Дополнительный параметр для встраиваемой команды")]
		public string MergedParameter { get; set; }

		/// <summary>
		/// Загружает объект встроенной команды
		/// </summary>
		/// <returns>Встроенная команда</returns>
		public MergedCommand Load()
		{
			// NewCommandName falls back to CommandName, so a command without an override keeps its
			// own name. PathString keeps the raw text next to the parsed Path, which is parsed
			// with no context type.
			var res = new MergedCommand
			{
				Path = ItemXPath.Parse(Path, null),
				PathString = Path,
				CommandName = CommandName,
				NewCommandName = NewCommandName ?? CommandName,
				MergedParameter = MergedParameter
			};
			return res;
		}
	}
}
