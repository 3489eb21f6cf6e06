namespace AlvaVio.Framework.UI.Controls
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Элемент дерева, используемый в визуалах редактирования списков состояний и переменных.
  /// </summary>
  public class HasDefaultActionTreeItem : Control
  {
    /// <summary>
    /// Указывает, поддерживает ли узел действие по умолчанию.
    /// </summary>
    public bool HasDefaultAction
    {
      // Registered without metadata, so the value is false until a template, style or binding sets
      // it.
      get { return (bool)GetValue(HasDefaultActionProperty); }
      set { SetValue(HasDefaultActionProperty, value); }
    }

    /// <summary>
    /// Указывает, поддерживает ли узел действие по умолчанию.
    /// </summary>
    public static DependencyProperty HasDefaultActionProperty = DependencyProperty.Register("HasDefaultAction", typeof(bool), typeof(HasDefaultActionTreeItem));
  }
}
