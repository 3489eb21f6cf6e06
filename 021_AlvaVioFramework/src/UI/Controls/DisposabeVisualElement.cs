/*
 * Disposing this visual element disposes the VisualInstance held in its DataContext. If the
 * DataContext is not a VisualInstance, Dispose does nothing.
 */
using System;
using System.Windows;

namespace AlvaVio.Framework.UI.Controls
{
  using Core.DataModel.Instances;

  /// <summary>
  /// Визуальный элемент с поддержкой IDisposable
  /// </summary>
  public class DisposabeVisualElement : VisualElement, IDisposable
  {
    protected override void VisualElement_Unloaded(object sender, RoutedEventArgs e)
    {
      base.VisualElement_Unloaded(sender, e);
    }

    public void Dispose()
    {
      var instance = DataContext as VisualInstance;
      instance?.Dispose();
    }

    
  }
}
