using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Designer.UI.Services.Persistance;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Saved and loaded through PersistConnectionServiceConfig, which copies every field below back
	/// in RestoreObject.
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistConnectionServiceConfig))]
	public class TraceRouteServiceConfig : ItemServiceConfig
	{
		public TraceRouteServiceConfig()
		{
		}

		/// <summary>
		/// Максимальное кол-во отрезков скачка
		/// </summary>
		public int MaxPath = 10;
		/// <summary>
		/// Расстояние огибания
		/// </summary>
		public int DisperceDelta;

		/// <summary>
		/// Контролль пересечения с элементами
		/// </summary>
		public bool IsIntersectElementsEnabled;

		/// <summary>
		/// Разрешение огибания препятствий
		/// </summary>
		public bool IsDisperseElementsEnabled = true;
		/// <summary>
		/// правила
		/// </summary>
		public TraceRule[] Rules;

		/// <summary>
		/// отступ по границе
		/// </summary>
		public int BorderMargin;
		/// <summary>
		/// These defaults match the ones set in the PersistConnectionServiceConfig constructor, so
		/// change both together.
		/// </summary>
		public bool IsReturnEnabled = false;
		public SearchType SearchType = SearchType.Width;
		public bool IsBoundsControlEnabled = true;
		public bool IsCreateStartStopStepEnabled = true;
	}
}
