using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Маленькая кнопка (удаление, сброс) рядом с полем ввода. Отдельный тип, чтобы неявные стили темы относились только к нему.
    /// </summary>
    public class MicroButton : Button
    {
    }
}
