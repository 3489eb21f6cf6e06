/*
 * Builds and parses the debugger request for a controller. One constructor sends a command for a
 * single user task; the other sends an all-zero body that only polls state. ProcessResult checks
 * the task count in the reply and hands each task's running flag and next FB to its TaskDebuger.
 */
using System;
using System.Linq;
using Controllers.RT.Commands;

namespace Controllers.RT.Debuging
{
    public class DebugerCommand : ControllerCommand
    {
        public DebugerCommand(TaskDebuger debuger, EDebugerCommand debugerCommand, int goalFb)
            : base(0x40, debuger.Manager.CurrentDriver)
        {
            // Request body: command byte, a zero byte, task number and goal FB as 16-bit values,
            // then the CRC.
            AddBytesToCommand((byte) debugerCommand);
            AddBytesToCommand((byte) 0);
            AddBytesToCommand(BitConverter.GetBytes((Int16) debuger.UserTask.UserTaskNumber));
            AddBytesToCommand(BitConverter.GetBytes((Int16) goalFb));
            AddCrcToMessage();

            // The reply holds 7 fixed bytes plus 4 per configured user task, so 3 tasks give 19
            // bytes.
            _replyMessageLength = 7 +  _driver.ProxyFB.Config.UserTasks.Count * 4;
        }

        public DebugerCommand(ControllerDriver driver)
            : base(0x40, driver)
        {
            AddBytesToCommand((byte)0);
            AddBytesToCommand(new byte[]{0,0,0,0,0});
            AddCrcToMessage();
            _replyMessageLength = 7 + _driver.ProxyFB.Config.UserTasks.Count*4;
        }

        protected override bool ProcessResult()
        {
            //debugerCommand+ numberOfUserTask+ debugerState
            Int16 debugerState = BitConverter.ToInt16(ReplyMessage, 3);
            short numberOfUserTask =(short) _driver.ProxyFB.Config.UserTasks.Count;
            if (debugerState != numberOfUserTask)
            {
                return ProcessError(
                    string.Format(
                        "Не верное количество пользовательских задач в контролере {0} в системе {1}",
                        debugerState, numberOfUserTask));
            }
            for (int userTaskNumber = 0; userTaskNumber < numberOfUserTask;userTaskNumber ++ )
            {
                TaskDebuger debuger = _driver.Manager.GetTaskDebuger(userTaskNumber);
                if (debuger != null)
                {
                    // Task entries start at byte 5 and take 4 bytes each: task 2 reads its flags
                    // at 13 and its next FB at 15.
                    int offset = 5 + userTaskNumber*4;
                    Int16 info = BitConverter.ToInt16(ReplyMessage, offset);
                    int nextFb = BitConverter.ToInt16(ReplyMessage, offset + 2);
                    if (nextFb < 0 || nextFb >= debuger.UserTask.Items.Count)
                    {
                        return ProcessError(string.Format("Некорректный номер ФБ {0} у задачи {1}", nextFb,userTaskNumber));
                    }

                    // Flag bit 1 set means the task is stopped, so running is passed as that bit
                    // being clear.
                    debuger.UpdateDataFromCommand((info & 2) == 0, nextFb, _driver);
                }
            }

            return true;
        }


    
    }
}
