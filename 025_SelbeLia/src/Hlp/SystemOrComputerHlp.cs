/*
 * Helps a system or computer tree node and caches its values configuration, runtime archive
 * configuration and worktimes, loading each on first read. Save notifications drop the cached
 * worktimes, so the next read loads them from the item again. These notifications are also passed
 * on to the project tree root.
 */
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Config;
using SelbeLia.Config.Project;
using SelbeLia.Documents;
using SelbeLia.Hlp.Settings;
using SelbeLia.RT.DocumentOperationsService;
using SelbeLia.RT.ObjectCall.Persist;
using SelbeLia.Services.ObjectFactory;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
	public class SystemOrComputerHlp : ITreeItemHlp
	{
		private ValuesConfig _valuesConfig;
		private object _rtArchiveConfig;
		private volatile PersistWorktimes _persistWorktimes;
		
		public SystemOrComputerHlp(ITreeItem treeItem) : base(treeItem)
		{
		}

		public WorktimesHlp Worktimes
		{
			get
			{
				if (_persistWorktimes == null)
				{
					_persistWorktimes = PersistWorktimes.FromItem(this);
				}
				// Each read builds a new WorktimesHlp around the cached persist object.
				return new WorktimesHlp(this, _persistWorktimes);
			}
		}

		public override ValuesConfig ValuesConfig
		{
			get
			{
				if (_valuesConfig == null)
				{
					_valuesConfig = new ValuesConfig(this);
					// The config is loaded from storage only when it is first created; later reads
					// return the cached instance.
					_valuesConfig.LoadFromStorage();
				}
				return _valuesConfig;
			}
		}

		public override object RTArchiveConfig
		{
			get { return _rtArchiveConfig ?? (_rtArchiveConfig = DataArchiveServer.LoadRTArchiveConfig(this)); }
		}

		public override void OnItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
		{
			base.OnItemNotify(kind, data, flags);
			if (kind == EItemWrapperNotifyKind.ewnBeforeSaveItem || kind == EItemWrapperNotifyKind.ewnAfterSaveItem)
			{
				_persistWorktimes = null;
				Project.ObjectTreeRootItem.OnItemNotify(kind, data, flags); // В корне живут настройки проекта в виде дочерних настроек.
			}
		}

		public void SaveWorktimes( WorktimesHlp worktimes )
		{
			// Replacing the cache before saving means later Worktimes reads wrap what was just
			// saved, with no reload.
			_persistWorktimes = new PersistWorktimes( worktimes );
			_persistWorktimes.SaveToItem( this );
		}

		public void ReloadValuesConfig()
		{
			// Clearing the cache makes the next ValuesConfig read create and load a fresh config.
			// In runtime that read happens here at once, so ReloadFBConfigs runs on the new
			// config.
			_valuesConfig = null;
			if (Project.InRuntime)
				ValuesConfig.ReloadFBConfigs();
		}
	}
}
