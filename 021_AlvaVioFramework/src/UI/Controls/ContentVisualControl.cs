/*
 * Builds its content once, on first load: the text of Tag names a visual type, a new instance of
 * that type is created through the types manager, and its visual element becomes the content. If
 * Tag is null, the content is left unchanged.
 */
using System.Windows;

namespace AlvaVio.Framework.UI.Controls
{
  using Core.DataModel.Instances;
  using Core.DataModel.Types;

  using ContentControl = System.Windows.Controls.ContentControl;

  /// <summary>
  /// Визуал, отображающий содержимое другого визуала
  /// </summary>
  public class ContentVisualControl : System.Windows.Controls.ContentControl
  {
    #region Constructor

    /// <summary>
    /// Конструктор
    /// </summary>
    public ContentVisualControl()
    {
      Loaded += ContentVisualControl_Loaded;
    }

    private void ContentVisualControl_Loaded(object sender, RoutedEventArgs e)
    {
      // The handler unsubscribes itself first, so the content is built only once even if the
      // control is unloaded and loaded again.
      Loaded -= ContentVisualControl_Loaded;
      if (Tag != null)
      {
        var visualType = TypesManager.Instance.GetVisualType(Tag.ToString());
        var instance = (VisualInstance)visualType.CreateInstance(null, null);
        var visual = instance.VisualCreator.VisualElement;
        Content = visual;
      }
    }

    #endregion
  }
}
