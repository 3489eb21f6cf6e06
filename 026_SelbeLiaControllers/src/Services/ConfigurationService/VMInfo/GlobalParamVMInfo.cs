/*
 * Adds the controller's parameters folder to the VM information tree. Group items inside it become
 * nested folders, and all other children become variables. Each variable's type comes from the
 * variable registered for that item on POU task 0, so that task's configuration must be filled
 * before AddVMInfo runs. Items with no variable registered there are skipped.
 */
namespace SelbeLia.Controllers.Services.ConfigurationService.VMInfo {
	using global::Controllers.Configuration;
	using AlvaVio.Framework.Core.Common;
	using AlvaVio.Framework.Core.DataModel.Instances;
	using AlvaVio.Framework.SelbeLia.Common;
	using SelbeLia.Scheme.Services.CompileService;
	using System;
	using System.Linq;
	using TranslatorST;
	using TranslatorST.Metadata;
	using TranslatorST.Var;

	public class GlobalParamVMInfo : CommonVMInfo {
		private readonly ControllerConfiguration _config;

		public GlobalParamVMInfo(ControllerConfiguration config) : base(config.ControllerInstance) {
			_config = config;
		}

		public override void AddVMInfo(VMInformation vmInfo) {
			var paramsFolder = _controller.GetChildElements(SelbeLiaTypes.ControllerParameters, false, 1).FirstOrDefault();
			// No tree entry is made when the parameters folder is missing or empty.
			if (paramsFolder == null || paramsFolder.Childs.Count == 0)
				return;
			AddFolderParams(vmInfo, paramsFolder);
		}

		private void AddFolderParams(VMInformation vmInfo, ItemInstance paramsNode, VMFolderInfo parentFolder = null) {
			var vmFolder = new VMFolderInfo {
				Name = paramsNode.DisplayName,
				ID = paramsNode.Id,
				Type = "Folder"
			};
			// The top-level folder is placed by the controller's ancestry, a nested one under its
			// parent folder, then children are attached directly beneath it.
			if (parentFolder == null)
				vmInfo.InsertVMInfo(_controller, 0, vmFolder);
			else
				vmInfo.AddChildVMInfo(parentFolder, vmFolder);
			foreach (var item in paramsNode.OrderedChilds) {
				// Group items recurse as subfolders under vmFolder; every other item is treated as
				// a possible variable.
				bool isFolder = item.ItemType.Is(CommonItems.GroupItem);
				if (!isFolder) {
					var var = _config.GetPouTask(0).GetVarForItem(item);

					if (var != null) {
						var vm = new VMVariableInfo() {
							Name = item.DisplayName,
							ID = item.Id,
							Type = POUConfigCreatorHlp.GetVarVMInfoType(var.Type),
							STType = POUConfigCreatorHlp.GetVarVMInfoSTType(var.Type),
							IsArchived = CompilePOUHlp.IsHistorizing(item),
							Access = CompilePOUHlp.GetAccessLevel(item)
						};
						// Returns the archive source id and fills the source path through the ref
						// field.
						vm.ArchiveSourceId = CompilePOUHlp.GetHistorizingSource(item, ref vm.ArchiveSourcePath);
						if (var != null) {
							vmInfo.AddType(var.Type);
						}
						vmInfo.AddChildVMInfo(vmFolder, vm);
					}
				}
				else
				{
					AddFolderParams(vmInfo, item, vmFolder);
				}
			}
		}
	}
}
