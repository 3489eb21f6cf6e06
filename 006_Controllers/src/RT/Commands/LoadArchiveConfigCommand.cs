/*
 * Loads the "archives.bin" file into the controller through LoadFileCommand, always adding the
 * UseRestartCommand option. When the driver reports that no restart is needed, the restart step
 * sends a 0x49 request instead, and on success the driver state records whether the archive
 * configuration differed.
 */
using System.IO;
using Controllers.Configuration;

namespace Controllers.RT.Commands
{
    /// <summary>
    /// Команда на загрузку конфигурации архива
    /// </summary>
    public class LoadArchiveConfigCommand : LoadFileCommand
    {
        public LoadArchiveConfigCommand(ControllerDriver driver, Stream inputStream, Options options,
                                        int checkByteCount, ConfigLoadingStatus status)
            : base(driver, inputStream, "archives.bin", options | Options.UseRestartCommand, checkByteCount, status)
        {}

        protected override void SendRestart()
        {
            // если не требуется перезагрузка, то будет создана команда "очистка контекста z"
            if (_driver.ControllerLoadOptions != ControllerLoadOptions.NoNeedRestart)
                base.SendRestart();
            else
            {
                // The replacement frame is signature 0x49, one zero byte and four zero bytes,
                // followed by the CRC. A 6-byte reply is expected.
                InitRequest();
                AddStartSignature(0x49);
                AddBytesToCommand((byte) 0);
                AddBytesToCommand(new byte[4]);
                AddCrcToMessage();
                _replyMessageLength = 6;
            }
        }

        protected override void LoadConfigSuccess(bool same)
        {
            // ArchiveConfigDiffer is set to true only when the loaded data is not the same and the
            // command is still in the Start state. Every other call clears it.
            _driver.State.ArchiveConfigDiffer = !same && _state == State.Start;
            base.LoadConfigSuccess(same);
        }
    }
}
