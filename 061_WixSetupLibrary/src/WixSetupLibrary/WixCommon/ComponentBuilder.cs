/*
 * Describes an install component by name and target path, together with the source folders whose
 * files feed it. Each DynFolder pairs a source directory with an exclusion string.
 */
using System.Collections.Generic;
using System.Linq;
using WixSharp;

namespace WixSetupLibrary.WixCommon
{
    public class Component
    {
        public Component(string componentName, string installPath)
        {
            ComponentName = componentName;
            InstallPath = installPath;
        }

        
        public string ComponentName;
        public string InstallPath;
        public DynFolder[] DynFolders
        {
            get
            {
                return _dynFolders.ToArray();
            }
            // Assigning appends to the existing list instead of replacing it, so two assignments
            // accumulate. The getter returns a new array, so edits to that array leave the list
            // unchanged.
            set
            {
                _dynFolders.AddRange(value);
            }
        }//Папки,из которых будут добавлены компоненты

        readonly List<DynFolder> _dynFolders = new List<DynFolder>();
            
    }

    public class DynFolder
    {
        private string _excludeFiles;
        private string _installFolders;

        public DynFolder(string installFolder, string excludeFiles)
        {
            _installFolders = installFolder;
            _excludeFiles = excludeFiles;
        }

        public string ExludeFiles
        {
            get
            {
                return _excludeFiles;
            }
            set
            {
                _excludeFiles = value;
            }
        }
        /// <summary>
        /// Backed by the installFolder constructor argument.
        /// </summary>
        public string SourceDir
        {
            get
            {
                return _installFolders;
            }
            set
            {
                _installFolders = value;
            }
        }
    }
}
