using System.IO;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library.LanguageService;
using SelbeLia.Report;
using TranslatorST.Metadata;

namespace SelbeLia.Controllers.Services.ConfigurationService.VMInfo
{
    public partial class ReportVMInfo
    {
        /// <summary>
        /// Adds the reports of one report folder under the "Reports" root: the name carries the object's path prefix, the
        /// file is the template that CreateConfig writes to cfg/templates (report name, transliterated, ".json").
        /// </summary>
        private static void AddReports(VMInformation vmInfo, ItemInstance reports, VMFolderInfo root, string namePrefix, long objectId)
        {
            foreach (var report in reports.GetUngrouppedChildElements(ReportTypes.Report, true))
            {
                var name = report.FindPropertyValue(ReportProperties.ReportName) as string;
                if (string.IsNullOrEmpty(name))
                    name = report.DisplayName;
                vmInfo.AddChildVMInfo(root, new VMReportInfo
                {
                    Name = namePrefix + report.DisplayName,
                    ID = report.Id,
                    Type = VMInfoTypes.ReportType,
                    FileName = Transliter.TransliteChars(Path.GetFileName(name + ".json")),
                    ObjectId = objectId
                });
            }
        }
    }
}
