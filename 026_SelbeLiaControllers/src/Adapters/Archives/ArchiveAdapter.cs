/*
 * Configures a data archive. CreateConfig runs the base step, then finds or creates the shared
 * ArchiveBlockConfig under the "DataArchive" key and appends this adapter's settings, including
 * its write filter, so several data archives share one block.
 */
using SelbeLia.Controllers.Services.ConfigurationService;
using System;

namespace SelbeLia.Controllers.Adapters.Archives
{
	public class ArchiveAdapter: ArchiveAdapterBase
	{
		const string DataArchiveBlock = "DataArchive";

		/// <summary>
		/// Запись по изменению значения
		/// </summary>
		public bool WriteByChange { get; set; }

		/// <summary>
		/// Мертвая полоса интервала
		/// </summary>
		public double Deadband { get; set; }

		public TimeSpan MinWritePeriod { get; set; }

		public TimeSpan MaxWritePeriod { get; set; }

		public override void CreateConfig(ControllerConfiguration config)
		{
			base.CreateConfig(config);
			var block = config.DataBlocks[DataArchiveBlock] as ArchiveBlockConfig;
			if (block == null)
			{
				block = new ArchiveBlockConfig(config);
				config.DataBlocks[DataArchiveBlock] = block;
			}

			// Whether the configuration has historizing external pins decides useHDAServerAdapter
			// in the added settings.
			block.AddArchive(this, new DataArchivesSettings(this, config.HasHistorizingExternalPins));
		}
	}
}
