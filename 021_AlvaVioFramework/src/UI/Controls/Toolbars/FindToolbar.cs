namespace AlvaVio.Framework.UI.Controls.Toolbars
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Панель поиска (фильтрации) на доступных для этого контроллах.
  /// </summary>
  public class FindToolbar : Control
  {
    /// <summary>
    /// Конструктор.
    /// </summary>
    static FindToolbar()
    {
      // The toolbar's look comes entirely from the theme style keyed by FindToolbar.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(FindToolbar), new FrameworkPropertyMetadata(typeof(FindToolbar)));
    }
  }
}
