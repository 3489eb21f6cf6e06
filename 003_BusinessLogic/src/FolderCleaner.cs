/*
 * Deletes the files in one folder whose last access is older than a set age, and for each deleted
 * .html file also removes a matching .files folder. Check is meant to be called again and again,
 * and it rescans at most once per third of that age.
 */
using System;
using System.IO;

namespace BusinessLogic
{
    public class FolderCleaner
    {
            private string _folder;
            private TimeSpan _timeOfCheaking;
            private DateTime _lastCheaking;

            public FolderCleaner(string folder, TimeSpan time)
            {
                _timeOfCheaking = time;
                _folder = folder;
                _lastCheaking = new DateTime(0);
            }

            public void Check()
            {
                // With an age of 30 minutes, a rescan happens only after at least 10 minutes since
                // the last one; the zero start time makes the first call always scan.
                long timeDif = DateTime.Now.Ticks - _lastCheaking.Ticks;
                if (_timeOfCheaking.Ticks / 3 > timeDif) 
                    return;

                // Set before the folder test, so a missing folder is also retried only after the
                // throttle interval.
                _lastCheaking = new DateTime(DateTime.Now.Ticks);

                DirectoryInfo dir = new DirectoryInfo(_folder);
                if (!dir.Exists) 
                    return;

                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    // A failure on one file, such as a locked file, is swallowed so the other
                    // files are still processed.
                    try
                    {
                        if (DateTime.Now.Ticks - file.LastAccessTime.Ticks > _timeOfCheaking.Ticks)
                        {
                            file.Delete();
                            if (file.Extension.ToLower() == ".html")
                            {
                                // A name split into A_B_C_D_E_F gives the folder "C D_E_F.files",
                                // the same date-space-time shape CreateContent gives its file
                                // names; names with fewer than six parts are skipped.
                                string[] parts = Path.GetFileNameWithoutExtension(file.Name).Split('_');
                                if (parts.Length < 6) 
                                    continue;
                                string fileFolder = string.Format("{0} {1}_{2}_{3}", parts[2], parts[3], parts[4], parts[5]);
                                DirectoryInfo fileDir = new DirectoryInfo(Path.Combine(file.DirectoryName, fileFolder) + ".files");
                                if (fileDir.Exists)
                                    fileDir.Delete(true);
                            }
                        }
                    }
                    catch {}
                }
            }
    }
}
