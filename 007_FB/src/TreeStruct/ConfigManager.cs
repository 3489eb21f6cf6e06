/*
 * Loads every item-type definition from the XML files in two configuration folders into one table
 * per ItemKind, keyed by TypeID. Access goes through a lazily created singleton, and Disable can
 * stop it from being created at all.
 */
using System;
using System.Collections;
using System.IO;
using AlvaVio.Library;
using SelbeLia.Common;

namespace FB.TreeStruct
{
	/// <summary>
	/// Класс доступа к списку имеющихся в системе объектов.
	/// </summary>
	public class ConfigManager
	{
		/// <summary>
		/// One Hashtable per ItemKind, indexed by the enum's integer value; the array has as many
		/// slots as the enum has values.
		/// </summary>
		private Hashtable[] _idToItemType;
		private static ConfigManager _instance;
		/// <summary>
		/// Once Disable is called, Init only traces and leaves _instance null, so Instance then
		/// returns null.
		/// </summary>
		private static bool _disabled;

		public static ConfigManager Instance
		{
			get
			{
				if (_instance == null)
				{
					Init();
				}
				return _instance;
			}
		}

		public static bool HasInstance
		{
			get { return _instance != null; }
		}

		public static void Init()
		{
			if (_disabled)
			{
				TimedTrace.WriteTimedWithStackAndShow("Обращение к ConfigManager");
				return;
			}
			_instance = new ConfigManager();
		}

		private ConfigManager()
		{
			// Sizing from Enum.GetValues lets every kind get a slot before any file is read.
			int kindCnt = Enum.GetValues(typeof (ItemKind)).Length;
			_idToItemType = new Hashtable[kindCnt];
			ReloadDefinitions();
		}

		public void ReloadDefinitions()
		{
			// Reloading replaces every table, which discards all earlier definitions.
			for (int i = 0; i < _idToItemType.Length; i++)
			{
				_idToItemType[i] = new Hashtable();
			}

			// The master folder is loaded first, so a TypeID repeated in the working "MasterLogic"
			// folder replaces the earlier definition.
			AddFilesFromFolder(Locations.MasterLogicConfigPath);
			AddFilesFromFolder(Path.Combine(Locations.ScadaWorkingConfigFolder, "MasterLogic"));
		}

		private void AddFilesFromFolder(string path)
		{
			if (Directory.Exists(path))
			{
				foreach (string xmlFile in Directory.GetFiles(path, "*.xml"))
				{
					AddDefinitions(ItemsDefinition.LoadItemTypes(xmlFile));
				}
			}
		}

		private void AddDefinitions(ItemType[] itemTypes)
		{
			foreach (ItemType type in itemTypes)
			{
				try
				{
					Hashtable table = _idToItemType[(int) type.Kind];

					// A duplicate is only traced; the assignment below still overwrites it, so the
					// last file read wins.
					if (table.ContainsKey(type.TypeID))
					{
						TimedTrace.WriteTimed("Дублируется ключ описания : " + type.TypeID);
					}

					table[type.TypeID] = type;
				}
				catch (Exception ex)
				{
					// A failure on one type is logged and skipped, and the remaining types are
					// still added.
					TimedTrace.WriteException(false, ex, "Ошибка при добавлении элемента " + type.ToString());
				}
			}
		}

		public ICollection GetItemsByKind(ItemKind kind)
		{
			// The values come back in Hashtable order, which is unordered.
			return _idToItemType[(int) kind].Values;
		}

		public ItemType GetItem(ItemKind kind, string id)
		{
			return (ItemType) _idToItemType[(int) kind][id];
		}

		public static void Disable()
		{
			_disabled = true;
		}
	}
}
