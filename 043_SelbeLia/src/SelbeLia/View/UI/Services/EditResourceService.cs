/*
 * Lets the user edit a resource item in a modal window inside an undo/redo transaction.
 * CanEditDialog refuses items that have a parent of the external library type. EditDialog binds
 * the window to the item. On confirmation it clears the item's cached bitmaps, raises a
 * property-bag change and commits. Cancellation or an exception rolls back instead.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library;
using AlvaVio.Library.Windows;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services;
using SelbeLia.View.UI.Windows;
using SelbeLia.View.Services;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using SelbeLia.View.UI;

namespace SelbeLia.View.UI.Services
{
    [DisplayName("Сервис редактирования ресурса")]
    [ServiceDefinition(typeof(EditResourceServiceConfig))]
    public class EditResourceService : DialogService, INotifyPropertyChanged, IDisposable
    {

        public override bool CanEditDialog(ItemInstance obj, object parameter)
        {
            // Any parent of the external library type blocks editing. An item with no such parent
            // is editable.
            if (obj.ParentsList.FirstOrDefault(c => c.ItemType.Is(SelbeLiaTypes.SelbeLiaExternalLibrary)) != null) return false; //#167616 ISSUE1102-758
            return true;
        }

        public override bool EditDialog(ItemInstance obj, object parameter)
        {
            var item = obj;
            if (item == null)
                return false;
            // The Commit or Rollback calls below decide whether changes made during the dialog are
            // kept.
            using (Transaction trans = item.ActionManager.CreateTransaction(View.UI.Properties.Resources.Редактирование_медиа))
                try
                {
                    var window = new EditResourceWindow(System.Windows.Application.Current.MainWindow);
                    window.DataContext = item;
                    window.ShowDialog();
                    // DialogResult is nullable. Only an explicit true counts as confirmation, and
                    // null or false roll back.
                    if (window.DialogResult != null && window.DialogResult.Value)
                    {
                        //ISSUE167623
                        var inst = ((AlvaVio.Framework.Core.DataModel.Instances.InstanceBase)item.ProjectInstance)
                            .GetService<BitmapCacheService>();
                        
                        // Skipped when the project has no bitmap cache service.
                        if (inst != null)
                            inst.ClearCache(item);

                        // Raises a change for "Properties" so bound views can refresh.
                        var ps = item.GetService<PropBagService>();
                        if (ps != null)
                            ps.Properties.NotifyPropertyChanged("Properties");
                        trans.Commit();
                    }
                    else
                        trans.Rollback();
                }
                catch (Exception ex)
                {
                    // Errors are logged and rolled back, not rethrown.
                    TimedTrace.WriteException(false, ex);
                    trans.Rollback();
                }
            // Returns true whether confirmed, cancelled or failed. It returns false only for a
            // null item.
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public void Dispose()
        {
            // Only sets the flag.
            Disposed = true;
        }
    }
}
