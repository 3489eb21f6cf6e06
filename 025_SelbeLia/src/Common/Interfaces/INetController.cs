/*
 * Declares what outside code may ask of a network controller: changing pin priority (optionally
 * with a time span) and pin data mode, locating runtime pins by item ID, index and pin types,
 * reading archive settings, and queueing a function-block configuration command.
 */
using SelbeLia.Hlp;
using SelbeLia.Hlp.Controllers;
using SelbeLiaLib;
using System;

namespace SelbeLia.Common.Interfaces
{
  /// <summary>
  /// Интерфейс, описывающий функционал, который может использовать объект сетевого контроллера извне
  /// </summary>
  public interface INetController
  {
    void SetPriorityToPin(PinIDInItem pinID, int priority);
    void SetPriorityToPin(PinIDInItem pinID, int priority, TimeSpan priorityTime);
    int DefaultPriorityOfVisualControl { get; }
    ControllerArchiveDef[] AllControllerArchives { get; }
    bool DoArchiving { get; }
    RTPinHlp GetRTPin(int nItemID, int nIndexInItem, PinTypes pinType, EItemPinType itemPinType);
    int FindPin(int nItemID, int nIndexInItem, PinTypes pinType, EItemPinType itemPinType);
    void SetPinDataMode(int globalIndex, EPinDataMode dataMode);
    void PutWriteFBConfigCommandToCommandsQueue(int id);
  };
}
