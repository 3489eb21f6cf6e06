using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Конфигурация сервиса управления эффектами
	/// </summary>
	[SerializationType( SerializationType.Xml, typeof( PersistEffectManagerServiceConfig ) )]
	public class EffectManagerServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Признак применения эффекта
		/// </summary>
		public bool ApplyEffect;
	}
}
