/*
 * Empty serializable config subclass with XML root element SelbeLia.View.ViewService, inheriting
 * everything else.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;

using System.Xml.Serialization;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
    [XmlRoot("SelbeLia.View.ViewService")]
	public class PersistViewServiceConfig : PersistServiceBaseConfig { }
}
