/*
 * Builds a tree of folders and variables that describes the controller program for a VM, and
 * writes it to a file as JSON together with the data types it uses. Create runs four contributors
 * in this order: controller parameters, reports, system channel parameters, and pins from other
 * controllers. AddPouInfo adds POU contents separately. Every node is indexed by item id in Vars.
 * InsertVMInfo climbs an item's parents and creates folders until it meets an indexed node; the
 * root entry added in the constructor is where such climbs can end.
 */
namespace SelbeLia.Controllers.Services.ConfigurationService.VMInfo
{
	using global::Controllers.Configuration;
	using global::Controllers.Configuration.OtherControllerConnections;
	using AlvaVio.Framework.Core.DataModel.Instances;
	using AlvaVio.Framework.Core.DataModel.Types;
	using AlvaVio.Framework.SelbeLia;
	using AlvaVio.Framework.SelbeLia.Common;
	using SelbeLia.Scheme.Common;
	using SelbeLia.Scheme.Services.CompileService;
	using SelbeLia.Scheme.Services.NameService;
	using SelbeLia.Types;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using TranslatorST;
	using TranslatorST.FunctionBlocks;
	using TranslatorST.Metadata;
	using TranslatorST.Var;
	using DataTypes = TranslatorST.DataTypes;
	using AlvaVio.Library.LanguageService;
	using AlvaVio.Library.Persistence;

	public class OtherControllersVMInfo : CommonVMInfo
	{
		ControllerConfiguration _config;

		public OtherControllersVMInfo(ControllerConfiguration config) : base(config.ControllerInstance)
		{
			_config = config;
		}

		public override void AddVMInfo(VMInformation vmInfo)
		{
			// Only pins that have a counterpart pin are published, and they are published as
			// global parameters.
			foreach (var OtherControllerPins in _config.OtherControllerConnections.ControllerIDToOtherControllerPins.Values)
			{
				foreach (var pin in OtherControllerPins.Pins)
				{
					if (pin.OtherPin != null)
						vmInfo.AddGlobalParam(pin.OtherPin);
				}
			}
		}
	}

	public class SysParamVMInfo : CommonVMInfo
	{
		public SysParamVMInfo(ItemInstance controller) : base(controller)
		{
		}

		public override void AddVMInfo(VMInformation vmInfo)
		{
			// Protocols directly under the controller and protocols under its IOPorts child are
			// handled the same way.
			foreach (ItemInstance port in _controller.GetUngrouppedChildElements(SelbeLiaTypes.Protocol, false))
			{
				AddProtocolWithModules(vmInfo, port);
			}
			var ioPorts = _controller.FindChildByRefName("IOPorts");
			if (ioPorts != null)
			{
				foreach (ItemInstance ioPort in ioPorts.GetUngrouppedChildElements(SelbeLiaTypes.Protocol, false))
				{
					AddProtocolWithModules(vmInfo, ioPort);
				}
			}
		}

		private void AddProtocolWithModules(VMInformation vmInfo, ItemInstance protocolItem)
		{
			int driverId = protocolItem.GetPropertyValue<int>(SelbeLiaProperties.DriverId);
			// Protocols with this driver id contribute nothing.
			if (driverId == 30) return;

			foreach (ItemInstance module in protocolItem.GetUngrouppedChildElements(SelbeLiaTypes.IOModule, false))
			{
				// Only the module's channel system attributes become global parameters.
				var attList = module.GetChildElements(SchemeTypes.Attribute, true, 1).Where(SelbeLiaUtils.IsChannelSystemAttr);
				foreach (ItemInstance att in attList)
				{
					vmInfo.AddGlobalParam(att);
				}

				foreach (ItemInstance channel in module.GetChildElements(SelbeLiaTypes.Channel, true, 0))
				{
					// An Input channel publishes only its Input child, an Output channel only its
					// Output child, and any other access type publishes both. A missing child is
					// ignored by AddGlobalParam.
					AccessTypes accessType = channel.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
					if (accessType != AccessTypes.Input)
					{
						vmInfo.AddGlobalParam(channel.FindChildByRefName("Output"));
					}

					if (accessType != AccessTypes.Output)
					{
						vmInfo.AddGlobalParam(channel.FindChildByRefName("Input"));
					}
				}
			}
		}
	}


	public class VMInformation
	{
		ControllerConfiguration _config;
		private VMFolderInfo _root;
		/// <summary>
		/// Indexes every node by item id. InsertVMInfo uses it to find an existing parent, and
		/// AddPouInfo uses it to skip POUs already added.
		/// </summary>
		Dictionary<long, VMBaseInfo> Vars = new Dictionary<long, VMBaseInfo>();
		/// <summary>
		/// Keyed by type name, so each type is written once.
		/// </summary>
		readonly Dictionary<string, IType> _dataTypes = new Dictionary<string, IType>();

		public VMInformation(ControllerConfiguration config)
		{
			this._config = config;
			this._root = new VMFolderInfo { Name = "", TaskIdx = 0, ID = config.ProjectInstance.RootItem.Id, Type = "Folder" };
			Vars.Add(_root.ID, _root);
		}

		public void Create()
		{

			var createDataList = new List<IVMInfo>
			{
				new GlobalParamVMInfo(_config),
				new ReportVMInfo(_config.ControllerInstance),
				new SysParamVMInfo(_config.ControllerInstance),
				new OtherControllersVMInfo(_config),
			};
			foreach (var createData in createDataList)
			{
				createData.AddVMInfo(this);
			}
		}

		internal void SaveVMInfo(string fileName)
		{
			using (var sw = new StreamWriter(fileName))
			{
				// Only the root's children are written, not the root node itself.
				var data = new VMInfoFile
				{
					projectTree = this._root.Childs.ToArray(),
					types = this._dataTypes.Values.Distinct().ToArray()
				};
				var json = JsonSerializerHlp.WriteToString(data, false, false);
				sw.WriteLine(json);
			}
		}

		class VMInfoFile
		{
			public VMBaseInfo[] projectTree;
			public IType[] types;
		}

		public void AddPouInfo(FunctionBlock pou, ItemInstance pouItem, int taskIdx, ProjectInstance projectInstance, VMFolderInfo parentVMInfo = null)
		{
			// A valid POU item already in the index is not added again. The invalid main-program
			// item is never indexed, so it is walked on every call.
			if (pouItem.IsValid && Vars.ContainsKey(pouItem.Id))
			{
				return;
			}

			// An object instance becomes a single variable node typed by its function block, and
			// its inner variables are not expanded.
			if (pouItem.IsValid && pouItem.ItemType.Is(SelbeLiaTypes.ObjectInstance))
			{
				VMVariableInfo objVMInfo = new VMVariableInfo()
				{
					Name = pouItem.DisplayName,
					TaskIdx = taskIdx,
					ID = pouItem.Id,
					Type = "ObjectInstance",
					STType = POUConfigCreatorHlp.GetVarVMInfoSTType(pou)
				};
				this.AddType(pou);
				if (parentVMInfo != null)
				{
					//Если передается параметр родителя, то это дочерняя ФБ, вставляем её в дерево в эти место.
					this.AddChildVMInfo(parentVMInfo, objVMInfo);
				}
				else
				{
					//Ставим глобальный объект в дерево.
					this.InsertVMInfo(pouItem.Parent, taskIdx, objVMInfo);
				}

				return;
			}

			VMFolderInfo pouVMFolder = null;
			if (pouItem.IsValid)//Не для главной программы (безымянной) добавляем папку в дерево.
			{
				pouVMFolder = new VMFolderInfo
				{
					Name = pouItem.DisplayName,
					TaskIdx = taskIdx,
					ID = pouItem.Id,
					Type = "Folder"
				};
				//Если передается параметр родителя, то это дочерняя ФБ, вставляем её в дерево в эти место.
				if (parentVMInfo != null)
				{
					this.AddChildVMInfo(parentVMInfo, pouVMFolder);
				}
				else
				{
					//Иначе ставим в папку ресурса.
					this.InsertVMInfo(pouItem.Parent, taskIdx, pouVMFolder);
				}
			}

			//Перебираем все POU Переменные.
			IEnumerable<IVar> vars = pou.GetAllVars();
			// For the main program pouVMFolder stays null. Its child function blocks therefore get
			// no parent folder and are placed through InsertVMInfo under their item's parent.
			foreach (IVar pouVar in vars)
			{
				// Variables with no matching item are left out of the tree.
				ItemInstance varinst = POUConfigCreatorHlp.GetVarinst(pouItem, pouVar.Name, projectInstance);
				if (varinst != null)
				{
					//Рекурсивно перебираем дочерние POU переменные.
					if (pouVar.Type.Is<FunctionBlock>())
					{
						AddPouInfo((FunctionBlock)pouVar.Type, varinst, taskIdx, projectInstance, pouVMFolder);
					}
					else if (pouVar.Type.Is<DataTypes.ElementaryType>() || pouVar.Type.Is<DataTypes.StringType>() || pouVar.Type.Is<DataTypes.StructureType>() || pouVar.Type.Is<DataTypes.ArrayType>() || pouVar.Type.Is<DataTypes.EnumeratedType>())
					{
						AddVarVMInfo(pouVar, taskIdx, varinst);
					}
				}
			}
		}

		public void AddChildVMInfo(VMBaseInfo parentVMInfo, VMBaseInfo childVMInfo)
		{
			// Overwrites any existing index entry that has the same id.
			childVMInfo.Parent = parentVMInfo;
			parentVMInfo.Childs.Add(childVMInfo);
			this.Vars[childVMInfo.ID] = childVMInfo;
		}

		public void InsertVMInfo(ItemInstance parentItem, int taskIdx, VMBaseInfo vmInfo)
		{
			VMBaseInfo curChildInfo = vmInfo;
			VMBaseInfo parentVMInfo = null;
			VMBaseInfo newParentVMInfo = null;

			// Example: a variable's parent chain is Channel, Module, Protocol, and only Protocol
			// is indexed. Folders for Channel and Module are created and linked from the bottom
			// up, then the Module folder is attached under Protocol.
			while (parentItem != null)
			{
				if (Vars.TryGetValue(parentItem.Id, out parentVMInfo))
				{
					break;
				}
				else
				{
					newParentVMInfo = CreateFolder(parentItem, taskIdx);
					this.AddChildVMInfo(newParentVMInfo, curChildInfo);
					parentItem = parentItem.Parent;
					curChildInfo = newParentVMInfo;
				}
			}

			// Reached when the chain ends without meeting an indexed node, or when parentItem was
			// null from the start.
			if (parentVMInfo == null)
			{
				throw new Exception("Unhandled node " + vmInfo.ID);
			}

			AddChildVMInfo(parentVMInfo, curChildInfo);
		}

		private static VMBaseInfo CreateFolder(ItemInstance item, int taskIdx)
		{
			var res = new VMFolderInfo()
			{
				Name = item.DisplayName,
				ID = item.Id,
				TaskIdx = taskIdx,
				Type = "Folder",
			};

			// Object folders also carry the object's data and events archive indices.
			if (item.ItemType.Is(SelbeLiaTypes.Object))
			{
				res.ArchiveID = SelbeLiaUtils.GetObjectDataArchiveIndex(item);
				res.EventsArchiveID = SelbeLiaUtils.GetObjectEventsArchiveIndex(item);
			}

			return res;
		}

		private void AddVarVMInfo(IVar pouVar, int taskIdx, ItemInstance varinst)
		{
			var vmInfo = new VMVariableInfo
			{
				Name = varinst.DisplayName,
				TaskIdx = taskIdx,
				ID = varinst.Id,
				Type = POUConfigCreatorHlp.GetVarVMInfoType(pouVar.Type),
				STType = POUConfigCreatorHlp.GetVarVMInfoSTType(pouVar.Type),
				IsArchived = CompilePOUHlp.IsHistorizing(varinst),
				Access = CompilePOUHlp.GetAccessLevel(varinst)
			};

			vmInfo.ArchiveSourceId = CompilePOUHlp.GetHistorizingSource(varinst, ref vmInfo.ArchiveSourcePath);

			// An Input under a channel whose scale is of DI or AI type gets a scale name: the
			// channel's transliterated ungrouped name followed by _S.
			if (varinst.RefName == "Input" &&
				varinst.Parent.ItemType.Is(SelbeLiaTypes.Channel))
			{
				var scale = Controllers.Services.CompileUsageService.CompileScaleUsageService.GetScale(varinst.Parent);
				if (scale != null)
				{
					if (scale.ItemType.Is(SchemeTypes.ScaleDIType) ||
						scale.ItemType.Is(SchemeTypes.ScaleAIType))
					{
						vmInfo.ScaleName = Transliter.TransliteIdent(UngroupedNameWithId.GetNameImpl(varinst.Parent) + "_S");
					}
				}
			}
			AddType(pouVar.Type);
			this.InsertVMInfo(varinst.Parent, taskIdx, vmInfo);
		}


		public void AddType(TranslatorST.IType type)
		{
			var typeName = type?.Name;
			// A name already present stops the recursion, which also keeps a type that contains
			// itself from looping. Types with no name are skipped.
			if (!String.IsNullOrEmpty(typeName) && !this._dataTypes.ContainsKey(typeName))
			{
				this._dataTypes.Add(typeName, type);
				var arrayType = type as DataTypes.ArrayType;
				if (arrayType != null)
				{
					this.AddType(arrayType.TypeOfElements);
					// For an array, only the element type is added next.
					return;
				}
				var fields = (type as DataTypes.StructureType)?.Fields;
				if (fields != null)
				{
					foreach (var field in fields)
					{
						this.AddType(field.Value);
					}
				}
			}
		}

		public bool TryGetValue(long id, out VMBaseInfo info)
		{
			return Vars.TryGetValue(id, out info);
		}
		public void AddGlobalParam(ItemInstance paramItem)
		{
			// A null item is ignored.
			if (paramItem != null)
			{
				var info = new VMVariableInfo
				{
					Name = paramItem.DisplayName,
					ID = paramItem.Id,
					Type = "Variable",
					STType = paramItem.GetService<SelbeLia.Scheme.Services.ValueType.ValueTypeService>()?.ValueTypeTranslited,
					IsArchived = CompilePOUHlp.IsHistorizing(paramItem),
					Access = CompilePOUHlp.GetAccessLevel(paramItem),
					TaskIdx = -1
				};
				info.ArchiveSourceId = CompilePOUHlp.GetHistorizingSource(paramItem, ref info.ArchiveSourcePath);
				this.InsertVMInfo(paramItem.Parent, 0, info);
			}
		}
	}
}
