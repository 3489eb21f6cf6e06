/*
 * Stores one Disabled flag as an attribute of the TransformService XML root and copies it onto a
 * TransformServiceConfig after the base restore.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using SelbeLia.Scheme.Services;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
	/// <summary />
	[XmlRoot("TransformService")]
	public class PersistTransformServiceConfig : PersistServiceBaseConfig
	{
		/// <summary />
		[XmlAttribute]
		public bool Disabled { get; set; }

		/// <summary />
		public override void RestoreObject(object obj, object context)
		{
			base.RestoreObject(obj, context);
			// Throws InvalidCastException if obj is not a TransformServiceConfig.
			var cfg = (TransformServiceConfig)obj;
			cfg.Disabled = Disabled;	
		}
	}
}
