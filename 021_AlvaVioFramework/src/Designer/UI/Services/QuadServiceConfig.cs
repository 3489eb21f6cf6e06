using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса, создающего Quad - окно для прорисовки квадрата поиска объекта на миникарте
	/// </summary>
	[SerializationType( SerializationType.Xml, typeof( PersistNavigateServiceConfig ) )]
	public class QuadServiceConfig : ItemServiceConfig
	{
	}
}
