/*
 * Tests whether a work folder is usable. The path must be non-blank, it is resolved to a full path
 * against the current directory, and the directory must exist. Write access to it must also fall
 * within the current AppDomain's permission set. Any exception, such as one from an invalid path,
 * gives false instead of propagating.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Permissions;

namespace SoltaRio.Shared.CommonSettings.Common
{
    public class WorkFolderHelper
    {
        public static bool CheckWorkFolder(string workFolder)
        {
            if (string.IsNullOrWhiteSpace(workFolder))
                return false;

            try
            {
                //relative path se prevede na full
                var fullPath = Path.GetFullPath(workFolder);

                //validation

                //existuje adresar?
                if (Directory.Exists(fullPath) == false)
                    return false;

                //ma config pravo na zapis do workFolder?
                var permissions = new PermissionSet(PermissionState.None);
                var writePermission = new FileIOPermission(FileIOPermissionAccess.Write, fullPath);

                permissions.AddPermission(writePermission);

                // Returns false when the requested write permission is not covered by the
                // permissions the domain grants.
                if (!(permissions.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet)))
                    return false;

                //ok, da se

                return true; 
            }
            catch
            {
                return false;
            }
            
        }
    }
}
