/*
 * Carries node value changes, with name, value, source time and status code, and changes to
 * subscription state.
 */
using System;


namespace SelbeLia.Network
{
  public delegate void SysNodeValueChangedHandler(string name, object value, DateTime sourceTime, uint statusCode);

  public interface IUaNetSystemInfo
  {
    event SysNodeValueChangedHandler SysNodeValueChanged;
    event Action<object, bool> SubscribedChanged;
  }
}
