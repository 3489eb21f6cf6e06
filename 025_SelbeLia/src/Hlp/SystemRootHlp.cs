/*
 * Extends the system node helper for the project root. Its storage is the "_system" child of the
 * project root storage. It exposes archive settings, posts, event categories, journal filters and
 * import settings. Posts, categories and filters are cached on first use and dropped on save
 * notifications, after which the project is told the system tree changed. On a new project or an
 * added item, it creates any missing default journal documents through the trend service when the
 * new journal is enabled. For a new project it also writes the initial restart settings, posts and
 * worktimes.
 */
using System.Collections.Generic;
using AlvaVio.Library;
using AlvaVio.Library.SelbeLia;
using SelbeLia.Common;
using SelbeLia.Config;
using SelbeLia.Config.Project;
using SelbeLia.Documents;
using SelbeLia.Hlp.Events;
using SelbeLia.Hlp.Settings;
using SelbeLia.RT.DocumentOperationsService;
using SelbeLia.RT.ObjectCall.Persist;
using SelbeLia.Services.ObjectFactory;
using SelbeLiaLib;
using System.IO;

namespace SelbeLia.Hlp
{
	public class SystemRootHlp : SystemOrComputerHlp
	{
		private readonly IAlarmCategoryHlp DefaultCategory = new IAlarmCategoryHlp();
		private JournalFiltersSettings _globalEventFilters;
		private Dictionary<int, IAlarmCategoryHlp> _eventCategories;
		private volatile PersistPosts _persistPosts;

		public SystemRootHlp(ITreeItem treeItem) : base(treeItem)
		{
		}

		public override Config.StorageContainer Storage
		{
			get { return Project.RootStorage.GetChild("_system"); }
		}

		public int SysDataTime
		{
			get
			{
				return _numProperties.GetIntProperty(CatID.Archives, (int)PropID.Archives.SysDataTime, false, 30);
			}
		}

		public double SysDataSize
		{
			get
			{
				return _numProperties.GetDoubleProperty(CatID.Archives, (int)PropID.Archives.SysDataSize, false, 3);
			}
		}

		public PostsHlp Posts
		{
			get
			{
				if (_persistPosts == null)
				{
					_persistPosts = PersistPosts.FromItem(this);
				}
				return new PostsHlp(this, _persistPosts);
			}
		}

		public OcSystemSettings OcSettings
		{
			get
			{
				return new OcSystemSettings(this);
			}
		}

		public ImportProjectSettings ProjectSettings
		{
			get { return PersistImportProjectSettings.FromItem( this ).Load(); }
		}

		public Dictionary<int, IAlarmCategoryHlp> EventCategories
		{
			get
			{
				if (_eventCategories == null)
				{
					_eventCategories = new Dictionary<int, IAlarmCategoryHlp>();
					// Dictionary.Add throws on a repeated ID, so every category must have its own
					// ID for the map to build.
					foreach (IAlarmCategoryHlp c in IAlarmCategoriesHlp.GetCategories( this ).Categories.ToArray())
					{
						_eventCategories.Add(c.ID, c);
					}
				}
				return _eventCategories;
			}
		}

		public JournalFiltersSettings GlobalEventFilters
		{
			get { return _globalEventFilters ?? (_globalEventFilters = JournalFiltersSettings.Load(this)); }
			set { _globalEventFilters = value; }
		}

		public void SavePosts(PostsHlp posts)
		{
			_persistPosts = new PersistPosts(posts);
			_persistPosts.SaveToItem(this);
		}

		private IDocumentService TrendService
		{
			get
			{
				// The trend service type is resolved by its name at run time, then fetched from
				// the project's services.
				var trendServiceType = ObjectFactoryService.Instance.GetType(
					"SelbeLia.Trend.Services.TrendService",false
					);

				
				return (IDocumentService)Project.Services.GetService(trendServiceType);
			}
		}

		/// <summary>
		/// An unknown category number is traced and answered with one shared default category
		/// instead of throwing.
		/// </summary>
		public IAlarmCategoryHlp GetCategory( int cat )
		{
		    if (EventCategories.ContainsKey(cat)) return EventCategories[cat];

		    AlvaVio.Library.TimedTrace.WriteTimed("Не найдена категория: " + cat);

		    return DefaultCategory;
		}

		public override void OnItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
		{
			// This class clears its own caches and notifies the project first. The base handler
			// then drops the cached worktimes and forwards the notice to the tree root.
			switch (kind)
			{
				case EItemWrapperNotifyKind.ewnBeforeSaveItem:
				case EItemWrapperNotifyKind.ewnAfterSaveItem:
					_globalEventFilters = null;
					_eventCategories = null;
					_persistPosts = null;
					Project.OnSysTreeItemChanged();
					break;
				case EItemWrapperNotifyKind.ewnNewProject:
				case EItemWrapperNotifyKind.ewnAddItem:
					InitPropsIfNeed(kind == EItemWrapperNotifyKind.ewnNewProject);
					break;
			}
			base.OnItemNotify(kind, data, flags);
		}

		private void InitPropsIfNeed( bool newProject )
		{
			if (MSSettings.UseNewJournal)
			{
				var types = Properties.GetPropertyList(ListID.JournalTypes, false);
				foreach (var type in types)
				{
					// Each journal type's default document lives in a folder named from its
					// property ID. An existing folder is taken as a document already created, so
					// only missing ones are made.
					var path = Storage.GetFolder("JournalTypes").GetFilePath("#J," + type.lPropID);
					if (!Directory.Exists(path))
					{
						TrendService.CreateDefaultDocument(new AttributeImpl(this, EDocType.dtJournal, type.lPropID,
							type.bstrName, path).AttributeHlp, new DocumentOperationSettings());
					}
				}
			}
			if (newProject)
			{
				var ds = new HotRestartSettings();
				//Включать в конфигурацию журнала событий - например, если сообщения о рестарте сервера попадают в журнал событий.
				ds.GetSetting( HotRestartElement.Command ).IncludeInConfig = true;
				ds.Save( this );
				// Posts and Worktimes go through their caching getters here, so each loads from
				// the item before Initialize runs.
				Posts.Initialize();
				Worktimes.Initialize();
			}
		}
	}
}
