/*
 * Runs the same steps as ColumnsUIEditor: a modal property-grid button that opens an
 * EditJournalWindow through the UI service. The window's page is named after the edited property's
 * display name. EditValue leaves the property value unchanged, and GetEditStyle hides the button
 * unless a presenter object reports the property as writable.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.Services;
using SelbeLia.View.UI.Windows;

namespace SelbeLia.View.UI.Editors
{
    public class FiltersUIEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var pres = context.Instance as AlvaVio.Framework.Core.Services.Base.PropertiesPresenter.PropertiesPresenterObject;
            AlvaVio.Framework.Core.DataModel.Instances.ItemInstance ii = null;
            if (pres != null)
            {
                // The cast to ServiceBase reaches the service's Instance. A result that is not an
                // ItemInstance leaves ii null, and the window still opens with a null DataContext.
                ii = ((AlvaVio.Framework.Core.Services.Base.ServiceBase)pres.PropertiesPresenterService).Instance as AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
            }
            else
            {
                ii = context.Instance as AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
            }

            var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
            if (ui != null)
            {
                var win = new EditJournalWindow() { DataContext = ii };
                // The page name is set only when a property descriptor is present; otherwise the
                // window keeps its own default.
                if (context.PropertyDescriptor != null)
                {
                    win.PageName = context.PropertyDescriptor.DisplayName;
                }
                win.Owner = Application.Current.MainWindow;
                ui.OpenWindow(win, false, null, null, false);
            }
            // Returns the value it was given in every path, including when no UI service exists.
            return value;
        }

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
