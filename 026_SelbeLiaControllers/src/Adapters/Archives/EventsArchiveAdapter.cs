/*
 * Registers an event archive. After the base step it finds or creates the ArchiveBlockConfig under
 * "EventsArchive" and adds plain ArchivesSettings, without the filter and HDA flag that data
 * archives get.
 */
using SelbeLia.Controllers.Services.ConfigurationService;

namespace SelbeLia.Controllers.Adapters.Archives
{
	public class EventsArchiveAdapter: ArchiveAdapterBase
	{
		const string EventArchiveBlock = "EventsArchive";

		public override void CreateConfig(ControllerConfiguration config)
		{
			base.CreateConfig(config);
			var block = config.DataBlocks[EventArchiveBlock] as ArchiveBlockConfig;
			if (block == null)
			{
				block = new ArchiveBlockConfig(config);
				config.DataBlocks[EventArchiveBlock] = block;
			}

			block.AddArchive(this, new ArchivesSettings(this));
		}
	}
}
