namespace AlvaVio.Framework.UI.Controls
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Базовый класс для элементов дерева.
  /// </summary>
  public class CommonTreeItem : Control
  {
    /// <summary>
    /// Конструктор.
    /// </summary>
    static CommonTreeItem()
    {
      // Derived item types reuse this theme style unless they override the key again.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(CommonTreeItem), new FrameworkPropertyMetadata(typeof(CommonTreeItem)));
    }
  }
}
