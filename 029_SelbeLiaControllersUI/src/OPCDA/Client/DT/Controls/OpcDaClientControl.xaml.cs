using System;
using System.Windows;
using System.Windows.Controls;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.ViewModels;

namespace SelbeLia.Controllers.UI.OPCDA.Client.DT.Controls
{
  /// <summary>
  /// Контрол отображения OPC DA сервера
  /// </summary>
  public partial class OpcDaClientControl : UserControl, IDisposable
  {
    /// <summary>
    /// The cast throws if DataContext holds another type. The constructor relies on
    /// InitializeComponent having set it.
    /// </summary>
    public OpcDaEditorControlViewModel OpcDaEditorControlDc => (OpcDaEditorControlViewModel)DataContext;

    /// <summary>
    /// Both events re-raise the tree's checkbox group handlers, passing the original sender and
    /// arguments unchanged. They fire only while the view model's tree control is the one hooked in
    /// the constructor.
    /// </summary>
    public event RoutedEventHandler Checked;
    public event RoutedEventHandler Uncheked;

    /// <summary>
    /// Конструктор
    /// </summary>
    public OpcDaClientControl()
    {
      //Инициализация компонентов
      InitializeComponent();

      //Добавление обработчика на событие  выделения чекбокса
      OpcDaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxCheckedHandler += (sender, e) => Checked?.Invoke(sender, e);

      //Добавление обработчика на событие потери выделения чекбокса
      OpcDaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxUnCheckedHandler += (sender, e) => Uncheked?.Invoke(sender, e);

      //Адрес сервера перечитывается при возврате фокуса (после окна выбора сервера)
      GotFocus += (sender, e) => OpcDaEditorControlDc.OnGotFocus();
    }

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    public void Dispose()
    {
    }
  }
}
