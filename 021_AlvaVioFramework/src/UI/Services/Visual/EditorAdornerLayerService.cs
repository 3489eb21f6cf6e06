/*
 * Marks the visual instance whose element's adorner layer BaseItemAdornerService uses for
 * decorator adorners.
 */
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Visual;

namespace AlvaVio.Framework.UI.Services.Visual
{
    [DisplayName("Сервис слоя адорнера")]
    [Description("Адорнеры отрисовываются на уровне того элемента, у которого задан данный сервис")]
    public class EditorAdornerLayerService : VisualService
    {
    }
}
