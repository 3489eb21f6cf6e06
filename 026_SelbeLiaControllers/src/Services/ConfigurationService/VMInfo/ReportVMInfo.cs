/*
 * Builds the reports section of a controller's VM information. AddVMInfo inserts a Reports folder
 * at index 0 under the controller. It then passes that folder to AddReports for the controller's
 * own Reports child and for each controller object that carries Resources/Reports. Each object's
 * reports get a prefix made of the object's path relative to ObjectRoot plus a trailing dot.
 * Object instances also pass their Id, while other items pass 0.
 */
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Report;
using SelbeLia.Scheme.Helper;
using TranslatorST.Metadata;

namespace SelbeLia.Controllers.Services.ConfigurationService.VMInfo
{
    public partial class ReportVMInfo : CommonVMInfo
    {
        public ReportVMInfo(ItemInstance controller) : base(controller)
        {
        }

        public override void AddVMInfo(VMInformation vmInfo)
        {
            var vmInfoReportRoot = new VMFolderInfo
            {
                Name = "Reports",
                ID = 0,
                Type = "Folder",
            };

            // The folder is inserted first and then handed to every AddReports call as the parent.
            vmInfo.InsertVMInfo(_controller, 0, vmInfoReportRoot);

            var controllerReport =
                _controller.GetChildElements(ReportTypes.Reports)
                    .FirstOrDefault();
            if (controllerReport != null)
            {
                // Controller-level reports get an empty name prefix and 0 as the id.
                AddReports(vmInfo, controllerReport, vmInfoReportRoot, string.Empty, 0);
            }

            var controllerObjects = POUConfigCreatorHlp.GetAllControllerObjects(_controller);
            foreach (var controllerObject in controllerObjects)
            {
                var item = controllerObject.Item1;
                // Object instances keep their reports on their instance type item rather than on
                // themselves, so a missing type item, Resources or Reports level means no reports.
                if (item.ItemType.Is(AlvaVio.Framework.SelbeLia.Common.SelbeLiaTypes.ObjectInstance))
                {
                    var childInstance = CompileHelper.GetInstanceTypeItem(item);
                    var reports = childInstance?.FindChildByRefName("Resources")?.FindChildByRefName("Reports");
                    if (reports != null)
                    {
                        var relPath =
                            _controller.ProjectInstance.RootItem.FindChildByRefName("ObjectRoot")
                                .GetRelativePath(item) + ".";
                        AddReports(vmInfo, reports, vmInfoReportRoot, relPath, item.Id);
                    }
                }
                else
                {
                    // Other controller objects are searched for Resources/Reports directly on the
                    // item.
                    var reports = item.FindChildByRefName("Resources")?.FindChildByRefName("Reports");
                    if (reports != null)
                    {
                        var relPath =
                            _controller.ProjectInstance.RootItem.FindChildByRefName("ObjectRoot")
                                .GetRelativePath(item) + ".";
                        AddReports(vmInfo, reports, vmInfoReportRoot, relPath, 0);
                    }
                }
            }
        }
    }
}
