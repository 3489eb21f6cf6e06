/*
 * Flattens archive adapter properties into plain settings objects. ArchivesSettings copies the
 * name, limits and connection data from any ArchiveAdapterBase, and DataArchivesSettings adds the
 * value filter and the HDA flag used by data archives. TimeSpan values pass through
 * ConfigConverters.ToNumber, so the output holds numbers rather than TimeSpans.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using TranslatorST.Var;
using TranslatorST.Variables;
using SelbeLia.Scheme.Helper;
using SelbeLia.Controllers.Services.ConfigurationService;
using Controllers.Configuration;

namespace SelbeLia.Controllers.Adapters.Archives
{
	public class ArchiveConnectionSettings
	{
		public string providerType;
		public string location;
		public string host;
		public string user;
		public string pass;
		public string parameters;
		public int port;
		public long reconnectTimeout;
		public int connectionsCount;
	}
	public class ArchiveLimitsSettings
	{
		public long maxTime;
		public long maxSize;
		public int maxDelValues;
		public long cleanupPeriod;
		public long writePeriod;
		public int writeBufferSize;
	}
	public class ArchivesSettings
	{
		public string name;
		public ArchiveConnectionSettings connection = new ArchiveConnectionSettings();
		public ArchiveLimitsSettings limits = new ArchiveLimitsSettings();

		public ArchivesSettings(ArchiveAdapterBase adapter)
		{
			// The archive is named by the host item's RefName, so HostItem must be set before this
			// constructor runs.
			name = adapter.HostItem.RefName;
			limits.maxTime = ConfigConverters.ToNumber(adapter.MaxTime);
			limits.maxSize = adapter.MaxSize;
			limits.maxDelValues = adapter.MaxDelValues;
			limits.writeBufferSize = adapter.WriteBufferSize;
			limits.cleanupPeriod = ConfigConverters.ToNumber(adapter.CleanupPeriod);
			limits.maxTime = ConfigConverters.ToNumber(adapter.MaxTime);
			// writePeriod comes from WriteTaskPeriod, not from the filter's MinWritePeriod or
			// MaxWritePeriod.
			limits.writePeriod = ConfigConverters.ToNumber(adapter.WriteTaskPeriod);
			// ToString gives the member name, so ProviderType.mssql is written as "mssql".
			connection.providerType = adapter.ProviderType.ToString();
			connection.location = adapter.Location;
			connection.host = adapter.Host;
			connection.user = adapter.User;
			connection.pass = adapter.Pass;
			connection.parameters = adapter.Parameters;
			connection.port = adapter.Port;
			connection.reconnectTimeout = ConfigConverters.ToNumber(adapter.ReconnectTimeout);
			connection.connectionsCount = adapter.ConnectionsCount;
		}
	}
	public class DataArchivesSettings: ArchivesSettings
	{
		public class FilterSettings
		{
			public bool writeByChange;
			public double deadband;
			public long minWritePeriod;
			public long maxWritePeriod;
		}

		public FilterSettings filter = new FilterSettings();
		/// <summary>
		/// This is the only constructor and it assigns the argument, so the initial true is always
		/// replaced.
		/// </summary>
		public bool useHDAServerAdapter = true;
		public DataArchivesSettings(ArchiveAdapter adapter, bool hasHistorizingExternalPins) : base(adapter)
		{
			useHDAServerAdapter = hasHistorizingExternalPins;
			filter.writeByChange = adapter.WriteByChange;
			filter.deadband = adapter.Deadband;
			filter.minWritePeriod = ConfigConverters.ToNumber(adapter.MinWritePeriod);
			filter.maxWritePeriod = ConfigConverters.ToNumber(adapter.MaxWritePeriod);
		}
	}

}
