/*
 * Holds the state gathered while one POU task is configured: the variable for each item, the
 * external source that feeds an item, the external targets that read it, and the task's index and
 * type. GetItemDef turns an item into a subscription definition in one of two ways. With
 * TranslateItemIdToPath set, it builds a dotted transliterated path that starts at the program
 * name or MAIN. Otherwise it uses an item id plus a path inside that item. The path branch and
 * TranslitePath both call CodeGenerator, so CodeGenerator must be assigned before either runs.
 */
namespace SelbeLia.Controllers.Services.ConfigurationService
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using global::Controllers.Configuration;
	using AlvaVio.Framework.Core.DataModel.Instances;
	using AlvaVio.Framework.Core.DataModel.Types;
	using AlvaVio.Framework.SelbeLia;
	using AlvaVio.Framework.SelbeLia.Common;
	using SelbeLia.Scheme.Common;
	using SelbeLia.Scheme.Helper;
	using SelbeLia.Scheme.Services.CompileService;
	using TranslatorST;
	using TranslatorST.CodeGenerator;
	using TranslatorST.Var;

	public class POUTaskConfig
	{
		public readonly int TaskIndex;
		public readonly ItemTaskType TaskType;
		public readonly Dictionary<ItemInstance, ReadStruct> ItemToExternalSource = new Dictionary<ItemInstance, ReadStruct>();
		public readonly Dictionary<ItemInstance, List<ReadStruct>> ReferencedItems = new Dictionary<ItemInstance, List<ReadStruct>>();
		public readonly Dictionary<ItemInstance, IVar> ItemToVar = new Dictionary<ItemInstance, IVar>();
		public readonly ItemInstance TaskItem;
		internal static readonly ItemInstance MainProgramItem = new ItemInstance();
		private readonly ControllerConfiguration _config;
		public bool TranslateItemIdToPath;
		public POUConfigCreator ConfigCreator;
		public CodeGenerator CodeGenerator;

		public POUTaskConfig(ControllerConfiguration config, ItemInstance taskItem, int taskIndex, ItemTaskType taskType)
		{
			_config = config;
			TaskItem = taskItem;
			TaskIndex = taskIndex;
			TaskType = taskType;
		}

		public ControllerConfiguration Config => _config;

		public void AddItemToExternalSource(ItemInstance item, ReadStruct externalSource)
		{
			// Keyed by item, so a later call for the same item replaces the earlier source.
			this.ItemToExternalSource[item] = externalSource;
		}

		public void AddReferencedItem(ItemInstance item, ReadStruct externalTarget)
		{
			List<ReadStruct> references;
			// Every item passed in gets an entry, even when its target is null, so an item can be
			// listed as referenced with an empty list.
			if (!this.ReferencedItems.TryGetValue(item, out references))
			{
				references = new List<ReadStruct>();
				this.ReferencedItems.Add(item, references);
			}

			if (externalTarget.Target != null)
			{
				references.Add(externalTarget);
			}
		}

		internal bool AddItemToVar(ItemInstance item, IVar var)
		{
			// The first registration wins, and the false result tells the caller that this var was
			// not stored.
			if (this.ItemToVar.ContainsKey(item))
			{
				return false; // Технологический параметр должен храниться в единственом экземпляре
			}

			this.ItemToVar.Add(item, var);
			return true;
		}

		public IVar GetVarForItem(ItemInstance item)
		{
			IVar var;
			// Returns null for any item never registered through AddItemToVar.
			return this.ItemToVar.TryGetValue(item, out var) ? var : null;
		}

		public SubscribeItemDef GetItemDef(ItemInstance item, string pathInItem, ItemInstance program, ItemInstance obj = null)
		{
			if (this.TranslateItemIdToPath)
			{
				var identType = TranslatorIdentType.ApplicationInstance;
				var res = new StringBuilder();
				// first is set only when the path starts at MAIN. After that, only the first
				// Attribute ancestor met is named through GetAtrVar, and later Attribute ancestors
				// use their display name.
				var first = false;
				if (program != null)
				{
					var progName = CompilePOUHlp.GetAtrVar(program);
					res.Append(this.CodeGenerator.TransliteIdent(progName, TranslatorIdentType.Project));
				}
				else
				{
					res.Append("MAIN");
					first = true;
				}

				// Takes the item and its parents up to, but not including, program or obj, then
				// reverses them so segments run outermost first. For example, if the list is X, A,
				// P and program is P, the segments are A then X, giving Prog.A.X.
				var parents = item.ParentsListWithSelf.TakeWhile(instance => instance != program && instance != obj).Reverse();
				foreach (var parent in parents)
				{
					// Resources nodes add no path segment.
					if(parent.ItemType.Is(SelbeLiaTypes.Resources))
						continue;
					// Parameter container nodes add no segment of their own. They change identType
					// for every segment after them, and that setting stays until another node
					// changes it.
					if (parent.ItemType.Is(SchemeTypes.POUDeclarationParametersNode) 
						|| parent.ItemType.Is(SchemeTypes.POUParametersNode) 
						|| parent.ItemType.Is(SchemeTypes.POUUsageParametersNode))
					{
						identType = TranslatorIdentType.POUParameterNode;
						continue;
					}

					if (parent.ItemType.Is(SchemeTypes.POUDeclarationNode))
					{
						identType = TranslatorIdentType.POUParameter;
						continue;
					}

					// Object or tag nodes do add a segment, and from that segment on, names are
					// transliterated as POU parameters.
					if (parent.ItemType.Is(SelbeLiaTypes.ObjectOrTagBase))
					{
						identType = TranslatorIdentType.POUParameter;
					}

					res.Append('.');
					string name;
					if (first && parent.ItemType.Is(SchemeTypes.Attribute))
					{
						name = CompilePOUHlp.GetAtrVar(parent, true);
						first = false;
					}
					else
					{
						name = parent.DisplayName;
					}

					res.Append(this.CodeGenerator.TransliteIdent(name, identType));
				}

				// pathInItem is appended as given, without transliteration.
				if (!string.IsNullOrEmpty(pathInItem))
				{
					if (res.Length > 0)
						res.Append('.');
					res.Append(pathInItem);
				}
				
				// In this mode the item id is 0, and the full path carries the identity.
				return new SubscribeItemDef(0, (short)this.TaskIndex, res.ToString(), this.TaskType);
			}
			else
			{
				// obj takes precedence over program. When the chosen one is an object instance,
				// the subscription uses the instance's id and the parameter path inside it;
				// otherwise it uses the item's own id with pathInItem unchanged.
				var progObj = obj ?? program;
				if (progObj?.ItemType.Is(SchemeTypes.ObjectInstance) == true)
				{
					var pathInObjInstance = CompilePOUHlp.GetParamPathFromObjectInstance(item, progObj);
					if (!string.IsNullOrEmpty(pathInItem))
					{
						pathInObjInstance = $"{pathInObjInstance}.{pathInItem}";
					}
					return new SubscribeItemDef((int)progObj.Id, (short)this.TaskIndex, pathInObjInstance, this.TaskType);
				}
				else
				{
					return new SubscribeItemDef((int)item.Id, (short)this.TaskIndex, pathInItem, this.TaskType);
				}
			}
		}

		public string TranslitePath(string path)
		{
			// A null path comes back as null.
			if (path == null)
				return path;
			// Each dot-separated segment is transliterated on its own and the results are
			// rejoined. While the result is still empty no dot is added, so "a.b" becomes
			// Translite(a) + "." + Translite(b).
			var translited = path.Split('.').Aggregate(string.Empty, (res, next) =>
				string.IsNullOrEmpty(res) ? this.CodeGenerator.Translite(next) : $"{res}.{this.CodeGenerator.Translite(next)}");
			return translited;
		}
	}
}
