/*
 * Serializable pin kinds where each combined kind's value is the sum of single values, e.g.
 * PinPout 3 = 1 + 2.
 */
using System;
using System.Windows;
using Opc.Ua;

namespace SelbeLia.Controllers.UI.OPCUA.Client.Common.Data
{
  [Serializable]
  public enum PinType
  {
    Pout = 1,
    Pin = 2,
    PinPout = 3,
    HistoryRead = 4,
    CurrentWriteHistoryRead = 5,
    CurrentReadHistoryRead = 6,
    CurrentReadCurrentWriteHistoryRead = 7
  }
}
