/*
 * Holds the trace-route service settings in XML form and copies them onto a live
 * TraceRouteServiceConfig. The constructor sets the same defaults as that class's field
 * initializers, so a file missing an attribute restores the runtime default; DisperceDelta and
 * BorderMargin default to 0 in both. RestoreObject runs the base restore first. Restore then
 * copies every scalar setting and rebuilds the rule array from the persisted rule entries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
	[XmlRoot("TraceRouteService")]
	public class PersistConnectionServiceConfig : PersistServiceBaseConfig
	{
		public PersistConnectionServiceConfig()
		{
			MaxPath = 10;
			IsIntersectElementsEnabled = false;
			IsDisperseElementsEnabled = true;
			IsReturnEnabled = false;
			SearchType = SearchType.Width;
			IsBoundsControlEnabled = true;
			IsCreateStartStopStepEnabled = true;
		}

		/// <summary>
		/// Максимальное кол-во отрезков скачка
		/// </summary>
		[XmlAttribute]
		[DisplayName("Глубина поиска")]
		[Description("Максимальная глубина поиска. Определяет максимальное количество отрезков в пути. При превышении - путь считается невалидным")]
		public int MaxPath { get; set; }
		/// <summary>
		/// Расстояние огибания
		/// </summary>
		[XmlAttribute]
		[DisplayName("Поле огибания")]
		[Description("Поле огибания препятствий. Расстояние от линии до огибаемого элемента")]
		public int DisperceDelta { get; set; }
		/// <summary>
		/// отступ по границе
		/// </summary>
		[XmlAttribute]
		[DisplayName("Поле границы")]
		[Description("Поле от коннектора до границы элемента")]
		public int BorderMargin { get; set; }
		/// <summary>
		/// Контролль пересечения с элементами
		/// </summary>
		[XmlAttribute]
		[DisplayName("Контроль пересечения")]
		[Description("Контроль пересечения пути с элементами. True - контроль включен, при пересечении путь не считается валидным, иначе нет")]
		public bool IsIntersectElementsEnabled { get; set; }

		/// <summary>
		/// Разрешение огибания препятствий
		/// </summary>
		[XmlAttribute]
		[DisplayName("Огибание элементов")]
		[Description("Разрешение на огибание элементов. True - при пересечении пути с элементом его надо обогнуть, иначе нет")]
		public bool IsDisperseElementsEnabled { get; set; }
		[XmlAttribute]
		[DisplayName("Возврат по следам")]
		[Description("Разрешение возврата линии по следам. True - линия может возвращаться по своим следам обратно, иначе нет")]
		public bool IsReturnEnabled { get; set; }

		[XmlAttribute]
		[DisplayName("Тип поиска")]
		[Description("Поиск в ширину или в глубину")]
		public SearchType SearchType { get; set; }

		[XmlAttribute]
		[DisplayName("Контроль границ")]
		[Description("Контроль границ. True - линия может выходить за пределы редактора, иначе нет")]
		public bool IsBoundsControlEnabled { get; set; }

		[XmlAttribute]
		[DisplayName("Создавать ступеньки")]
		[Description("True - Создавать ступеньки в начале и конце пути, иначе нет")]
		public bool IsCreateStartStopStepEnabled { get; set; }

		/// <summary>
		/// Not initialized by the constructor, so it can be null; Restore allows for that.
		/// </summary>
		[XmlArray]
		[XmlArrayItem("Rule")]
		[DisplayName("Правила поиска пути")]
		[Description("Список правил, по которым определяются возможные пути")]
		public List<PersistConnectionRule> Rules { get; set; }

		/// <summary>
		/// obj must be a TraceRouteServiceConfig; any other type makes the cast throw after the
		/// base restore has already run.
		/// </summary>
		public override void RestoreObject(object obj, object context)
		{
			base.RestoreObject(obj, context);
			Restore((TraceRouteServiceConfig)obj);
		}

		private void Restore(TraceRouteServiceConfig obj)
		{
			var config = obj;
			config.MaxPath = MaxPath;
			config.DisperceDelta = DisperceDelta;
			config.BorderMargin = BorderMargin;
			config.IsIntersectElementsEnabled = IsIntersectElementsEnabled;
			config.IsDisperseElementsEnabled = IsDisperseElementsEnabled;
			config.IsReturnEnabled = IsReturnEnabled;
			config.SearchType = SearchType;
			config.IsBoundsControlEnabled = IsBoundsControlEnabled;
			config.IsCreateStartStopStepEnabled = IsCreateStartStopStepEnabled;

			// A fresh list means config.Rules is replaced, never merged with rules already on the
			// target. With no Rules element the target gets an empty array rather than null.
			List<TraceRule> rules = new List<TraceRule>();
			if (Rules != null)
			{
				// Entries whose Load returns null are dropped, either because TypeName is empty or
				// because the type is not a TraceRule. Example: three entries, one with an empty
				// TypeName, yield a two-element array with their order kept.
				rules.AddRange(Rules.Select(v => v.Load()).Where(rule => rule != null));
			}
			config.Rules = rules.ToArray();
		}
	}
}
