/*
 * Maintenance scripts, hosted in a test class, that open stored projects and libraries through
 * StoreService and rewrite them. They export the main library, copy chosen properties from an
 * older HMI library onto the current one, resave projects, and move translation strings in and out
 * of ResX files. Most helpers follow the same order: open the project, RequestAllItems, walk every
 * item inside one transaction, commit, then save. A read-only store is exported over its own
 * folder instead of being saved. MyClassInitialize has to run first, because every script depends
 * on TestUtils and TypesManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.DbStore.Services.Store.FirebirdStore;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Common;
using AlvaVio.Framework.Core.Services.Store.RecentProjects;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library.LanguageService;
using AlvaVio.Library.Linq;
using System.IO;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using SchemeTypes = SelbeLia.Scheme.Common.SchemeTypes;
using CommonTypes = AlvaVio.Framework.Core.Common.CommonTypes;
using ViewTypes = SelbeLia.View.Common.ViewTypes;
using AlvaVio.Framework.DbStore.Services.Item.Library;

namespace AlvaVio.Framework.Tests.Scripts
{
    [TestClass]
    public class CreateProjectTemplates
    {
        #region constants

        /// <summary>
        /// TfsHomeDir is the root handed to CreateProjectTools.UpdateProjectsAndTemplatesEx. The
        /// other constants are the folders where projects are found, or where exported libraries
        /// are written.
        /// </summary>
        private const string TfsHomeDir = @"c:\MS4\Main\Source\";
        private const string LibsLocation = @"c:\Users\Public\Documents\MasterPLC\Libraries";
        private const string ProjectsLocation = @"c:\Users\Public\Documents\MasterPLC\Projects";
        private const string LibTargetLocation = @"c:\MS4\Main\Source\AlvaVio.Framework\Setup\Russian\Deploy\MasterPLC\Configs\MasterPLC\Config\Library";
        private const string TestProjectsLocation = @"c:\MS4\Main\Source\AlvaVio.Framework\Tests\AlvaVio.Framework.Tests\TestProjects";

        #endregion constants 


        #region init

        /// <summary>
        /// Runs once before anything else in the class, so GetStoreService and
        /// TypesManager.Instance are ready when a script uses them.
        /// </summary>
        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        {
            //скрипт может запускаться на простом сервере без installkey
            TestUtils.InitTests(null);
        }

        #endregion init

        #region script

        //запускать только после сборки # 1
        public void UpdateProjectsAndTemplates1()
        {
            // The child domain uses this assembly's folder as its base directory, so it can
            // resolve the same assemblies this code loads.
            string baseDirectory = Path.GetDirectoryName(typeof(CreateProjectTemplates).Assembly.Location);
            // The update runs in a separate AppDomain, and that domain is unloaded at the end
            // together with everything it loaded.
            AppDomain appDomain = AppDomain.CreateDomain("AlvaVio.BuildTask.CallNetObject", null, baseDirectory, "", false);
            // DoCallBack runs the static CallBackDelegate inside the new domain. Because the
            // callback is static, no instance of this class has to cross the domain boundary.
            appDomain.DoCallBack(CallBackDelegate);

            // The callback always stores "Result": an empty string on success and "Error: ..."
            // otherwise. A null value therefore only means nothing has been stored yet, and the
            // check repeats every second until a value appears.
            while (appDomain.GetData("Result") == null)
            {
                Thread.Sleep(1000);
            }

            // The result must be read before Unload, because the domain's data is gone after that.
            string error = (string)appDomain.GetData("Result");
            AppDomain.Unload(appDomain);
        }

        /// <summary>
        /// Runs in the child domain and reports through that domain's "Result" slot, which the
        /// parent polls.
        /// </summary>
        private static void CallBackDelegate()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            try
            {
                Exception threadError = null;
                // A dedicated thread is used so its apartment state can be set to STA.
                // SetApartmentState has to be called before Start, otherwise it throws.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        CreateProjectTools.UpdateProjectsAndTemplatesEx(TfsHomeDir, false, 1);
                    }
                    catch (Exception threadEx)
                    {
                        // The exception is captured instead of rethrown, so the thread can end
                        // normally and Join returns. After Join, the outer code reads this
                        // variable.
                        threadError = threadEx;
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
                // An empty string, not null, marks success, so the poll loop in
                // UpdateProjectsAndTemplates1 can tell "finished" apart from "not finished".
                currentDomain.SetData("Result", threadError == null ? "" : "Error: " + threadError);
            }
            catch (Exception ex)
            {
                // An exception thrown on the STA thread is reported through threadError; only failures in
                // starting or joining the thread reach this handler.
                currentDomain.SetData("Result", "Error: " + ex);
            }
        }

        public void ScriptExportMainLibrary()
        {
            // With isLibrary true and clearHistory false, ExportProject never opens the project.
            // It only compacts the library and exports it, overwriting, into LibTargetLocation.
            ExportProject("MainLibrary", LibTargetLocation, false, true);
        }
  
        public void UpdateHMILibrary()
        {
            // HMI_old is the source of values and HMI is the target. Items in the two projects are
            // matched by equal Id.
            StoreService oldStoreService = TestUtils.GetStoreService();
            oldStoreService.SetLocationByProjectName(LibsLocation, "HMI_old");
            ProjectInstance oldProject = oldStoreService.OpenProject(null);
            // Loads every item of the old project, so the cache lookup in the walk below can find
            // them.
            oldProject.RequestAllItems(true);

            StoreService storeService = TestUtils.GetStoreService();
            storeService.SetLocationByProjectName(LibsLocation, "HMI");
            ProjectInstance project = storeService.OpenProject(null);

            var syncProps = new[] { CommonProperties.DisplayName, CommonProperties.Category, CommonProperties.Comment, SchemeProperties.InitialValue, SchemeProperties.VarValueLocalizable};
            // For each property, looks up a type named TypeName + "@en". GetNonNull drops names
            // that are not registered, so this array can be shorter than syncProps. For example,
            // if only DisplayName@en and Comment@en exist, two extra properties are synced.
            var syncLocProps = syncProps.Select(p => TypesManager.Instance.TryGetType<PropertyType>(TypeKind.Property, p.TypeName + "@en")).GetNonNull().ToArray();

            // All edits go into one undo transaction. It is committed before the project is saved.
            using (var transaction = project.ActionManager.CreateTransaction("Корректировка проекта"))
            {
                project.RootItem.NavigateChilds(item =>
                {
                    // A current item with no counterpart in the old project is left unchanged.
                    var oldItem = oldProject.TryGetItemByIdFromCache(item.Id);
                    if (oldItem != null)
                    {
                        foreach (var prop in syncProps.Concat(syncLocProps))
                        {
                            var oldProp = oldItem.FindProperty(prop, false);
                            var currProp = item.FindProperty(prop, false);
                            // A value is copied only when the old item has the property and it
                            // differs from the current one. A property missing on the old item
                            // never clears the current value.
                            if (oldProp != null && !Equals(currProp, oldProp))
                            {
                                item.SetProperty(prop, oldProp.Value);
                            }
                        }
                    }
                });
                transaction.Commit();
            }

            // Saved after the commit. Both projects are then disposed, since each was opened
            // separately.
            project.StoreProjectService.SaveProject();
            project.Dispose();
            oldProject.Dispose();
        }


        public void ResaveTestProjects()
        {
            // At most four projects are resaved at the same time.
            ParallelOptions parallelOptions = new ParallelOptions()
            {
                MaxDegreeOfParallelism = 4
            };

            var projects = TestUtils.GetStoreService().ScanExistingProjects(TestProjectsLocation);

            // Each iteration works on its own project and the lambda shares no state, so the calls
            // can overlap. ResaveProject gets false here, while ResaveLibsAndDeleteHistory passes
            // true.
            Parallel.ForEach(projects, parallelOptions, (info) =>
            {
                CreateProjectTools.ResaveProject(info.ProjectName, info.ProjectLocation, false);
            });
        }

        public void ResaveLibsAndDeleteHistory()
        {
            // Only projects named "Динамизация" are resaved. Every other project found in
            // ProjectsLocation is skipped.
            foreach (var info in TestUtils.GetStoreService().ScanExistingProjects(ProjectsLocation).Where(info => info.ProjectName == "Динамизация"))
            {
                CreateProjectTools.ResaveProject(info.ProjectName, info.ProjectLocation, true);
            }
        }

        public void ExportProjectLocalizedResources()
        {
            // Writes the loc_, nonloc_ and ref_ ResX files for the HMI project stored in
            // LibTargetLocation.
            ExtractProjectResources(new ProjectInfo("HMI", LibTargetLocation, CommonStores.FirebirdStore));
        }

        public void MoveResourcesFromEnToRuTest()
        {
            // Each project found in LibTargetLocation is opened, changed and saved one after
            // another.
            var projects = TestUtils.GetStoreService().ScanExistingProjects(LibTargetLocation);

            foreach (var info in projects)
            {
                MoveResourcesFromEnToRu(info);
            }
        }


        public void CorrectProjectResources()
        {
            // Of the projects in LibTargetLocation, only the one named HMI is corrected.
            var projects = TestUtils.GetStoreService().ScanExistingProjects(LibTargetLocation).Where(info => info.ProjectName == "HMI");

            foreach (var info in projects)
            {
                CorrectProjectResources(info);
            }
        }
        #endregion script

        public void ImportProjectLocalizedResources()
        {
            // Reads in_HMI.resx from the ProjectLocalization folder and writes the translations it
            // contains into the HMI project.
            ImportProjectResources(new ProjectInfo("HMI", LibTargetLocation, CommonStores.FirebirdStore));
        }


        #region helper methods

        private static void ExtractProjectResources(ProjectInfo info)
        {
            // Takes the localizable property types that have no NonLocalizedPropertyType. Their
            // LocalizedPropertyType holds the translated value that the walk reads.
            List<PropertyType> localizedProps = TypesManager.Instance.PropertyTypes.Where(type => type.Localizable != PropertyType.LocalizableType.None && type.NonLocalizedPropertyType == null).ToList();
            // ImportProjectResources reads its input from this same folder. CreateDirectory does
            // nothing if the folder already exists.
            string outputPath = Path.Combine(EnvironmentHlp.GetStorage(EnvironmentStorages.CommonAppData), @"AlvaVio\MasterPLC", "ProjectLocalization");
            Directory.CreateDirectory(outputPath);

            using (var project = info.StoreInstance.StoreService.OpenProject(null))
            {
                using (ResXResourceWriter rwLocilized = new ResXResourceWriter(Path.Combine(outputPath, "loc_" + info.ProjectName + ".resx")))
                using (ResXResourceWriter rwNonLocilized = new ResXResourceWriter(Path.Combine(outputPath, "nonloc_" + info.ProjectName + ".resx")))
                using (ResXResourceWriter rwRef = new ResXResourceWriter(Path.Combine(outputPath, "ref_" + info.ProjectName + ".resx")))
                {
                    project.RequestAllItems(true);
                    // Holds the upper-cased texts already written to the nonloc file. A text is
                    // therefore written once per project, ignoring case, and the first item that
                    // has it supplies the key and comment.
                    var addedRes = new HashSet<string>();
                    var includedLibs = project.RootItem.FindChildByRefName("LibraryRoot");
                    project.RootItem.NavigateChilds(item =>
                    {
                        if (includedLibs != null && includedLibs.IsChild(item))
                        {
                            //не локализуем символы в включенных библиотеках
                            return;
                        }

                        // These item kinds are never exported. ImportProjectResources applies the
                        // same filter, and the two must stay in step so that imported keys match
                        // exported ones.
                        if (item.ItemType.Is(SchemeTypes.Enum) ||
                            item.ItemType.Is(SchemeTypes.EnumValue) ||
                            item.ItemType.Is(SchemeTypes.StructField) ||
                            item.ItemType.Is(ViewTypes.ViewConnection) ||
                            item.ItemType.Is(SchemeTypes.ProgramVar) && item.FindParent(new[] { SchemeTypes.ProgramST, SchemeTypes.FunctionST, SchemeTypes.FunctionBlockST }) != null)
                        {
                            return;
                        }

                        var refName = item.RefName;
                        // The ref file lists every non-ASCII RefName, keyed by the item's Id, with
                        // FullNameWithIdType as the comment.
                        if (refName != null && !refName.IsASCII())
                        {
                            ResXDataNode resNode = new ResXDataNode(item.Id.ToString(), refName);
                            resNode.Comment = item.FullNameWithIdType;
                            rwRef.AddResource(resNode);
                        }

                        // Each localizable property goes to at most one file. An ASCII translation
                        // goes to loc under the key "Id.TypeName". Otherwise a non-ASCII neutral
                        // value goes to nonloc. Failing that, a non-ASCII translation goes to
                        // nonloc.
                        foreach (var prop in localizedProps)
                        {
                            if (item.IsLocalizableProperty(prop))
                            {
                                var loc = item.FindPropertyValue<string>(prop.LocalizedPropertyType);
                                var nloc = item.FindProperty(prop);
                                if (loc != null && loc.IsASCII())
                                {
                                    ResXDataNode resNode = new ResXDataNode(item.Id.ToString() + "." + prop.TypeName, loc);
                                    resNode.Comment = item.FullNameWithIdType + "/" + item.RefName;
                                    rwLocilized.AddResource(resNode);
                                }
                                else if (nloc != null && !((string)nloc.Value).IsASCII())
                                {
                                    var nlocStr = (string)nloc.Value;
                                    if (addedRes.Add(nlocStr.ToUpper()))
                                    {
                                        // The nonloc key is the text after ReplaceWhitespaces,
                                        // then "/", then the item's RefName. The importer cuts
                                        // everything from the last "/" onward and upper-cases the
                                        // rest. If the text becomes "ABC_D" and RefName is
                                        // "Pump1", the key is "ABC_D/Pump1", and the lookup uses
                                        // "ABC_D".
                                        ResXDataNode resNode = new ResXDataNode(AlvaVio.Library.LanguageService.Transliter.ReplaceWhitespaces(nlocStr) + "/" + item.RefName, nlocStr);
                                        resNode.Comment = item.FullNameWithIdType + "/" + item.RefName;
                                        rwNonLocilized.AddResource(resNode);
                                    }
                                }
                                else if (!loc.IsASCII() && addedRes.Add(loc.ToUpper()))
                                {
                                    ResXDataNode resNode = new ResXDataNode(AlvaVio.Library.LanguageService.Transliter.ReplaceWhitespaces(loc) + "/" + item.RefName, loc);
                                    resNode.Comment = item.FullNameWithIdType + "/" + item.RefName;
                                    rwNonLocilized.AddResource(resNode);
                                }
                            }
                        }
                    });
                }
            }
        }

        private static void ImportProjectResources(ProjectInfo info)
        {
            // Uses the same property-type selection as ExtractProjectResources, so every property
            // written out can be found again.
            List<PropertyType> localizedProps = TypesManager.Instance.PropertyTypes.Where(type => type.Localizable != PropertyType.LocalizableType.None && type.NonLocalizedPropertyType == null).ToList();
            string folderPath = Path.Combine(EnvironmentHlp.GetStorage(EnvironmentStorages.CommonAppData), @"AlvaVio\MasterPLC", "ProjectLocalization");
            string inpuPath = Path.Combine(folderPath, "in_" + info.ProjectName + ".resx");
            // Without an in_ file the method returns without opening the project.
            if (!File.Exists(inpuPath))
                return;
            Directory.CreateDirectory(folderPath);

            StoreService storeService = info.StoreInstance.StoreService;
            // A direct cast, so the store must be a FirebirdStoreService or an
            // InvalidCastException is thrown. FileNameZip is used later to clear the read-only
            // flag.
            string file = ((FirebirdStoreService)storeService).FileNameZip;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            using (ResXResourceReader reader = new ResXResourceReader(inpuPath))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    // Every key must contain "/", because with no "/" LastIndexOf returns -1 and
                    // Substring throws. For example, "abc_d/Pump1" maps to "ABC_D". When two keys
                    // share a prefix, the later entry replaces the earlier one.
                    int ind = entry.Key.ToString().LastIndexOf('/');
                    dict[entry.Key.ToString().Substring(0, ind).ToUpper()] = entry.Value.ToString();
                }
            }

            // Both sets are filled during the walk and traced at the end. The first collects texts
            // with no translation in the file. The second collects translations that were not
            // applied because they are non-ASCII.
            var unlocalizedProps = new HashSet<string>();
            var nonAskiiProps = new HashSet<string>();

            using (var project = storeService.OpenProject(null))
            {
                var includedLibs = project.RootItem.FindChildByRefName("LibraryRoot");

                project.RequestAllItems(true);

                using (var transaction = project.ActionManager.CreateTransaction("Обновление локализованных свойств"))
                {
                    project.RootItem.NavigateChilds(item =>
                    {
                        if (includedLibs != null && includedLibs.IsChild(item))
                        {
                            //не локализуем символы в включенных библиотеках
                            return;
                        }

                        if (item.ItemType.Is(SchemeTypes.Enum) ||
                            item.ItemType.Is(SchemeTypes.EnumValue) ||
                            item.ItemType.Is(SchemeTypes.StructField) ||
                            item.ItemType.Is(ViewTypes.ViewConnection) ||
                            item.ItemType.Is(SchemeTypes.ProgramVar) && item.FindParent(new[] { SchemeTypes.ProgramST, SchemeTypes.FunctionST, SchemeTypes.FunctionBlockST }) != null)
                        {
                            return;
                        }

                        foreach (var prop in localizedProps)
                        {
                            if (item.IsLocalizableProperty(prop))
                            {
                                // When a neutral value exists, it is turned into a key the same
                                // way the export built it. The key is compared with the current
                                // translation, norm.
                                var prevValue = item.FindProperty(prop);
                                if (prevValue != null)
                                {
                                    string val = AlvaVio.Library.LanguageService.Transliter.ReplaceWhitespaces((string)prevValue.Value).ToUpper();
                                    string norm = item.FindPropertyValue<string>(prop.LocalizedPropertyType);
                                    string res;
                                    if (!dict.TryGetValue(val, out res))
                                    {
                                        // A missing translation is reported only when the key, the
                                        // raw value and the existing translation are all
                                        // non-ASCII. Items that already have an ASCII translation
                                        // are not reported.
                                        if (!val.IsASCII() && !prevValue.Value.ToString().IsASCII() && (norm == null || !norm.IsASCII()))
                                            unlocalizedProps.Add(val);
                                    }
                                    else if (norm != res)
                                    {
                                        if (!res.IsASCII())
                                        {
                                            nonAskiiProps.Add(val + "/" + res);
                                        }
                                        else
                                        {
                                            item.SetProperty(prop.LocalizedPropertyType, res);
                                        }
                                    }
                                }
                                else
                                {
                                    // With no neutral value, a non-ASCII translation itself serves
                                    // as the key. This mirrors the third export branch.
                                    var asciiProp = item.FindPropertyValue<string>(prop.LocalizedPropertyType);
                                    if (asciiProp != null && !asciiProp.IsASCII())
                                    {
                                        var val = AlvaVio.Library.LanguageService.Transliter.ReplaceWhitespaces(asciiProp).ToUpper();
                                        string res;
                                        if (!dict.TryGetValue(val, out res))
                                        {
                                            unlocalizedProps.Add(val);
                                        }
                                        else if (asciiProp != res)
                                        {
                                            if (!res.IsASCII())
                                            {
                                                nonAskiiProps.Add(val + "/" + res);
                                            }
                                            else
                                            {
                                                item.SetProperty(prop.LocalizedPropertyType, res);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    });

                    transaction.Commit();
                }
                // A read-only store cannot be saved in place. The file's read-only flag is
                // cleared, and the project is exported with Overwrite into the folder it came
                // from.
                if (storeService.OpenedAsReadOnly)
                {
                    FileHlp.RemoveReadonly(file);
                    storeService.ExportProject(Path.GetDirectoryName(file), StoreService.ExportProjectFlags.Overwrite);
                }
                else
                {
                    storeService.SaveProject();
                }
            }
            
            // The lists are traced only when they are non-empty, one entry per line.
            if (unlocalizedProps.Count > 0)
                TimedTrace.WriteTimed(unlocalizedProps.GetArrayString(0, "\n"));
            if (nonAskiiProps.Count > 0)
                TimedTrace.WriteTimed(nonAskiiProps.GetArrayString(0, "\n"));
        }

        private static void MoveResourcesFromEnToRu(ProjectInfo info)
        {
            // Unlike the other helpers, this takes the localized property variants, the ones that
            // do have a NonLocalizedPropertyType.
            List<PropertyType> localizedProps = TypesManager.Instance.PropertyTypes.Where(type => type.Localizable != PropertyType.LocalizableType.None && type.NonLocalizedPropertyType != null).ToList();

            StoreService storeService = info.StoreInstance.StoreService;
            string file = ((FirebirdStoreService)storeService).FileNameZip;
            using (var project = storeService.OpenProject(null))
            {
                var includedLibs = project.RootItem.FindChildByRefName("LibraryRoot");
                var includedLibsChannels = project.RootItem.FindChildByRefName("LibraryRoot/Channel Library");
                project.RequestAllItems(true);

                using (var transaction = project.ActionManager.CreateTransaction("Обновление локализованных имен"))
                {
                    project.RootItem.NavigateChilds(item =>
                    {
                        // Items under LibraryRoot are skipped, except those under
                        // "LibraryRoot/Channel Library", which are processed.
                        if (includedLibs != null && includedLibs.IsChild(item))
                        {
                            if (includedLibsChannels == null || !includedLibsChannels.IsChild(item))
                                return;
                        }

                        foreach (var prop in localizedProps)
                        {
                            var prevValue = item.FindProperty(prop);
                            if (prevValue != null)
                            {
                                var oldLoc = item.FindProperty(prop.NonLocalizedPropertyType);
                                object old = oldLoc == null ? null : oldLoc.Value;
                                object val = prevValue.Value;
                                // The localized value is always cleared and then copied into the
                                // non-localized property if the two differ. With localized "B" and
                                // non-localized "A", the result is no localized value and "B" in
                                // the non-localized property. With "A" and "A", only the clear
                                // happens.
                                item.SetPropertyInternal(prop, null, -1, true, true);
                                if (!Equals(old, val))
                                {
                                    item.SetPropertyInternal(prop.NonLocalizedPropertyType, val, -1, true, true);
                                }
                            }
                        }
                    });

                    transaction.Commit();
                }
                if (storeService.OpenedAsReadOnly)
                {
                    FileHlp.RemoveReadonly(file);
                    storeService.ExportProject(Path.GetDirectoryName(file), StoreService.ExportProjectFlags.Overwrite);
                }
                else
                {
                    storeService.SaveProject();
                }
            }
        }

        private static void CorrectProjectResources(ProjectInfo info)
        {
            // First throws if no type matches. The match is the localizable property type whose
            // neutral type is DisplayName, other than DisplayName itself.
            var localizedNameProp = TypesManager.Instance.PropertyTypes.First(type => type.Localizable != PropertyType.LocalizableType.None && type.NeutralPropertyType == CommonProperties.DisplayName && type != CommonProperties.DisplayName);

            StoreService storeService = info.StoreInstance.StoreService;
            string file = ((FirebirdStoreService)storeService).FileNameZip;

            // Set from inside the walk callback. Read after the commit to decide whether anything
            // needs saving.
            bool hasChanges = false;

            using (var project = storeService.OpenProject(null))
            {
                var includedLibs = project.RootItem.FindChildByRefName("LibraryRoot");
                project.RequestAllItems(true);

                using (var transaction = project.ActionManager.CreateTransaction("Обновление локализованных значений перечисления"))
                {
                    // The callback returns false for items under LibraryRoot and true for all
                    // others.
                    project.RootItem.NavigateChildsWithCondition(item =>
                    {
                        if (includedLibs != null && includedLibs.IsChild(item))
                        {
                            return false;
                        }
                        if (item.ItemType.Is(SchemeTypes.EnumValue))
                        {
                            var nonLoc = item.FindProperty(localizedNameProp);
                            // An enum value whose localized name is already ASCII is left alone.
                            if (nonLoc != null && nonLoc.Value.ToString().IsASCII())
                                return true;
                            var loc = item.FindProperty(localizedNameProp.NonLocalizedPropertyType);
                            var val = loc == null ? null : loc.Value;
                            string refname = item.RefName;
                            // If the non-localized name differs from RefName, the localized name
                            // is set to RefName. With non-localized "X" and RefName "Y", the
                            // localized name becomes "Y". If they are equal, nothing changes.
                            if (!Equals(val, refname))
                            {
                                item.SetPropertyInternal(localizedNameProp, refname, -1, true, true);
                                hasChanges = true;
                            }
                        }
                        return true;
                    });

                    transaction.Commit();
                }
                // The transaction is always committed, but the project is saved or exported only
                // when at least one enum value changed.
                if (hasChanges)
                {
                    if (storeService.OpenedAsReadOnly)
                    {
                        FileHlp.RemoveReadonly(file);
                        storeService.ExportProject(Path.GetDirectoryName(file), StoreService.ExportProjectFlags.Overwrite);
                    }
                    else
                    {
                        storeService.SaveProject();
                    }
                }
            }
        }

        private void ExportProject(string projectName, string targetPath, bool clearHistory = false, bool isLibrary = false)
        {
            StoreService storeService = TestUtils.GetStoreService();
            // Libraries are looked up in LibsLocation and other projects in ProjectsLocation, by
            // name.
            storeService.SetLocationByProjectName(isLibrary? LibsLocation : ProjectsLocation, projectName);

            // The project is opened only when there is work inside it: refreshing library
            // references for a non-library, or clearing history.
            if (!isLibrary || clearHistory)
            {
                using (var project = storeService.OpenProject(null))
                {
                    if (!isLibrary)
                    {
                        //обновляем библиотеки
                        foreach (var lib in project.RootItem.FindChildByRefName("LibraryRoot").Childs)
                        {
                            var libRefService = lib.GetService<LibraryReferenceService>();
                            string reason;
                            if (libRefService != null && libRefService.NeedRefresh(out reason))
                            {
                                libRefService.RefreshLibrary(false);
                            }
                        }
                    }

                    if (clearHistory)
                    {
                        storeService.StoreInstance.GetService<DbStoreVersionControlService>().ClearTransactionsInfo(0, long.MaxValue, true);
                    }
                    // Saved before compacting and exporting, so the exported copy includes the
                    // refreshed libraries and the cleared history.
                    project.StoreProjectService.SaveProject();
                }
            }
            // Compaction and export happen on every call, even when the project was never opened,
            // as in ScriptExportMainLibrary. Overwrite replaces an existing copy in targetPath.
            storeService.CompactProject();
            storeService.ExportProject(targetPath, StoreService.ExportProjectFlags.Overwrite);
        }


        #endregion helper methods
    }
}
