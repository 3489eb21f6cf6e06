/*
 * Lets variables be dropped onto a WPF control, writing their names into the text property of the
 * item under the drop point. The constructor enables dropping and hooks the preview drag events.
 * DragEnter captures the dragged items. DragOver offers a copy effect only while they are all
 * variables. Drop joins their names with ampersands and either replaces or extends the target's
 * text inside one undoable transaction.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Items;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services.Style;
using AlvaVio.Framework.Core.Services.Project;
using ICSharpCode.AvalonEdit;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;

namespace AlvaVio.Framework.UI.Helpers
{
    public class DragVarHelper
    {
        /// <summary>
        /// When true, a drop overwrites the target's text; when false, the new names are appended
        /// to the existing text.
        /// </summary>
        private bool _replace;
        public DragVarHelper(Control control, bool replace)
        {
            control.AllowDrop = true;
            control.PreviewDragOver += STDesigner_DragOver;
            control.PreviewDragEnter += STDesigner_DragEnter;
            control.PreviewDrop += STDesigner_Drop;
            _replace = replace;
        }
        
        /// <summary>
        /// Items carried by the current drag. Each DragEnter resets this field and then sets it,
        /// and DragOver and Drop read it. It stays null when the data holds no DragDropObject.
        /// </summary>
        ItemInstance[] DraggedInstance;
        private void STDesigner_Drop(object sender, DragEventArgs e)
        {
            if (DraggedInstance != null)
            {
                foreach (var curItem in DraggedInstance)
                {
                    // A single non-variable item cancels the whole drop, which matches the
                    // rejection made in DragOver.
                    if (!curItem.ItemType.Is(SchemeTypes.Var))
                        return;
                }
                // The target item is looked up from the element actually hit first, then from the
                // element that raised the event.
                var ii = EditorHelper.ItemInstance(e.OriginalSource);
                if(ii==null)
                {
                    ii = EditorHelper.ItemInstance(e.Source);
                }
                if (ii != null)
                {
                    ActionManager actManager = ii.ActionManager;
                    using (var transaction = actManager.CreateTransaction(
                        string.Format(Resources.DragVarHelper_STDesigner_Drop_Перетаскивание_переменных_в_условие___0_, ActionManager.GetElementsString(DraggedInstance))))
                    {
                        // For items named a and b the loop yields " a & b ". The separator goes in
                        // before every name but the first, and each name is padded with spaces. An
                        // empty item array yields an empty string, which clears the text in
                        // replace mode and changes nothing in append mode.
                        string resVarNames = "";
                        foreach (var curItem in DraggedInstance)
                        {
                            if (resVarNames != "")
                            {
                                resVarNames += "&";
                            }

                            resVarNames +=
                                $" {curItem.DisplayName.ToST()} ";
                        }
                        if (_replace)
                        {
                            ii.SetProperty("Designer.Font.Text",  resVarNames);
                        }
                        else
                        {
                            // A null current text concatenates as empty, leaving only the new
                            // names.
                            resVarNames = ii.GetPropertyValue<string>("Designer.Font.Text") + resVarNames;
                            ii.SetProperty("Designer.Font.Text", resVarNames);
                        }
                        transaction.Commit();
                    }
                }
            }
        }

        private void STDesigner_DragEnter(object sender, DragEventArgs e)
        {
            DraggedInstance = null;
            e.Effects = DragDropEffects.None;
            if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                return;
            var dragDropObject = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;
            if (dragDropObject == null)
                return;
            DraggedInstance = dragDropObject.Context;
        }

        private void STDesigner_DragOver(object sender, DragEventArgs e)
        {
            bool canVar = true;
            // When no items were captured, the loop is skipped and canVar stays true, so Copy is
            // still added.
            if (DraggedInstance != null)
            {
                foreach (var curItem in DraggedInstance)
                {
                    canVar &= curItem.ItemType.Is(SchemeTypes.Var);
                }
            }
            if (canVar)
            {
                // Copy is OR-ed into the effects already offered rather than replacing them.
                e.Effects |= DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }
    }
}
