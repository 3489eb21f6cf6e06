/*
 * Asks the first discovered editor service to prepare error-report data in a temporary folder,
 * then copies that folder into the report and deletes it. Any exception along the way is
 * swallowed, so a failure only leaves the report without this data.
 */
using System;
using System.ServiceModel;
using AlvaVio.Library;
using SoltaRio.Shared;
using SoltaRio.Shared.Dtos.Processes;
using SoltaRio.Shared.Interfaces;
using SoltaRio.Shared.Wcf;
using System.IO;
using System.ServiceModel.Description;
using SecurityMode = System.ServiceModel.SecurityMode;

namespace AlvaVio.Framework.Core.Services.Project.ErrorReporting
{
    public class ErrorReportingWcfHelper
    {
        public static void RequestWcfGenerate(string folder, bool isIncludeDump)
        {
            try
            {
                // CommonDocuments\AlvaVio\Temp\ plus the first four hex characters of a new GUID,
                // with a trailing backslash; the request tells the service to use this path.
                var tmpFolder = $@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments).TrimEnd('\\')}\AlvaVio\Temp\{Guid.NewGuid().ToString("N").Substring(0, 4)}\";

                var request = new ErrorReportWorkFolderRequest
                    {
                        Token = "", 
                        IsIncludeDump = isIncludeDump,
                        TmpFolderPath = tmpFolder
                    };

                ErrorReportWorkFolderResponse response = null;
                WcfDiscoveryHelper.UseFirstService<IWcfForProjectEditorService>(srv => 
                    { response = srv.GetWorkFolderForErrorReport(request); }); 

                // A null response, an empty folder name or a folder that does not exist each end
                // the method quietly, with nothing copied.
                if (response == null)
                    return;
                if (string.IsNullOrEmpty(response.TmpFolder))
                    return;
                if (!Directory.Exists(response.TmpFolder))
                    return;

                Copy(tmpFolder, folder);

                if (Directory.Exists(tmpFolder))
                    Directory.Delete(tmpFolder, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies recursively; File.Copy throws when a target file already exists, which ends the
        /// whole request and leaves the temporary folder in place.
        /// </summary>
        private static void Copy(string sourceDir, string targetDir)
        {
            Directory.CreateDirectory(targetDir);

            foreach (var file in Directory.GetFiles(sourceDir))
                File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)));

            foreach (var directory in Directory.GetDirectories(sourceDir))
                Copy(directory, Path.Combine(targetDir, Path.GetFileName(directory)));
        }
    }
}
