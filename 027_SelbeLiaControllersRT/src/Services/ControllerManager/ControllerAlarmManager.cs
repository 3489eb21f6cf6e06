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
            // The set tracks which conditions are raised, so duplicate Occur and Off events for
            // the same condition produce no duplicate or spurious messages.
            lock (_activeConditions)
            {
                if (eventStatus == EventStatus.Occur || eventStatus == EventStatus.ReOccur)
                {
                    // A repeated Occur is dropped, while ReOccur always passes through to refresh
                    // the message.
                    if (_activeConditions.Add(condition) == false && eventStatus == EventStatus.Occur)
                        return;
                }
                else
                {
                    if (_activeConditions.Remove(condition) == false)
                        return;
                }
            }
            // Any status other than Occur or ReOccur has already removed the condition from the
            // set; only Off removes the message.
            if (eventStatus == EventStatus.Off)
            {
                messageService.RemoveMessage(source, typeof(SystemMessage), condition);
                return;
            }
            var cond = _conditionsService[condition];
            MessageType messageType;
            // Categories map one step down: Error shows as Warning, Warning as Information; other
            // categories give no message.
            switch (cond.Category)
            {
                case SysCategories.Alarm:
                    messageType = MessageType.Alarm;
                    break;
                case SysCategories.Error:
                    messageType = MessageType.Warning;
                    break;
                case SysCategories.Warning:
                    messageType = MessageType.Information;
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
                ShowWindowOnAdd = (messageType == MessageType.Alarm || messageType == MessageType.Warning),
                Type = messageType
            };
            messageService.AddMessage(systemMessage);
        }

    }
}
