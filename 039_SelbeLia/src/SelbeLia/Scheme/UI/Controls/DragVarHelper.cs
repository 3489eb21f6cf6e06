/*
 * Lets a control accept variables dragged from the designer and write their names into the target
 * item's text. Drag enter stores the dragged items from the drag data. Drag over offers a copy
 * effect only when every stored item has the variable type. Drop turns the names into text and
 * writes it into the item's "Designer.Font.Text" property inside one undoable transaction. The
 * three handlers share the stored array, so drop depends on drag enter having run first for the
 * same drag.
 */
namespace SelbeLia.Scheme.UI.Controls;

using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using DragEventArgs = System.Windows.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Scheme.Helper;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.UI.Properties;

public class DragVarHelper
{
    /// <summary>
    /// True makes a drop replace the existing text; false appends to it.
    /// </summary>
    private bool _replace;
    public DragVarHelper(Control control, bool replace)
    {
        control.AllowDrop = true;
        _replace = replace;
        control.PreviewDragOver += STDesigner_DragOver;
        control.PreviewDragEnter += STDesigner_DragEnter;
        control.PreviewDrop += STDesigner_Drop;
    }

    private void STDesigner_Drop(object sender, DragEventArgs e)
    {
        if (DraggedInstance != null)
        {
            // A single non-variable item cancels the whole drop, matching the check in drag over.
            foreach (var i in DraggedInstance)
                if (!i.ItemType.Is(SchemeTypes.Var))
                    return;

            // The target item is looked up from the original source first, then from the handler's
            // source.
            var visualInstance = EditorHelper.VisualInstance(e.OriginalSource);
            if (visualInstance == null)
                visualInstance = EditorHelper.VisualInstance(e.Source);

            if (visualInstance != null)
            {
                ActionManager manager = visualInstance.ItemInstance.ActionManager;
                using (Transaction transaction = manager.CreateTransaction(string.Format(Resources.DragVarHelper_STDesigner_Drop_Перетаскивание_переменных_в_условие___0_, ActionManager.GetElementsString(DraggedInstance))))
                {
                    // Names are joined with "&", each padded by spaces. For converted names A and
                    // B, the text becomes " A & B ".
                    string text = "";
                    foreach (var i in DraggedInstance)
                    {
                        if (text != "")
                            text += "&";
                        text += string.Format(" {0} ", i.DisplayName.ToST());
                    }

                    if (_replace)
                        visualInstance.ItemInstance.SetProperty("Designer.Font.Text", text);
                    else
                    {
                        text = visualInstance.ItemInstance.GetPropertyValue<string>("Designer.Font.Text") + text;
                        visualInstance.ItemInstance.SetProperty("Designer.Font.Text", text);
                    }

                    transaction.Commit();
                }
            }
        }
    }

    private void STDesigner_DragEnter(object sender, DragEventArgs e)
    {
        // Cleared first, so a failed lookup leaves drag over and drop with nothing to act on.
        DraggedInstance = null;
        e.Effects = DragDropEffects.None;

        if (!e.Data.GetDataPresent(typeof(DragDropObject)))
            return;

        DragDropObject dragDropObject = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;

        if (dragDropObject == null)
            return;

        DraggedInstance = dragDropObject.Context;
    }

    private void STDesigner_DragOver(object sender, DragEventArgs e)
    {
        if (DraggedInstance == null)
        {
            e.Effects = DragDropEffects.None;
            return;
        }

        bool result = true;

        foreach (var i in DraggedInstance)
            result &= i.ItemType.Is(SchemeTypes.Var);

        // Copy is added to the effects already offered rather than replacing them.
        if (result == true)
            e.Effects = e.Effects | DragDropEffects.Copy;
        else
            e.Effects = DragDropEffects.None;
    }

    private ItemInstance[] DraggedInstance;
}
