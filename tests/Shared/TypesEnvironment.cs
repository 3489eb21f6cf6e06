using System;
using System.Diagnostics;
using System.IO;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;

namespace TestSupport
{
    /// <summary>
    /// Shared by the test projects that load the shipped type configuration (linked into each): starts it as the IDE
    /// does at start, and makes new projects and stores in new temporary folders.
    /// </summary>
    internal static class TypesEnvironment
    {
        /// <summary>
        /// The system services and the type configuration of the core assembly's folder (Config\Types with the parts'
        /// type files beside it), after the X display (XDisplay.Start) and beforeServices.
        /// </summary>
        public static void Start(int displayBase, Action beforeServices = null)
        {
            XDisplay.Start(displayBase);
            if (beforeServices != null)
                beforeServices();
            SystemServices.Init();
            TypesManager.InitInstance(new[] { PathUtils.GetAssemblyDirectory(typeof(TypesManager)) });
        }

        public static void Stop()
        {
            TypesManager.UnloadInstance();
            SystemServices.DisposeInstance();
            XDisplay.Stop();
        }

        /// <summary>
        /// A new folder named prefix + a random name in the temporary folder
        /// </summary>
        public static string NewFolder(string prefix)
        {
            var folder = Path.Combine(Path.GetTempPath(), prefix + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A new project of the template (the default one when none is given) in the XML store, in a new folder
        /// </summary>
        public static ProjectInstance CreateProject(string prefix, out string folder, ProjectTemplateType template = null)
        {
            folder = NewFolder(prefix);
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            return store.CreateProject(template ?? TypesManager.Instance.DefaultProjectTemplate);
        }

        /// <summary>
        /// A Firebird store of the project name in folder, which the server (user firebird) may write to
        /// </summary>
        public static StoreService NewFirebirdStore(string folder, string name)
        {
            Directory.CreateDirectory(Path.Combine(folder, name));
            Process.Start("chmod", "-R 777 \"" + folder + "\"").WaitForExit();
            var store = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, name);
            return store;
        }
    }
}
