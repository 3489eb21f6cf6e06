/*
 * Round-trips FieldValueServiceConfig through XML, keeping ShowStandartTypes as a string attribute
 * and parsing it back after base restoration.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library;
using System;
using System.Xml.Serialization;

namespace SelbeLia.Scheme.Services.ValueType.Persistance
{
	[XmlRoot("FieldValueService")]
	public class PersistFieldValueServiceConfig : PersistServiceBaseConfig
	{
		[XmlAttribute]
		public string ShowStandartTypes { get; set; }

		public override void RestoreObject(object obj, object context)
		{
			base.RestoreObject(obj, context);

			var c = (FieldValueServiceConfig)obj;
			// A missing or empty attribute leaves the flag unchanged; text other than true/false
			// makes Boolean.Parse throw.
			if (!string.IsNullOrEmpty(ShowStandartTypes))
			{
				c.ShowStandartTypes = Boolean.Parse(ShowStandartTypes);
			}
		}
	}
}
