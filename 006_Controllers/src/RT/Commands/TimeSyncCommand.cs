/*
 * Sets the controller clock to the current UTC time. On newer controller programs it also asks for
 * correction data, which ProcessResult stores on the driver's CacheAndFlags.
 */
using System;
using Controllers.ControllerTypes;
using Controllers.RT.Archive;

namespace Controllers.RT.Commands
{
    public class TimeSyncCommand : RerunnableControllerCommand
    {

        private readonly TimeSyncMethod _method;
        /// <summary>
        /// Filled by InitCommand; ProcessResult reads it to know whether the reply carries
        /// correction data.
        /// </summary>
        private ESetTimeFlags _flags;

        
        protected TimeSyncCommand()
        { }
        
        public TimeSyncCommand(ControllerDriver driver, TimeSyncMethod method)
            : base((byte) 0x43, driver)
        {
            _method = method;
        }

        public override void InitCommand()
        {
            InitRequest();
            AddStartSignature(0x43);
            var now = DateTime.UtcNow;
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("TimeSyncCommand.InitCommand", "now = {0}", now);
            AddBytesToCommand(ArchiveTime.DateTimeToArchiveTime(now));
            _replyMessageLength = 6;
            
            // Programs at or above this version take a flags word and return 12 more bytes, 18 in
            // all; older ones leave _flags empty, so ProcessResult skips parsing.
            if (_driver.State.ControllerProgramVersion >= 0x100013F)
            {
                _flags |= ESetTimeFlags.stfReturnCorrectionTime;
                // ForArchive also applies the correction time and None only checks the time; other
                // methods send just the return flag.
                if (_method == TimeSyncMethod.ForArchive)
                    _flags |= ESetTimeFlags.stfUseCorrectionTime;
                else
                    if (_method == TimeSyncMethod.None)
                        _flags |= ESetTimeFlags.stfOnlyCheckTime;
                AddBytesToCommand((int)_flags);
                _replyMessageLength += 12;
            }
            AddCrcToMessage();
        }

        protected override bool ProcessResult()
        {
            if ((_flags & ESetTimeFlags.stfReturnCorrectionTime) != 0)
            {
                // Offset 4 holds the difference in whole seconds, and offset 8 an archive-format
                // time that is compared with local UTC now.
                _driver.CacheAndFlags.TimeDifference = TimeSpan.FromSeconds(BitConverter.ToInt32(ReplyMessage, 4));
                var prevArchiveTime = ArchiveTime.ArchiveTimeToDateTime(ReplyMessage, 8);
                var diff = prevArchiveTime - DateTime.UtcNow;
                // Cuts sub-millisecond ticks toward zero: +1.2345678 s becomes +1.234 s and
                // -1.2345678 s becomes -1.234 s, since % keeps the sign of the dividend.
                diff -= TimeSpan.FromTicks(diff.Ticks % TimeSpan.TicksPerMillisecond);
                _driver.CacheAndFlags.SysTimeDifference = diff;
            }
            return true;
        }
    }
}
