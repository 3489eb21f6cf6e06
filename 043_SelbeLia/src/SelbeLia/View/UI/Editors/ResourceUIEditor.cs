/*
 * Picks a resource item for a property through a modal SelectResourceWindow, wrapping the pick in
 * an undo transaction on the edited item. EditValue resolves the item from the context, shows the
 * window inside the transaction and, for an item result, clears that item's bitmap cache, commits
 * and stores the chosen item's DisplayName. Cancelling rolls back. GetEditStyle offers the modal
 * button only for writable properties of presenter objects.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Library.Helpers;
using SelbeLia.View.UI.Windows;
using Instance = AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using SelbeLia.View.Services;
using SelbeLia.View.UI.Properties;

namespace SelbeLia.View.UI.Editors
{
    using Resources = SelbeLia.View.UI.Properties.Resources;
    public class ResourceUIEditor : System.Drawing.Design.UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var win = new SelectResourceWindow(Application.Current.MainWindow);
            Instance.ItemInstance inst;
            
            if (context != null)
            {
                inst = context.Instance as Instance.ItemInstance;
                // A direct ItemInstance is preferred. Only when that fails is the presenter's
                // service Instance tried, here without a ServiceBase cast.
                if (inst == null)
                {
                    PropertiesPresenterObject pres;
                    if ((pres = context.Instance as PropertiesPresenterObject) != null)
                    {
                        inst = pres.PropertiesPresenterService.Instance as Instance.ItemInstance;
                    }
                }

                win.DataContext = inst;
                // A null context or unresolved item skips the window entirely and returns the
                // original value.
                if (inst != null)
                {
                    // The transaction is opened before the dialog, so changes made while it is
                    // open are committed or rolled back together.
                    using (var transaction = inst.ActionManager.CreateTransaction(Resources.Редактирование_медиа))
                    {
                        win.ShowDialog();
                        if (win.DialogResult != null)
                        {
                            if (win.DialogResult.Value)
                            {
                                Instance.ItemInstance resi;
                                // The property stores a name, not the object: the chosen item's
                                // DisplayName becomes the new value.
                                if ((resi = win.WindowContent.Result as Instance.ItemInstance) != null)
                                {
                                    var bc = inst.ProjectInstance.GetService<BitmapCacheService>();
                                    // The cache is cleared for the edited item, not the chosen
                                    // resource. A missing BitmapCacheService is skipped.
                                    bc?.ClearCache(inst);

                                    // Picking the resource already named by the value gives back
                                    // an equal string. A Properties change notification is
                                    // therefore raised explicitly through ViewService, when one
                                    // exists.
                                    if ((value != null) && (value.ToString() == resi.DisplayName))
                                    {
                                        var srv = inst.GetService<ViewService>();
                                        srv?.Properties.NotifyPropertyChanged("Properties");
                                    }

                                    transaction.Commit();
                                    return resi.DisplayName;
                                }
                                // A non-item result is returned as a string (null if it is not
                                // one). This path leaves the transaction to the using block's
                                // disposal, with no Commit or Rollback.
                                return win.WindowContent.Result as string;
                            }
                        }
                        // Reached when the dialog result is null or false, after which the
                        // original value is returned.
                        transaction.Rollback();
                    }
                }
            }

            return value;
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            var pres = context.Instance as PropertiesPresenterObject;
            if (pres == null)
            {
                return System.Drawing.Design.UITypeEditorEditStyle.None;
            }
            if (pres.IsReadonly(context.PropertyDescriptor.Name))
            {
                return System.Drawing.Design.UITypeEditorEditStyle.None;
            }
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
    }
}
