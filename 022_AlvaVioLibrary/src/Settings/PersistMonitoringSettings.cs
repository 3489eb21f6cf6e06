/*
 * Holds the settings for watching a SCADA process and saving its dumps, screenshots, reports and
 * log, stored as XML attributes as the SerializationType marker asks. Each field is public so
 * XmlSerializer can read and write it, and UdpTimeout is the one member worked out from another.
 */
using System;
using System.Xml.Serialization;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Library.Settings
{
	/// <summary>
	/// Settings for a dump saver.
	/// </summary>
	[SerializationType(SerializationType.Xml)]
	public class PersistMonitoringSettings
	{
		/// <summary>
		/// Russian language flag.
		/// </summary>
		[XmlAttribute]
		public bool IsRussianLanguage;
		/// <summary>
		/// Demo version flag.
		/// </summary>
		[XmlAttribute]
		public bool IsDemoVersion;
		[XmlAttribute]
		public string LogFileName;
		[XmlAttribute]
		public string DumpsFolder;
		[XmlAttribute]
		public string ReportsFolder;
		[XmlAttribute]
		public int ScadaProcessId;
		[XmlAttribute]
		public string ScadaFileName;
		[XmlAttribute]
		public string ScadaProjectsFolder;
		[XmlAttribute]
		public string ScadaProjectName;
		[XmlAttribute]
		public string ScadaComputer;
		[XmlAttribute]
		public string ScadaUserName;
		[XmlAttribute]
		public string ScadaUserPassword;
		[XmlAttribute]
		public int UdpPort;
		[XmlAttribute]
		public string UdpTimeoutStr;
		/// <summary>
		/// It is parsed again on each read, so a new UdpTimeoutStr takes effect at once. Being
		/// get-only, XmlSerializer does not write it, and only the string is persisted.
		/// </summary>
		public TimeSpan UdpTimeout => TimeHlp.TryParseTimeSpanDefault(UdpTimeoutStr);
		[XmlAttribute]
		public int UdpAttemptsCount;
		[XmlAttribute]
		public bool CanAppManage;
		[XmlAttribute]
		public int AllowedMemoryUsage;
		[XmlAttribute]
		public bool NeedScreenshot;
		[XmlAttribute]
		public bool NeedFullDump;
		[XmlAttribute]
		public int DumpsCount;
	}
}
