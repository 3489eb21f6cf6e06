/*
 * A TabControl that adds two dependency properties for styles and templates to read: the side
 * where an extra header area docks, and the control template for that area.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.View.UI.Controls
{
  public class ExtendedTabControl : TabControl
  {
    /// <summary>
    /// Registered without metadata, so the default is Dock.Left.
    /// </summary>
    public static DependencyProperty ExtensionDockProperty = DependencyProperty.Register("ExtensionDock", typeof(Dock), typeof(ExtendedTabControl));
    public Dock ExtensionDock
    {
      get { return (Dock)GetValue(ExtensionDockProperty); }
      set { SetValue(ExtensionDockProperty, value); }
    }

    /// <summary>
    /// Defaults to null when no template is assigned.
    /// </summary>
    public static DependencyProperty HeaderExtensionProperty = DependencyProperty.Register("HeaderExtension", typeof(ControlTemplate), typeof(ExtendedTabControl));
    public ControlTemplate HeaderExtension
    {
      get { return (ControlTemplate)GetValue(HeaderExtensionProperty); }
      set { SetValue(HeaderExtensionProperty, value); }
    }
  }
}
