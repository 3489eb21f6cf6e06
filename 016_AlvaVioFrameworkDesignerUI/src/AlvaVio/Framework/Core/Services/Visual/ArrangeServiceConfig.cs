using System.Windows;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Visual.MapVisualToContext.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Visual
{
	/// <summary>
	/// Конфигурация сервиса размещения элементов (ArrangeService)
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistArrangeServiceConfig))]
	public class ArrangeServiceConfig : ItemServiceConfig
	{
		/// <summary>
		/// Производить валидацию пересечения элементов
		/// </summary>
		public bool ValidateIntersection;
		/// <summary>
		/// Отображать позицию при перетаскивании
		/// </summary>
		public bool ShowPosition;
		/// <summary>
		/// Отображать размер при перетаскивании
		/// </summary>
		public bool ShowSize;
		/// <summary>
		/// Отображать угол при перетаскивании
		/// </summary>
		public bool ShowAngle;
		/// <summary>
		/// Правило поведения, если конечная позиция занята
		/// </summary>
		public PositionRule PositionRule;
		/// <summary>
		/// Коррекция при вставке
		/// </summary>
		public bool CorrectOnAdd;
		/// <summary>
		/// Отступ рамки перетаскивания (5px по умолчанию)
		/// </summary>
		public Thickness Margin = new Thickness(5);
		/// <summary>
		/// Запрет трансформации
		/// </summary>
		public bool Disable;
		/// <summary>
		/// Путь к элементу, дочерние элементы которого размещает сервис (null - сам элемент)
		/// </summary>
		public ItemXPath ElementsPath;
	}

	/// <summary>
	/// Конфигурация сервиса размещения элементов на канве (ArrangeCanvasService)
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistArrangeServiceConfig))]
	public class ArrangeCanvasServiceConfig : ArrangeServiceConfig
	{
	}
}
