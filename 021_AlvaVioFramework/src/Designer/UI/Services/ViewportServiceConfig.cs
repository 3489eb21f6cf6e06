using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса, создающего в Canvase зону видимости Viewport
	/// </summary>
	[SerializationType( SerializationType.Xml, typeof( PersistViewportServiceConfig ) )]
	public class ViewportServiceConfig : ItemServiceConfig
	{
	}
}
