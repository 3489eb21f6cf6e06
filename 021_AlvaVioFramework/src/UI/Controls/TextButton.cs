using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Кнопка с текстом (плоская кнопка меню и диалогов). Отдельный тип, чтобы неявные стили темы относились только к нему.
    /// </summary>
    public class TextButton : Button
    {
    }
}
