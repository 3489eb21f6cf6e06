using SolreVel.Bus;
using SolreVel.Common;
using SolreVel.Notifications;

namespace SolreVel.Vm
{
  /// <summary>
  /// Оповещает о том, что происходит "тяжелая" операция, во время которой нужно заблокировать
  /// пользовательский ввод
  /// Использование: 
  /// using (new BIndicator())
  /// {
  ///   DoLongOperation();
  ///   DoLongOperation2();
  /// }
  /// </summary>
  public class BIndicator : System.IDisposable
  {
    public BIndicator()
    {
      // Busy is raised as soon as the object is built, so create it immediately before the heavy
      // work, normally in a using block.
      SingletonBase<TrayBus, ITrayBus>.Instance.Raise(new BusyNotification(true));
    }

    public void Dispose()
    {
      // Busy(false) is raised on every Dispose call with no guard, so disposing twice sends it
      // twice.
      SingletonBase<TrayBus, ITrayBus>.Instance.Raise(new BusyNotification(false));
    }
  }
}
