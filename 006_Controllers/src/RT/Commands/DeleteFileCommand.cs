/*
 * Asks the controller to delete a named file with subcommand 0x38 and maps a nonzero result code
 * to a described error. InitCommand rebuilds the frame, and ProcessResult reads the one-byte
 * result. OnError also raises the WaitingFileCommand event with the file name before deferring to
 * the base handling.
 */
using AlvaVio.Library;
using SelbeLia.Common.Logging;
using Controllers.RT.Statistics;
using SelbeLia.Common.Events;

namespace Controllers.RT.Commands
{
    public class DeleteFileCommand:RerunnableControllerCommand
    {
        string _controllerFile;

        protected DeleteFileCommand()
        {

        }

        public DeleteFileCommand(ControllerDriver driver, string controllerFile)
            : base(0x38, driver)
        {

            _controllerFile = controllerFile;
        }

        public string ControllerFile
        {
            get
            {
                return _controllerFile;
            }

        }

        public override void InitCommand()
        {
            InitRequest();
            // InitRequest removed the constructor's signature, so it is written again before the
            // two fixed bytes 1 and 0 and the length-prefixed UTF-8 name.
            AddStartSignature(0x38);

            AddBytesToCommand((byte)1);
            AddBytesToCommand((byte)0);
                    
            AddBytesToCommand(ConversionUtils.GetUTF8StringWithLength(ControllerFile));
            
           

            // The reply must be exactly 6 bytes: the 3-byte header, the result code at offset 3
            // and two more bytes covered by the CRC check.
            _replyMessageLength = 6;

            AddCrcToMessage();
        }

        protected override bool ProcessResult()
        {
            // A code of 0 means success. Any other value is stored, its text is looked up in
            // ErrorsDescriptions and it goes through ProcessError.
            byte errorCode = ReplyMessage[3];
            if (errorCode>0)
            {
                SetCustomError(errorCode);
                string description = GetErrorDescription(errorCode);
                return ProcessError(description);
            }

            if (_commandLogger.CachedEnabled)
            {
                _commandLogger.Trace("DeleteFileCommand.ProcessResult", _controllerFile);
            }
            return true;
        }

        /// <summary>
        /// The event message combines the file name and the error text, for example "Ошибка
        /// удаления файла a.bin : WrongCRC".
        /// </summary>
        protected override bool OnError(string message)
        {
            string s = string.Format("Ошибка удаления файла {0} : {1}", _controllerFile, message);
            _driver.SetEventState(ESysConditions.WaitingFileCommand, s, EventStatus.EventOn);
            if (_commandLogger.CachedEnabled)
            {
                _commandLogger.Trace("DeleteFileCommand.OnError", s);
            }

            return base.OnError(message);
        }

    }
}
