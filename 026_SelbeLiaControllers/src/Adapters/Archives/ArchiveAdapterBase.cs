/*
 * Holds the storage limits and connection settings shared by data and event archive adapters.
 * ArchivesSettings copies these properties into the configuration output, turning TimeSpan values
 * into numbers and the provider into its enum name.
 */
using SelbeLia.Controllers.Services.ConfigurationService;
using System;

namespace SelbeLia.Controllers.Adapters.Archives
{
	/// <summary>
	/// Any provider other than sqlite3 makes ArchiveBlockConfig.AddArchive switch on the
	/// controller's database feature.
	/// </summary>
	public enum ArchiveProviderType
	{
		sqlite3 = 0x00,
		postgresql = 0x01,
		mssql = 0x02,
	}
	public class ArchiveAdapterBase : SystemItemAdapterBase
	{
		public TimeSpan MaxTime { get; set; }
		public long MaxSize { get; set; }
		public int MaxDelValues { get; set; }
		public int WriteBufferSize { get; set; }
		public TimeSpan CleanupPeriod { get; set; }

		// Connection settings
		public string Location { get; set; }
		public TimeSpan WriteTaskPeriod { get; set; }
		public TimeSpan ReconnectTimeout { get; set; }
		public int ConnectionsCount { get; set; }
		public ArchiveProviderType ProviderType { get; set; }
		public string Host { get; set; }
		public string User{ get; set; }
		public string Pass{ get; set; }
		public string Parameters{ get; set; }
		public int Port{ get; set; }
	}
}
