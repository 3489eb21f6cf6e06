/*
 * Resaves stored projects and library archives under a source tree, builds project template
 * archives, and generates large flag-grid test projects. The update runs in a fixed order: the
 * named base libraries are resaved one at a time in their listed order and each zipped database is
 * copied next to the running assembly. The remaining library projects are then handled in
 * parallel, then one template zip is built per listed type, and finally the demo projects are
 * resaved. The shared library cache is switched on for the whole run and flushed at the end.
 * ScriptCreate10000Flags builds projects whose views hold a square grid of text elements bound to
 * one toggling boolean, either laid out directly or nested in container views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentAssertions;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.DbStore.Services.Store.FirebirdStore;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.TestBase;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Library.Linq;
using ICSharpCode.SharpZipLib.Zip;
using SelbeLia.View;
using SelbeLia.View.Common;
using SelbeLia.View.Services;
using SelbeLia.View.UI.Services;
using SelbeLia.Scheme.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Tests.Scripts
{
    /// <summary>
    /// Holds no instance state; its static methods share SaveCacheService.BasePath and the
    /// OpenedProjectsCache settings set in UpdateProjectsAndTemplatesEx.
    /// </summary>
    public class CreateProjectTools
    {
        /// <summary>
        /// Relative to basePath; each template zip and its working project folder are created here.
        /// </summary>
        private const string TemplatesLocation =
            @"AlvaVio.Framework\AlvaVio.Framework.SelbeLia\MasterPLC\Config\Templates\ProjectTemplates\Firebird";

        /// <summary>
        /// Each folder is scanned for demo projects, which are resaved in place but not copied
        /// anywhere.
        /// </summary>
        public static string[] DemoTargetLocations =
        {
            @"AlvaVio.Framework\Setup\Russian\Deploy\Documents\MasterPLC\Demo",
            @"AlvaVio.Framework\Setup\Russian\Deploy\Documents\MasterHMI\Demo",
            @"AlvaVio.Framework\Setup\Russian\Deploy\Documents\MasterPLC_HMI\Demo"
        };

        /// <summary>
        /// Scanned first, so its projects join the demo list before the projects of
        /// DemoTargetLocations.
        /// </summary>
        public const string DemoLibrariesTargetLocation =
            @"AlvaVio.Framework\Setup\Russian\Deploy\Documents\MasterPLC\Libraries";

        /// <summary>
        /// Array position is the resave order of the base pass; names that the scan does not find
        /// are simply absent from that pass.
        /// </summary>
        private static readonly string[] StandartBaseLibs =
        {
            "MainLibrary",
            "HMI",
            "OSCAT",
            "BaseObjects",
            "PanelHMI"
        };

        /// <summary>
        /// Relative to basePath; every project found here is resaved and its zip copied to the
        /// binary library folder.
        /// </summary>
        private const string StandartLibsTargetLocation =
            @"AlvaVio.Framework\Setup\Russian\Deploy\MasterPLC\Configs\MasterPLC\Config\Library";

        /// <summary>
        /// Relative to the test assembly's directory, not to basePath.
        /// </summary>
        private const string StandartLibsTargetBinLocation = @"MasterPLC\Config\Library";

        /// <summary>
        /// Each read builds a new array; each type yields one template zip named after its
        /// TypeName.
        /// </summary>
        private static ProjectType[] UsedProjectTypes => new[]
        {
            SelbeLiaTypes.GeneralProject,
            SelbeLiaTypes.LibraryProject,
            SelbeLiaTypes.LibraryHMIProject,
            SelbeLiaTypes.HMIProject
        };

        private static ProjectTemplateType[] UsedProjectTemplates => new[]
                                                                     {
                                                                         SelbeLiaTypes.GeneralHMIProject
                                                                     };

        /// <summary>
        /// Runs the full update with history clearing and a parallelism of 1 on a new STA thread
        /// and blocks until it ends; a failure is logged there and rethrown on the caller's thread
        /// as InvalidOperationException with the original as InnerException.
        /// </summary>
        public static void UpdateProjectsAndTemplates(string basePath)
        {
            // Written only by the worker thread and read after Join, which makes the write visible
            // here.
            Exception lastException = null;

            var thread = new Thread(() =>
            {
                try
                {
                    UpdateProjectsAndTemplatesEx(basePath, true, 1);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);

                    lastException = ex;
                }
            });

            // Must precede Start, because the apartment state cannot be changed once the thread
            // runs.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();

            if (lastException != null)
            {
                throw new InvalidOperationException(lastException.Message, lastException);
            }
        }

        /// <summary>
        /// basePath must be the root that contains the AlvaVio.Framework folder tree, since every
        /// scan and template path is combined onto it.
        /// </summary>
        public static void UpdateProjectsAndTemplatesEx(string basePath, bool clearHistory, int maxDegreeOfParallelism)
        {

            TestUtils.InitTests();

            // Static settings shared by every resave below; the library cache is turned back off
            // only at the end of this method.
            SaveCacheService.BasePath = basePath;
            OpenedProjectsCache.EnableLibraryCache = true;

            // The STA scheduler gets the same thread count, so every parallel body runs on STA
            // threads; with 1, each loop runs its items one by one on a single STA worker.
            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = maxDegreeOfParallelism,
                TaskScheduler = new System.Threading.Tasks.Schedulers.StaTaskScheduler(maxDegreeOfParallelism)
            };

            var storeService = TestUtils.GetStoreService();

            // Materialized so the list can be filtered twice, once for base libraries and once
            // with Except for the rest.
            var projects =
                storeService.ScanExistingProjects(Path.Combine(basePath, StandartLibsTargetLocation)).ToArray();

            // The copy target sits beside the running assembly, e.g.
            // <bin>\MasterPLC\Config\Library.
            var targetLibDir = Path.Combine(Path.GetDirectoryName(typeof(CreateProjectTools).Assembly.Location),
                                            StandartLibsTargetBinLocation);

            Directory.CreateDirectory(targetLibDir);

            // Example: a scan returning OSCAT, Foo and MainLibrary yields MainLibrary then OSCAT
            // here, while Foo goes to the parallel pass.
            var baseLibProjects =
                projects
                    .Where(info => StandartBaseLibs.Contains(info.ProjectName))
                    .OrderBy(info => StandartBaseLibs.IndexOf(info.ProjectName)).ToList();

            // Sequential, so each base library is resaved and copied before the next one and
            // before any other project.
            foreach (var projectInfo in baseLibProjects)
            {
                ResaveProject(projectInfo.ProjectName, projectInfo.ProjectLocation, clearHistory);
                // The cast assumes a Firebird store; FileNameZip is read after the resave, so the
                // copy picks up the freshly exported archive.
                var source = ((FirebirdStoreService)projectInfo.StoreInstance.StoreService).FileNameZip;
                var dest = Path.Combine(targetLibDir, Path.GetFileName(source));

                // File.Copy with overwrite fails on a read-only destination, so the flag is
                // cleared first.
                FileHlp.RemoveReadonly(dest);

                File.Copy(source, dest, true);
            }

            // Every scanned project that is not a base library gets the same resave and copy, up
            // to maxDegreeOfParallelism at a time.
            Parallel.ForEach(projects.Except(baseLibProjects), parallelOptions,
                             info =>
                             {
                                 ResaveProject(info.ProjectName, info.ProjectLocation, clearHistory);

                                 var source = ((FirebirdStoreService)info.StoreInstance.StoreService).FileNameZip;
                                 var dest = Path.Combine(targetLibDir, Path.GetFileName(source));

                                 FileHlp.RemoveReadonly(dest);

                                 File.Copy(source, dest, true);
                             });

            // Templates are built only after all libraries have been resaved and copied.
            Parallel.ForEach(UsedProjectTemplates, parallelOptions, projectTemplate => { CreateProjectTemplate(projectTemplate, basePath); });

            Parallel.ForEach(UsedProjectTypes, parallelOptions, projectType => { CreateProjectTemplate(projectType, basePath); });

            // ToList gives a mutable list so AddRange can append the projects from each demo
            // folder.
            var demoProjects = storeService.ScanExistingProjects(
                Path.Combine(basePath, DemoLibrariesTargetLocation)).ToList();

            foreach (var targetLocation in DemoTargetLocations)
            {
                demoProjects.AddRange(storeService.ScanExistingProjects(
                Path.Combine(basePath, targetLocation)));
            }

            // Demo projects are only resaved; no archive is copied to the binary folder.
            Parallel.ForEach(demoProjects, parallelOptions,
                             info => { ResaveProject(info.ProjectName, info.ProjectLocation, clearHistory); });

            // Flushes the shared cache before disabling it, so cached library data is written out
            // while the cache is still enabled.
            OpenedProjectsCache.Instance.Flush();
            OpenedProjectsCache.EnableLibraryCache = false;
        }

        /// <summary>
        /// Creates a fresh project of the template type in a folder named after the type, saves it,
        /// wipes its history, compacts it, zips only its .fdb files into &lt;database name&gt;.zip
        /// in the templates folder, then deletes the working project; any failure is logged and
        /// rethrown with the type name in the message.
        /// </summary>
        private static void CreateProjectTemplate(ProjectTemplateType projectTemplate, string basePath)
        {
            try
            {
                var fbStoreService =
                    (FirebirdStoreService)CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();

                var targetProjLocation = Path.Combine(basePath, TemplatesLocation);

                fbStoreService.SetLocationByProjectName(targetProjLocation, projectTemplate.TypeName);

                var projectInstance = fbStoreService.CreateProject(projectTemplate,
                                                                   new Hashtable {{"IgnoreTemplates", true}});

                fbStoreService.SaveProject();
                // The range 0 to long.MaxValue covers every transaction id, so the archived
                // template carries no undo history.
                fbStoreService.StoreInstance.GetService<DbStoreVersionControlService>().ClearTransactionsInfo(0,
                                                                                                               long
                                                                                                                   .MaxValue,
                                                                                                               true);
                // The instance is disposed before compacting.
                projectInstance.Dispose();
                fbStoreService.CompactProject();

                // Example: a database file named GeneralHMIProject.fdb gives GeneralHMIProject.zip
                // directly in the templates folder.
                var zipFileName = Path.Combine(targetProjLocation, Path.GetFileNameWithoutExtension(fbStoreService.FileName) + ".zip");

                // Clears the read-only flag, then deletes any old archive so the zip below is
                // written fresh.
                FileHlp.RemoveReadonly(zipFileName);
                FileHlp.DeleteIfExists(zipFileName);

                var fzip = new FastZip();

                // FastZip recurses through the project location and keeps only paths that match
                // the regex filter, i.e. files ending in .fdb.
                fzip.CreateZip(zipFileName, fbStoreService.Location, true, "+\\.fdb$");
                // Only the archive remains once the working project is removed.
                fbStoreService.DeleteProject();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex, projectTemplate.TypeName, basePath);
                throw new InvalidOperationException(string.Format("Ошибка создания шаблона : {0} ({1})",
                                                                  projectTemplate.TypeName, ex.Message), ex);
            }
        }

        /// <summary>
        /// Same steps as the template overload, applied to a plain project type.
        /// </summary>
        private static void CreateProjectTemplate(ProjectType projectType, string basePath)
        {
            try
            {
                var fbStoreService =
                    (FirebirdStoreService)CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();

                var targetProjLocation = Path.Combine(basePath, TemplatesLocation);

                fbStoreService.SetLocationByProjectName(targetProjLocation, projectType.TypeName);

                var projectInstance = fbStoreService.CreateProject(projectType,
                                                                   new Hashtable { { "IgnoreTemplates", true } });

                fbStoreService.SaveProject();
                fbStoreService.StoreInstance.GetService<DbStoreVersionControlService>().ClearTransactionsInfo(0,
                                                                                                               long
                                                                                                                   .MaxValue,
                                                                                                               true);
                projectInstance.Dispose();
                fbStoreService.CompactProject();

                var zipFileName = Path.Combine(targetProjLocation, Path.GetFileNameWithoutExtension(fbStoreService.FileName) + ".zip");

                FileHlp.RemoveReadonly(zipFileName);
                FileHlp.DeleteIfExists(zipFileName);

                var fzip = new FastZip();

                fzip.CreateZip(zipFileName, fbStoreService.Location, true, "+\\.fdb$");
                fbStoreService.DeleteProject();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex, projectType.TypeName, basePath);
                throw new InvalidOperationException(string.Format("Ошибка создания шаблона : {0} ({1})",
                                                                  projectType.TypeName, ex.Message), ex);
            }
        }

        /// <summary>
        /// Copies the project to a temp folder, optionally refreshes stale library references and
        /// wipes history there, compacts it, and exports it back over targetPath; any failure is
        /// logged and rethrown with the project name in the message.
        /// </summary>
        public static void ResaveProject(string projectName, string targetPath,
                                         bool clearHistory = false, bool updateLibs = true)
        {
            var sw = Stopwatch.StartNew();

            try
            {
                TimedTrace.WriteTimed(string.Format("Start resave project  {0} to '{1}' clear={2} update={3}",
                                                    projectName, targetPath, clearHistory, updateLibs));

                var storeService = TestUtils.GetStoreService();

                storeService.SetLocationByProjectName(targetPath, projectName);
                // Captured before SaveProjectAs moves the store to the temp copy, so it still
                // names the original archive at targetPath.
                var sourceDataBaseName = ((FirebirdStoreService)storeService).FileNameZip;

                // Every later step acts on this temp copy until ExportProject writes it back.
                storeService.SaveProjectAs(Path.Combine(ApplicationHlp.ProgramTempFolder, "ResaveProject"), projectName);

                // When both flags are false the project is never opened; it is only compacted and
                // exported.
                if (updateLibs || clearHistory)
                {
                    var projectInstance = storeService.OpenProject();

                    // When no LibraryRoot node exists, no library refresh happens even with
                    // updateLibs set.
                    var libsNode = projectInstance.RootItem.FindChildByRefName("LibraryRoot");

                    if (updateLibs && (libsNode != null))
                    {
                        foreach (var libInstance in libsNode.Childs)
                        {
                            var refService = libInstance.GetService<LibraryReferenceService>();
                            string refreshReason;

                            // Only libraries whose reference service reports a need are refreshed;
                            // the reason text is not used.
                            if ((refService != null) && refService.NeedRefresh(out refreshReason))
                            {
                                refService.RefreshLibrary(false);

                                //нужно для повторного обновления библиотеки его производных
                                projectInstance.RequestItems();
                            }
                        }
                    }

                    if (clearHistory)
                    {
                        // Clears every transaction id from 0 to long.MaxValue, so the saved
                        // project has no history.
                        storeService.StoreInstance.GetService<DbStoreVersionControlService>().ClearTransactionsInfo(0, long.MaxValue, true);
                    }

                    // Saves first, then raises AfterSave so subscribers react as they would to a
                    // normal save.
                    projectInstance.StoreProjectService.SaveProject();
                    projectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(NotifyProjectAction.AfterSave));

                    projectInstance.Dispose();
                }
                storeService.CompactProject();
                // The original archive must be writable because the export below replaces it.
                FileHlp.RemoveReadonly(sourceDataBaseName);
                storeService.ExportProject(targetPath);

                sw.Stop();

                TimedTrace.WriteTimed(string.Format("End resave project  {0} duration={1}", projectName, sw.Elapsed));
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex, projectName, targetPath);
                throw new InvalidOperationException(string.Format("Ошибка сохранения : {0} ({1})",
                                                                  projectName, ex.Message), ex);
            }
        }
    }

    /// <summary>
    /// Writes its projects to c:\Temp\ as Test&lt;count&gt;Flags; the grid methods assume count is
    /// a perfect square, and for the container layout a perfect fourth power.
    /// </summary>
    public class ScriptCreate10000Flags
    {
        /// <summary>
        /// Side length of one flag element and the spacing of the flag grid.
        /// </summary>
        private const int Size = 10;

        const string Path = @"c:\Temp\";

        /// <summary>
        /// Declares the input BOOL Флаг, initialised to true; TestCode inverts it on each cycle.
        /// </summary>
        const string TestHeader = @"
            VAR_INPUT
            Флаг:BOOL := true;
            END_VAR
            ";

        const string TestCode = @"
            Флаг:=not Флаг;
            ";

        /// <summary>
        /// InitTests must run before any project is created.
        /// </summary>
        public void Create10000Flags()
        {
            TestUtils.InitTests();

            CreateStraightFlags(10000);
        }

        /// <summary>
        /// 100*100 gives 100 containers of 100 flags each.
        /// </summary>
        public void Create100Container100Flags()
        {
            TestUtils.InitTests();

            CreateContainerFlags(100*100);
        }

        /// <summary>
        /// 25*25 gives 25 containers of 25 flags each.
        /// </summary>
        public void Create25Container25Flags()
        {
            TestUtils.InitTests();

            CreateContainerFlags(25*25);
        }

        /// <summary>
        /// Example: count 10000 gives a 1000x1000 view holding a 100x100 grid of 10x10 flags.
        /// </summary>
        public void CreateStraightFlags(int count)
        {
            LoggingService.Debug = false;

            var project = TestUtils.CreateProject(CommonStores.FirebirdStore, SelbeLiaTypes.GeneralHMIProject,
                                                  Path, "Test" + count + "Flags");

            // All edits go into one transaction that is committed before the project is saved; an
            // exception before Commit leaves it uncommitted.
            using (Transaction transaction = project.ActionManager.CreateTransaction("Наполнение проекта"))
            {
                // The controller's MainTask gets a period of 500.
                var ctrlInst = RTTests.CreateController(project);
                ctrlInst.FindChildByRefName("Tasks")
                    .FindChildByRefName("MainTask")
                    .SetProperty(SchemeProperties.TaskPeriod, 500);

                var progInst = RTTests.CreateProgram(project, ctrlInst, TestHeader, TestCode, true);

                var flagParam = progInst.FindChildByRefName("Parameters").FindChildByDisplayName("Флаг");

                CreateFlagsView(project, ctrlInst, count, flagParam);

                transaction.Commit();
            }

            project.StoreProjectService.SaveProject();
            project.Dispose();
        }

        /// <summary>
        /// Builds one flags view, resizes it to a container cell, inserts it into a container view
        /// and duplicates it into a square grid.
        /// </summary>
        public void CreateContainerFlags(int count)
        {
            LoggingService.Debug = false;

            var project = TestUtils.CreateProject(CommonStores.FirebirdStore, SelbeLiaTypes.GeneralHMIProject, 
                                                  Path, "Test" + count + "Flags");

            using (Transaction transaction = project.ActionManager.CreateTransaction("Наполнение проекта"))
            {
                var ctrlInst = RTTests.CreateController(project);
                ctrlInst.FindChildByRefName("Tasks")
                    .FindChildByRefName("MainTask")
                    .SetProperty(SchemeProperties.TaskPeriod, 500);

                var progInst = RTTests.CreateProgram(project, ctrlInst, TestHeader, TestCode, true);

                var flagParam = progInst.FindChildByRefName("Parameters").FindChildByDisplayName("Флаг");

                // Example: count 10000 gives count1 100 containers and a 1000x1000 container view.
                var count1 = (int) Math.Sqrt(count);
                var viewInstCont = RTTests.CreateView(project, ctrlInst);

                viewInstCont.SetProperty("Designer.Layout.Width", count1*Size);
                viewInstCont.SetProperty("Designer.Layout.Height", count1*Size);
                viewInstCont.DisplayName = "Окно контейнеров";

                var viewsCont = viewInstCont.GetService<ViewService>();

                var viewInst = CreateFlagsView(project, ctrlInst, count1, flagParam);

                viewInst.DisplayName = "Окно флагов";
                // Example: count1 100 gives count2 10, so each container is 100x100 and holds a
                // 10x10 grid of flags.
                var count2 = (int)Math.Sqrt(count1);
                viewInst.SetProperty("Designer.Layout.Width", count2 * Size);
                viewInst.SetProperty("Designer.Layout.Height", count2 * Size);

                // The returned container element is what gets selected and duplicated below.
                var viewContInst = viewInstCont.ManagementService.InsertByCondition(viewInst);

                // выделение копируемого контейнера
                project.FindService<SelectionService>().SetSelectedComponents(new[] { viewContInst }, SelectionTypes.Replace);

                // count1 - 1 copies of the selected container leave count1 containers in total.
                viewInst.FindService<Core.Services.Project.Clipboard.ClipboardService>().ExecuteCommand("DuplicateItems", count1 - 1);

                var index = 0;
                foreach (var viewCont in viewsCont.ElementsNode.OrderedChilds)
                {
                    // Row-major placement: with count2 10, index 23 gives row 2 and column 3, i.e.
                    // X 300 and Y 200.
                    var h = (int)Math.Truncate((double)index / count2);
                    var w = index - h * count2;
                    viewCont.SetProperty("Designer.Layout.X", w * Size * count2);
                    viewCont.SetProperty("Designer.Layout.Y", h * Size * count2);
                    index++;
                }

                transaction.Commit();
            }

            project.StoreProjectService.SaveProject();
            project.Dispose();
        }

        /// <summary>
        /// Adds one text element bound to flagParam, duplicates it to count elements and lays every
        /// element of the view out in a square grid of Size cells.
        /// </summary>
        private ItemInstance CreateFlagsView(ProjectInstance project, ItemInstance ctrlInst, int count,
                                             ItemInstance flagParam)
        {
            // Kept as a double, so the layout math below stays fractional for counts that are not
            // perfect squares.
            var count1 = Math.Sqrt(count);

            var viewInst = RTTests.CreateView(project, ctrlInst);
            viewInst.SetProperty("Designer.Layout.Width", count1*Size);
            viewInst.SetProperty("Designer.Layout.Height", count1*Size);

            var viewsSrv = viewInst.GetService<ViewService>();

            // Takes the first cached library item of the base mnemonic type displayed as Текст, or
            // null when none matches.
            var textLabelItem = project.ProjectCacheService[
                "Linear", ViewTypes.BaseMnemoType.TypeName].FirstOrDefault(
                    c => c.Instance?.DisplayName == "Текст")?.Instance;

            var param = new DropViewParameter
                            {
                                Data = new [] { flagParam },
                                LibraryItem = textLabelItem
                            };

            // The command inserts a control bound to the flag parameter using that library item;
            // only the first inserted item is used.
            var insertedItems = (ItemInstance[])viewsSrv.ExecuteCommand("InsertVarControl", param);

            ItemInstance item = insertedItems.FirstOrDefault();

            item.SetProperty("Designer.Layout.Width", Size);
            item.SetProperty("Designer.Layout.Height", Size);

            //выделение копируемого элемента, самого элемента
            project.GetService<SelectionService>().AddToSelection(item);

            // count - 1 copies of the selected element leave count elements in the view.
            viewInst.FindService<Core.Services.Project.Clipboard.ClipboardService>().ExecuteCommand("DuplicateItems", count - 1);

            var index = 0;
            foreach (var element in viewsSrv.ElementsNode.OrderedChilds)
            {
                // With count1 100, index 250 gives row 2 and column 50, i.e. X 500 and Y 20.
                var h = (int)Math.Truncate( index/count1);
                double w = index - h*count1;
                element.SetProperty("Designer.Layout.X", w * Size);
                element.SetProperty("Designer.Layout.Y", h * Size);
                index++;
            }
            return viewInst;
        }
    }
}
