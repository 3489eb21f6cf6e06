using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	/// <summary>Сконфигурированный сервис расчета по точкам интерполяции</summary>
	[XmlRoot("SelbeLia.View.InterpolationPointService")]
	public class PersistInterpolationPointServiceConfig : PersistServiceBaseConfig { }
}
