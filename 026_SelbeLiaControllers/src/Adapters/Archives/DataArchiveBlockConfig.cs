/*
 * Collects a controller's archive configuration: items whose Historizing property is true are
 * recorded as ParamDef entries grouped by task index, and each added archive adapter becomes a
 * DataArchivesSettings entry. Both public collections only grow through the Add methods.
 */
using System.Collections.Generic;
using System;
using Controllers.Configuration.ExtraBlockConfig;
using SelbeLia.Scheme.Common;
using Controllers.Configuration;
using TranslatorST.DataTypes;
using TranslatorST.Var;
using SelbeLia.Controllers.Services.ConfigurationService;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme;
using SelbeLia.Controllers.Services;

namespace SelbeLia.Controllers.Adapters.Archives
{
	public class DataArchiveBlockConfig : ExtraBlockJSONData
	{		
		/// <summary>
		/// Keyed by task index; a list is created the first time an index appears, so only tasks
		/// with at least one historizing item get a key.
		/// </summary>
		public Dictionary<int, List<ParamDef>> paramDefs = new Dictionary<int, List<ParamDef>>();
		public List<ArchivesSettings> archives = new List<ArchivesSettings>();

		private readonly ControllerConfiguration _config;

		public DataArchiveBlockConfig(ControllerConfiguration config)
		{
			this._config = config;
		}

		private void AddPOUTask(POUTaskConfig pouTaskConfig)
		{
			foreach (var pair in pouTaskConfig.ItemToVar)
			{
				var taskIndex = pouTaskConfig.TaskIndex;
				var item = pair.Key;
				var var  = pair.Value;
				// Items without Historizing set true are skipped.
				if (item.GetPropertyValue<bool>(SchemeProperties.Historizing))
				{
					AddParameter(taskIndex, item, var);
				}
			}
		}

		private void AddParameter(int taskIndex, ItemInstance item, IVar value)
		{
			List<ParamDef> paramDef;
			if (!paramDefs.TryGetValue(taskIndex, out paramDef))
			{
				paramDef = new List<ParamDef>();
				paramDefs.Add(taskIndex, paramDef);
			}
			// No duplicate check: adding the same item twice gives two entries.
			paramDef.Add(new ParamDef(item, value));
		}

		public void AddArchive(ArchiveAdapter adapter)
		{			
			// HasHistorizingExternalPins is read when each archive is added.
			archives.Add(new DataArchivesSettings(adapter, _config.HasHistorizingExternalPins));
		}	

		public class ParamDef
		{
			public long id;
			public string type;
			public uint typeHash;
			public string path;

			public ParamDef (ItemInstance item, IVar value)
			{
				id = item.Id;
				type = value.Type.Name;
				var t = value.Type as DataType;
				// typeHash stays 0 when the type is not a DataType.
				if (t != null) typeHash = t.TypeHash;
				path = value.VarTranslator.AsTarget();
			}
		}
	}
}
