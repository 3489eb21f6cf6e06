/*
 * Collects the settings of every archive adapter of one kind, plus historized parameters grouped
 * by task, as an extra JSON data block of the controller configuration. Adapters call AddArchive
 * from their CreateConfig, and each call appends to archives in call order. A provider other than
 * SQLite also switches on the database feature in the configuration the block was built with.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.Services.ConfigurationService;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace SelbeLia.Controllers.Adapters.Archives
{
	/// <summary>
	/// Конфигурация блоков данных 
	/// </summary>
	public class ArchiveBlockConfig : global::Controllers.Configuration.ExtraBlockConfig.ExtraBlockJSONData
	{
		private readonly ControllerConfiguration _config;
		public Dictionary<int, List<ParamDef>> paramDefs = new Dictionary<int, List<ParamDef>>();
		public List<ArchivesSettings> archives = new List<ArchivesSettings>();

		public ArchiveBlockConfig(ControllerConfiguration config)
		{
			_config = config;
		}

		/// <summary>
		/// добавление задач с исторической переменной
		/// </summary>
		/// <param name="pouTaskConfig"></param>
		void AddPOUTask(POUTaskConfig pouTaskConfig )
		{
			foreach (var pair in pouTaskConfig.ItemToVar)
			{
				var item = pair.Key;
				var value = pair.Value;
				// Only items whose Historizing property is true become parameters; the other items
				// of the task are skipped.
				if (item.GetPropertyValue<bool>(Scheme.Common.SchemeProperties.Historizing))
				{
					AddParameter(pouTaskConfig.TaskIndex, item, value);
				}
			}
		}

		void AddParameter(int taskIndex, ItemInstance item, IVar value)
		{
			List<ParamDef> defList;
			// The list for a task index is created on first use. For example, two historized items
			// in task 3 give one key 3 holding two ParamDef entries, in the order the map yields
			// them.
			if (!paramDefs.TryGetValue(taskIndex, out defList))
			{
				defList = new List<ParamDef>();
				paramDefs.Add(taskIndex, defList);
			}

			defList.Add(new ParamDef(item, value));
		}

		public void AddArchive(ArchiveAdapterBase adapter, ArchivesSettings archivesSettings) 
		{
			if (adapter.ProviderType != ArchiveProviderType.sqlite3)
			{
				_config.FeaturesManager.SetUseFeature(global::Controllers.RT.ControllerFeatures.FeatureOptions.PLC_OPTION_DB);
			}
			archives.Add(archivesSettings);
		}

		public class ParamDef
		{
			public long id;
			public string type;
			public uint typeHash;
			public string path;

			public ParamDef(ItemInstance item, IVar value)
			{
				this.id = item.Id;
				this.type = value.Type.Name;
				// typeHash stays 0 when the variable type is not a DataType.
				var dataType = value.Type as TranslatorST.DataTypes.DataType;
				if (dataType != null)
					typeHash = dataType.TypeHash;
				this.path = value.VarTranslator.AsTarget();
			}
		}
	}
}
