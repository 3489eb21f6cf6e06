using System;
using System.Windows;
using System.Windows.Controls;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.ViewModels;

namespace SelbeLia.Controllers.UI.OPCDA.Client.DT.Controls
{
  /// <summary>
  /// Контрол для выбора OPC DA сервера
  /// </summary>
  public partial class SelectOpcServerControl : UserControl, IDisposable
  {
    /// <summary>
    /// Raised when the view model reports that selection is complete. With no subscribers, nothing
    /// happens.
    /// </summary>
    public event Action Close;

    /// <summary>
    /// Конструктор
    /// </summary>
    public SelectOpcServerControl()
    {
      //Инициализация компонентов
      InitializeComponent();

      //Добавление обработчика на событие выбора OPC DA сервера
      ((SelectServerControlViewModel)DataContext).SelectionOfCompleted += () => Close?.Invoke();
    }

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    public void Dispose()
    {
    } 
  }
}
