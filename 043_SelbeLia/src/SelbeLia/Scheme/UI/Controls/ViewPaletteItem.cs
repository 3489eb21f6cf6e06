/*
 * A palette entry that, when pressed, binds its VisualInstance to the library item its palette
 * cache entry refers to. The item is looked up once by reference name, cached on the entry and
 * reused on later presses. If the project lacks it, a two-choice dialog is shown. On the first
 * choice, the library named by the entry's prefix is inserted and the lookup is repeated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.ProjectCacheService;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library.Property;
using AlvaVio.Framework.Designer.Common;
using System;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using System.Windows.Markup.Primitives;
using AlvaVio.Framework.UI;
using AlvaVio.Framework.UI.Editors;
using System.Windows.Markup.Localizer;
using AlvaVio.Framework.Core.Properties;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Threading;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ViewPaletteItem : AlvaVio.Framework.UI.Editors.BasePaletteEditor.BasePaletteItem
    {
        static ViewPaletteItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewPaletteItem), new FrameworkPropertyMetadata(typeof(ViewPaletteItem)));
        }
        private string oldImage;

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Unload is queued at ContextIdle priority, so it runs only after pending
            // higher-priority dispatcher work.
            Dispatcher.BeginInvoke(
                               DispatcherPriority.ContextIdle,
                               new System.Action(() =>
            { Unload(); }));


        }
        private void Unload()
        {
        }
        private void Load()
        {
            var visInst = this.DataContext as VisualInstance;
            if (visInst != null)
            {
                // Needs a FrameworkElement templated parent, or this member access throws; a
                // context other than a PaletteCacheItem skips loading.
                var palette = (this.TemplatedParent as FrameworkElement).DataContext as PaletteCacheItem;
                if (palette != null)
                {
                    // Group entries, and entries already cached, skip the lookup.
                    if (palette.Instance == null && !palette.IsGroupItem)
                    {
                        //  Load library instance
                        var instance = visInst.ProjectInstance.RootItem.FindChildByRefName(palette.RefName);
                        if (instance == null)
                        {
                            var UI = visInst.ProjectInstance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
                            var result = UI.ShowDialog(SelbeLia.View.UI.Properties.Resources.ViewPaletteItem_Load_Подключить_к_проекту_библиотеку__содержащую_указанный_элемент_, new string[] {
                                        AlvaVio.Framework.Core.Properties.Resources.ProjectVersionConverterService_DoUpdateIfNeed_Да, AlvaVio.Framework.Core.Properties.Resources.ProjectVersionConverterService_DoUpdateIfNeed_Нет }, null, null, System.Windows.TextAlignment.Center);
                            // Any answer but the first choice leaves the entry uncached and the
                            // item unchanged.
                            if (result != AlvaVio.Framework.Core.Properties.Resources.ProjectVersionConverterService_DoUpdateIfNeed_Да) return;
                            // The entry's library prefix is parsed into the project info passed to
                            // the included-libraries service of the LibraryRoot item.
                            var info = ProjectInfo.Parse(palette.LibraryPrefix);
                            var libroot = visInst.ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
                            var libService = libroot.GetService<IIncludedLibrariesService>();
                            libService.InsertLibrary(info, null);
                            instance = visInst.ProjectInstance.RootItem.FindChildByRefName(palette.RefName);
                        }
                        // Stored even when the second lookup fails; the entry then holds null, and
                        // the next press runs the lookup again.
                        palette.Instance = instance;
                    }
                    // Runs for group entries too, binding whatever instance they already hold.
                    visInst.ItemInstance = palette.Instance;
                }
            }
        }
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Loading on the tunnelling press sets ItemInstance before bubbling mouse-down
            // handlers see the press.
            base.OnPreviewMouseDown(e);
            Load();
        }
    }
}
