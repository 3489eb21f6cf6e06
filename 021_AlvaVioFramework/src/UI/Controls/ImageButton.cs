using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Кнопка со значком (добавление, удаление строки списка). Отдельный тип, чтобы неявные стили темы относились только к нему.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
