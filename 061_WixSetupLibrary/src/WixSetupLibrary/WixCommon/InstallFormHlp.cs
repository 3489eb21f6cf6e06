/*
 * Holds one item's Name, file path and installed flag; the constructor only copies its three
 * arguments.
 */
namespace WixSetupLibrary.WixCommon
{
    public class InstallFormHlp
    {
        public Name Name;
        public string FullPath;
        public bool IsInstalled;

        public InstallFormHlp(Name name, string fullPath, bool isInstalled)
        {
            this.Name = name;
            FullPath = fullPath;
            IsInstalled = isInstalled;
        }
    }
}
