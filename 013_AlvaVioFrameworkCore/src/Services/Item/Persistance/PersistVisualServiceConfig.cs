using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Library.Persistence;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Item.Persistance
{
	/// <summary>
	/// Класс для загрузки/выгрузки конфигурации VisualService
	/// </summary>
	public class PersistVisualServiceConfig : PersistServiceBaseConfig
	{
	}
}
