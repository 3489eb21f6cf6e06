/*
 * Shows a modal button in the property grid for a writable property of a presenter object, and
 * opens an EditJournalWindow bound to the item behind it. GetEditStyle decides whether the button
 * appears. EditValue finds the item, opens the window through the UI service and returns the
 * original value.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.Services;
using SelbeLia.View.UI.Windows;

namespace SelbeLia.View.UI.Editors
{
    public class ColumnsUIEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var pres = context.Instance as AlvaVio.Framework.Core.Services.Base.PropertiesPresenter.PropertiesPresenterObject;
            AlvaVio.Framework.Core.DataModel.Instances.ItemInstance ii = null;
            // A presenter object wraps the real item, so the item comes from its service's
            // Instance. Otherwise context.Instance itself is tried, and ii stays null for any
            // other type.
            if (pres != null)
            {
                ii = ((AlvaVio.Framework.Core.Services.Base.ServiceBase)pres.PropertiesPresenterService).Instance as AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
            }
            else
            {
                ii = context.Instance as AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
            }

            var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
            // Without a registered IUIService, no window is opened.
            if (ui != null)
            {
                var win = new EditJournalWindow() { DataContext = ii };
                if (context.PropertyDescriptor != null)
                {
                    win.PageName = context.PropertyDescriptor.DisplayName;
                }
                win.Owner = Application.Current.MainWindow;
                ui.OpenWindow(win, false, null, null, false);
            }
            // The incoming value always comes back unchanged, so the grid gets no new value from
            // this call whatever the window does.
            return value;
        }

        /// <summary>
        /// Only a presenter object whose property is not read-only gets the button. A bare
        /// ItemInstance gets None here, although EditValue can resolve one.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            var pres = context.Instance as AlvaVio.Framework.Core.Services.Base.PropertiesPresenter.PropertiesPresenterObject;
            if (pres == null)
            {
                return UITypeEditorEditStyle.None;
            }
            if (pres.IsReadonly(context.PropertyDescriptor.Name))
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }
    }
}
