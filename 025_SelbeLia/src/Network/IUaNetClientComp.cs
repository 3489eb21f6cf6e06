/*
 * Declares connection notifications, a protection flag, a lookup of system info per target, and
 * subscription to items.
 */
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using System;


namespace SelbeLia.Network
{
  /// <summary>
  /// Интерфейс компонента связи.
  /// </summary>  
  public interface IUaNetClientComp
  {
    /// <summary>
    /// connectedToMain is nullable, so null is possible besides true and false.
    /// </summary>
    void OnConnectedToMainChanged(bool? connectedToMain);
    bool CheckProtection { get; }
    event Action<Object, bool> ConnectionStateChanged;
    IUaNetSystemInfo GetOrCreateSysInfo(string targetName);
    void SubscribeToItem(ITreeItemHlp item);
  }
}
