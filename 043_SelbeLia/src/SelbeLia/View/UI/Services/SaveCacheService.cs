/*
 * After each save of a library project, renders the palette images of its cache entries under
 * /Mnemoschemes and writes the entries, with those images, to imageCache.xml in the project's
 * store location. The Saved project event calls SaveCache, which builds an off-screen window of
 * ViewPaletteItem rows in SaveCacheInternal and then waits until saved turns true. The window's
 * ContentRendered handler calls SaveAll. SaveAll captures each rendered item as a bitmap string,
 * pairs it by position with the entry list, serializes the list and closes the window. The
 * instance fields carry this state from the waiting caller to the render callback.
 */
using System;
using AlvaVio.Framework.Core.Services.Base;
using SelbeLia.View.UI.Properties;

namespace SelbeLia.View.UI.Services
{
    using AlvaVio.Framework.Core.Services;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;

    using AlvaVio.Framework.Core.Services.Project;
    using AlvaVio.Framework.Core.Services.Project.ProjectCache;
    using AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
    using AlvaVio.Framework.Core.Services.Store;
    using AlvaVio.Library;
    using AlvaVio.Library.Extensions;
    using AlvaVio.Library.Extensions.Simple;
    using AlvaVio.Library.Windows;
    using AlvaVio.Framework.UI.Extensions;
    using AlvaVio.Framework.UI.Helpers;
    using AlvaVio.Framework.UI.Services;
    using System.IO;

    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.SelbeLia.Common;

    using SelbeLia.Scheme.UI.Controls;

    /// <summary>
    /// Служба сохранения кэша проекта
    /// </summary>
    [DisplayName("Сервис сохранения кэша проекта")]
    [ServiceDefinition(typeof(SaveCacheServiceConfig))]
    public class SaveCacheService : ProjectService, IDisposable
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance and cache saves from different
        /// threads run one at a time.
        /// </summary>
        static object lockSave = new object();
        /// <summary>
        /// Вызов после присоединения сервиса к экземпляру проекта
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Subscribed here and removed in Dispose, so the project instance holds this service
            // through the handler until Dispose runs.
            ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
        }

        private void ProjectInstance_ProjectEvent(InstanceBase sender, NotifyProjectEventEventArgs e)
        {
            // Only the Saved action starts a cache rebuild; every other project action is ignored.
            if (e.Action == NotifyProjectAction.Saved)
            {
                SaveCache();
            }
        }

        private void SaveCache()
        {
            lock (lockSave)
            {
                try
                {
                    // Projects of other types skip rendering, and so do projects named in the
                    // standard library list, but saved is still set so the flag reflects a
                    // finished state.
                    if (!ProjectInstance.ProjectType.Is(SelbeLiaTypes.LibraryProject))
                    {
                        saved = true;
                        return;
                    }

                    if (AlvaVio.Framework.UI.Editors.BasePaletteContainer.BasePaletteContainer.StandartLibrariesRefNames.Contains(ProjectInstance.Name))
                    {
                        saved = true;
                        return;
                    }

                    // Reset before rendering starts; SaveAll sets it back to true once it has run,
                    // and the loop below waits for that.
                    saved = false;
                    this.SaveCacheInternal();
                    // The wait ends only when SaveAll sets saved. The ContentRendered callback
                    // that runs SaveAll has to be dispatched during the MainWPF.DoEvents calls
                    // made while this thread waits, and the flag is polled every 300 ms.
                    while (!saved)
                    {
                        MainWPF.DoEvents();
                        System.Threading.Thread.Sleep(300);
                    }
                }
                catch (Exception e)
                {
                    // Logged with the project name and rethrown, so the failure still reaches the
                    // caller of SaveCache.
                    TimedTrace.WriteException(false, e, ProjectInstance.Name);
                    throw;
                }
            }
        }

        /// <summary>
        /// Static folder passed to ThemeHelper.LoadTheme when no theme dictionaries are loaded yet.
        /// </summary>
        public static string BasePath;

        /// <summary>
        /// Completion flag written by SaveCache and SaveAll and read by the waiting loop in
        /// SaveCache.
        /// </summary>
        private bool saved;

        /// <summary>
        /// ic, plist, wintemp and prevMainWindow live from SaveCacheInternal until SaveAll. SaveAll
        /// reads them when the render callback fires and then clears ic and plist.
        /// </summary>
        private ItemsControl ic;
        private PaletteCacheItemCollection plist;
        private Window wintemp;
        private Window prevMainWindow;

        /// <summary>
        /// Функция для поиска всех дочерних элементов заданного типа.
        /// </summary>
        /// <remarks>Алгоритм поиска является рекурсивным.</remarks>
        /// <typeparam name="T">Тип элемента</typeparam>
        /// <param name="obj">Базовый визуальный элемент, с которого осуществляется поиск</param>
        /// <returns>Набор найденных элементов</returns>
        private IEnumerable<T> FindVisualChildren<T>(DependencyObject obj) where T : DependencyObject
        {
            // Depth-first: a child that matches T is yielded and not searched further, so matches
            // nested inside a match are not returned; any other child is descended into. SaveAll
            // relies on this order to pair results with plist by index.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    yield return (T) child;
                }
                else
                {
                    var childrenOfChild = FindVisualChildren<T>(child);
                    if (childrenOfChild != null)
                    {
                        foreach (var childOfChild in childrenOfChild)
                        {
                            yield return childOfChild;
                        }
                    }
                }
            }
        }

        private void SaveCacheInternal()
        {
            // The window is shown off-screen only so the palette items go through layout and
            // rendering before they are captured.
            wintemp = new Window();
            CustomWindow.CommonStyle = null;
            if (Application.Current != null)
            {
                // The temporary window replaces the application's main window until it has rendered.
                prevMainWindow = Application.Current.MainWindow;
                Application.Current.MainWindow = wintemp;
            }

            ThemeHelper.LoadOnAppLevel = true;

            plist = new PaletteCacheItemCollection();

            ic = new ItemsControl();
            ic.DataContext = AlvaVio.Framework.Core.DataModel.Instances.VisualInstance.CreateVisualInstanceByType(
                ic, "SelbeLia.Palette.Editor", 
                null,
                ProjectInstance.RootItem["LibraryRoot"], 
                false, false, null, true);

            // Сервис может срабатывать до загрузки ProjectCacheService и IndexProjectService
            ProjectCacheService projectCache = ProjectInstance.GetService<ProjectCacheService>();
            if (projectCache != null)
            {
                // Takes entries from the "Linear" cache of the view type and keeps those whose
                // RefName begins with "/Mnemoschemes". IndexOf == 0 is a prefix test, so
                // "/Other/Mnemoschemes" is excluded. With no cache service the list stays empty.
                foreach(PaletteCacheItem item in projectCache["Linear", "SelbeLia.View.ViewType"])
                {
                    if (item.RefName.IndexOf("/Mnemoschemes") == 0)
                    {
                        plist.Add(item);
                    }
                }
            }

            foreach (PaletteCacheItem item in plist)
            {
                // Drops the last path segment and prefixes the library root and project name. For
                // example, "/Mnemoschemes/Group/Scheme1" in project P splits into "",
                // "Mnemoschemes", "Group", "Scheme1"; the first three join to
                // "/Mnemoschemes/Group", which becomes "/LibraryRoot/P/Mnemoschemes/Group".
                string[] sl = item.FullPath.Split('/');
                string s = string.Join("/", sl.SubArray(0, sl.Length - 1));
                item.FullPath = "/LibraryRoot/" + this.ProjectInstance.Name + s;
            }

            ic.ItemsSource = plist;

            // Each row is a ViewPaletteItem sized 80 by 40, the same size later passed to
            // GetStringBitmap, and the rows are laid out in a WrapPanel.
            var loader = new FrameworkElementFactory(typeof(ViewPaletteItem));

            GetVisualInstanceExtension extension = new GetVisualInstanceExtension();
            extension.VisualType = "PaletteItem";
            extension.Source = "TemplatedParent";
            extension.ItemInstance = "DataContext.Instance";
            loader.SetValue(FrameworkElement.DataContextProperty, extension);
            loader.SetValue(FrameworkElement.WidthProperty, 80.0d);
            loader.SetValue(FrameworkElement.HeightProperty, 40.0d);
            loader.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            loader.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            ic.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            var d = new DataTemplate
            {
                VisualTree = loader
            };
            ic.ItemTemplate = d;

            wintemp.Content = ic;
            // At 1600 wide and Left -1700 the window sits entirely left of the origin. Its height
            // follows the content, so every wrapped row is laid out.
            wintemp.Width = 1600;
            wintemp.Left = -1700;
            wintemp.SizeToContent = SizeToContent.Height;

           
            // Without an application, or without any merged theme dictionaries, the Default/Dark
            // theme is loaded from BasePath. The dictionaries are then copied into the window's
            // own resources so the items are styled.
            if (System.Windows.Application.Current == null ||
                ThemeHelper.GetResources().MergedDictionaries.Count == 0)
            {
                ThemeHelper.LoadTheme("Default", "Dark", BasePath);
            }

            foreach (var resourceDictionary in ThemeHelper.GetResources().MergedDictionaries)
            {
                wintemp.Resources.MergedDictionaries.Add(resourceDictionary);
            }


            // Attached before Show so the first render is not missed; the handler detaches itself,
            // so SaveAll runs once per window.
            wintemp.ContentRendered += Wintemp_ContentRendered;

            wintemp.Show();
            ThemeHelper.LoadOnAppLevel = false;
        }

        private void Wintemp_ContentRendered(object sender, EventArgs e)
        {
            wintemp.ContentRendered -= Wintemp_ContentRendered;
            SaveAll();
        }

        private void Wintemp_LayoutUpdated(object sender, System.EventArgs e)
        {
            // Detaches before calling SaveAll so a later layout pass does not run it again.
            wintemp.LayoutUpdated -= Wintemp_LayoutUpdated;
            SaveAll();
        }

        private void Wintemp_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            wintemp.Loaded -= Wintemp_Loaded;
            // Defers SaveAll to ContextIdle priority, which the dispatcher reaches only after
            // pending work of higher priority such as layout and rendering.
            Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(SaveAll), DispatcherPriority.ContextIdle, null);
        }

        private void SaveAll()
        {
            // Restores the previous main window only if the temporary one still holds its place.
            if (Application.Current != null && Application.Current.MainWindow == wintemp)
            {
                Application.Current.MainWindow = prevMainWindow;
            }
            // Items are collected in visual order and matched to plist by position, so the image
            // of item i goes to plist[i].
            var palitemlist = FindVisualChildren<ViewPaletteItem>(ic).ToList();
            for (int i = 0; i < palitemlist.Count; i++)
            {
                try
                {
                    var pi = palitemlist[i];
                    int i1 = i;
                    string s = BitmapCacheService.GetStringBitmap(pi, new System.Windows.Size(80,40));
                    plist[i1].Image = s;
                    // The file is written only when the last item is reached. A failure on any
                    // item is logged and the loop moves on to the next one. With no items, nothing
                    // is written but saved still becomes true.
                    if (i1 == palitemlist.Count - 1)
                    {
                        StoreService storeService = this.ProjectInstance.StoreProjectService;
                        string sp = storeService.Location;
                        if (!Directory.Exists(sp))
                        {
                            Directory.CreateDirectory(sp);
                        }
                        // The result path is the store location followed by imageCache.xml; the
                        // directory is created first if it is missing.
                        string sf = Path.Combine(sp, "imageCache.xml");
                        XmlSerializerCache.Save(plist, sf);
                        plist = null;
                        ic = null;
                        wintemp.Close();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                }
            }

            // Set on every way out of the loop, which releases the wait in SaveCache.
            saved = true;
        }

        public void Dispose()
        {
            // Detaches the handler attached in OnInstanceAttached.
            ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
        }
    }
}
