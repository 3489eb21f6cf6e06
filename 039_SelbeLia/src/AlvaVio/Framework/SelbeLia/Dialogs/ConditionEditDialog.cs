using System.Windows;

namespace AlvaVio.Framework.SelbeLia.Dialogs
{
    /// <summary>
    /// Содержимое окна редактирования условия перехода SFC: текст условия (свойство Designer.Font.Text) элемента
    /// из DataContext окна.
    /// </summary>
    public class ConditionEditDialog : ActionEditDialog
    {
        static ConditionEditDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConditionEditDialog), new FrameworkPropertyMetadata(typeof(ConditionEditDialog)));
        }
    }
}
