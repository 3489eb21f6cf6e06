/*
 * Stores a timestamp as an XML attribute string; Timestamp converts it to and from DateTime with
 * the invariant culture, so the text is read the same way in any locale.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	[XmlRoot("VersionInfo")]
	public class PersistVersionInfo
	{
		[XmlIgnore]
		public DateTime Timestamp
		{
			get
			{
				return DateTime.Parse(XmlTimestamp, CultureInfo.InvariantCulture);
			}
			set
			{
				XmlTimestamp = value
					.ToString(CultureInfo.InvariantCulture);
			}
		}

		[XmlAttribute( "Timestamp" )]
		public string XmlTimestamp;
	}
}
