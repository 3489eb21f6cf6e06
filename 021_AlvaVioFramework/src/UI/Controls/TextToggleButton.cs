using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Кнопка-переключатель с текстом. Отдельный тип, чтобы неявные стили темы относились только к нему.
    /// </summary>
    public class TextToggleButton : ToggleButton
    {
    }
}
