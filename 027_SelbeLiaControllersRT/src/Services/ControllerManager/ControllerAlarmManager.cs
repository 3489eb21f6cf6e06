using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services.Project;

using SelbeLia.Common.Events;
using SelbeLia.Hlp.Events;
using SelbeLia.Services.ConditionsService;

using System;
using System.Collections.Generic;

namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    class ControllerAlarmManager : AlarmManagerHlp
    { 
        private readonly ControllerSession _session;
        private readonly ConditionsService _conditionsService;
        private readonly HashSet<ESysConditions> _activeConditions  =new HashSet<ESysConditions>();
        public ControllerAlarmManager(ControllerSession session):base(null)
        {
            _session = session;
            _conditionsService = ConditionsService.New();
        }
        public override void OnSystemConditionTimed(ESysConditions condition, int elementID, string message,
            EventStatus eventStatus, DateTime time, long objectStateId = 0, bool? isMain = null)
        {
            var messageService = _session.Config.ProjectInstance.GetService<IUIService>();
            if (messageService == null)
                return;
            // Only conditions for this session's controller are shown; others are ignored.
            if (elementID != _session.RedundancyManager.ControllerID)
                return;
            var source = _session.Config.ControllerInstance;
            // The set tracks which conditions are raised, so duplicate EventOn and EventOff events for
            // the same condition produce no duplicate or spurious messages.
            lock (_activeConditions)
            {
                if (eventStatus == EventStatus.EventOn || eventStatus == EventStatus.SimpleEvent)
                {
                    // A repeated EventOn is dropped, while a SimpleEvent (no on/off pair) always passes
                    // through to refresh the message.
                    if (_activeConditions.Add(condition) == false && eventStatus == EventStatus.EventOn)
                        return;
                }
                else
                {
                    if (_activeConditions.Remove(condition) == false)
                        return;
                }
            }
            // EventOff has removed the condition from the set and removes the message.
            if (eventStatus == EventStatus.EventOff)
            {
                messageService.RemoveMessage(source, typeof(SystemMessage), condition);
                return;
            }
            var cond = _conditionsService[condition];
            MessageType messageType;
            // Alarms (category Error, "Аварий/Тревог") show as Error, system errors as Warning,
            // Warning as a System message; other categories give no message.
            switch (cond.Category)
            {
                case SysCategories.Error:
                    messageType = MessageType.Error;
                    break;
                case SysCategories.SystemError:
                    messageType = MessageType.Warning;
                    break;
                case SysCategories.Warning:
                    messageType = MessageType.System;
                    break;
                default:
                    return;
            }
            var systemMessage = new SystemMessage
            {
                Source = source,
                SourceCondition = condition,
                SourceName = isMain == null ? source.DisplayName : _session.RedundancyManager.GetControllerName(isMain.Value),
                Message = message,
                Description = message,
                ShowWindowOnAdd = (messageType == MessageType.Error || messageType == MessageType.Warning),
                Type = messageType
            };
            messageService.AddMessage(systemMessage);
        }

    }
}
