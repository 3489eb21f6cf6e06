/*
 * Loads add-ins from a folder of DLLs when constructed, then relays lifecycle calls to them. The
 * constructor fills the add-in list once. After that, each of the four public methods walks that
 * same list in load order and calls one IMS4DAddin method with the arguments it received. Failures
 * from loading or calling an add-in are logged through TimedTrace instead of propagating to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.Addins;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Addins
{
    public class AddinManager
    {
        private readonly string _addinsFolderPath;
        private readonly List<IMS4DAddin> _addins = new List<IMS4DAddin>();

        public AddinManager(string addinsFolderPath)
        {
            _addinsFolderPath = addinsFolderPath;
            // A missing folder is not an error. The manager is left with an empty list, and every
            // lifecycle method then returns at once.
            if (!Directory.Exists(_addinsFolderPath)) return;
            var dirInfo = new DirectoryInfo(_addinsFolderPath);
            // Only the top-level folder is searched, because GetFiles with just a pattern does not
            // recurse into subfolders.
            var fileInfos = dirInfo.GetFiles("*.dll");
            foreach (var fileInfo in fileInfos)
            {
                // One try covers a whole DLL. A load failure or a throwing constructor skips that
                // file's remaining types, but add-ins already added from it stay in the list.
                try
                {
                    var dllAssembly = Assembly.LoadFile(fileInfo.FullName);
                    foreach (var aType in dllAssembly.GetExportedTypes())
                    {
                        // GetInterfaces includes inherited interfaces, so subclasses of an add-in
                        // type match too. A matched type without a public parameterless
                        // constructor makes CreateInstance throw, which lands in the catch.
                        if (aType.GetInterfaces().Contains(typeof (IMS4DAddin)))
                        {
                            var addin = (IMS4DAddin) Activator.CreateInstance(aType);
                             _addins.Add(addin);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The file name goes to the log so the failing DLL can be identified.
                    TimedTrace.WriteException(e, new object[] {fileInfo.Name});
                }
            }
        }

        public void InitAll(IServiceProvider serviceProvider)
        {
            // An empty list, as left by a missing folder, makes this a no-op.
            if (_addins == null || _addins.Count == 0) return;
            foreach (var addin in _addins)
            {
                // Each add-in gets its own try, so an exception from one is logged and the loop
                // continues with the next.
                try
                {
                    addin.Init(serviceProvider);
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(e);
                }
                
            }
        }

        public void InitAllForProject(ProjectInstance projectInstance, IServiceProvider visualServices)
        {
            if (_addins == null || _addins.Count == 0) return;
            foreach (var addin in _addins)
            {
                try
                {
                    addin.InitProject(projectInstance, visualServices);
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(e);
                }

            }
        }
        
        public void CloseAllForProject()
        {
            if (_addins == null || _addins.Count == 0) return;
            foreach (var addin in _addins)
            {
                try
                {
                    addin.CloseProject();
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(e);
                }

            }
        }

        public void CloseAll()
        {
            if (_addins == null || _addins.Count == 0) return;
            foreach (var addin in _addins)
            {
                try
                {
                    addin.Close();
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(e);
                }
            }
        }
    }

}
