/*
 * Templated control for the no-project state. It defines no logic of its own, so its whole
 * appearance comes from the default style keyed to its type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Controls
{
  /// <summary>
  /// Элемент управления, при отсутствии проекта.
  /// </summary>
  public class NoProjectControl : UserControl, IDisposable
  {
    /// <summary>
    /// Конструктор.
    /// </summary>
    static NoProjectControl()
    {
      // This makes WPF look up the default style by this exact type instead of inheriting the
      // UserControl style.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(NoProjectControl), new FrameworkPropertyMetadata(typeof(NoProjectControl)));
    }

    #region Implementation of IDisposable.

    public void Dispose()
    {
      
    }
    #endregion
  }
}
