/*
 * Property-grid editor that opens a modal journal-filter window over the application's main
 * window, bound to the edited item or, when one exists, its nearest POU-type parent. Edits made
 * while the window is open run inside one undo/redo transaction, which is rolled back when the
 * dialog result is false and committed otherwise. The property value itself is returned unchanged,
 * so changes reach the model through the bound item rather than through the return value.
 * GetEditStyle offers the modal editor only when the presenter does not report the property as
 * read-only.
 */
using System;
using System.Drawing.Design;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.SelbeLia.Windows;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Scheme.UI.Editors
{
    /// <summary>
    /// Редактор для диалога с настойкой фильтра журнала.
    /// </summary>
    public class JournalFilterUIEditor: UITypeEditor
    {
        /// <see cref="UITypeEditor.EditValue"/>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            var window = new EditJournalFilterWindow(Application.Current.MainWindow);
            var propertiesContext = context.Instance as PropertiesPresenterObject;

            // Получение родительского ItemInstance.
            var propertyItemInstance = propertiesContext.PropertiesPresenterService.Instance as ItemInstance;
            var parentItem = propertyItemInstance.FindParent(SchemeTypes.POUType);
            if (parentItem != null)
            {
                propertyItemInstance = parentItem;
            }

            window.DataContext = propertyItemInstance;

            using (var tr = propertyItemInstance.ActionManager.CreateTransaction("Редактирование фильтра журнала"))
            {
                window.ShowDialog();

                // DialogResult is nullable and only an explicit false rolls back, so a null result
                // still commits the transaction.
                if (window.DialogResult == false)
                {
                    tr.Rollback();
                }
                else
                {
                    tr.Commit();
                }
            }
            return value;
        }

        /// <see cref="UITypeEditor.GetEditStyle"/>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            var propertiesContext = context.Instance as PropertiesPresenterObject;
            if (propertiesContext == null) return UITypeEditorEditStyle.None;
            return propertiesContext.IsReadonly(context.PropertyDescriptor.Name) ? UITypeEditorEditStyle.None : UITypeEditorEditStyle.Modal;
        }
    }
}
