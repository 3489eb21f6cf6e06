/*
 * Writes one redundancy-related flag to the controller as a single-pin write. RedundantState
 * carries the program-failure state and whether it was set by hand. One constructor writes that
 * state to the manager's program-failure pin; the other writes an ignore-failure flag to its own
 * pin. Both fill the request through Init.
 */
using System;
using Controllers.Configuration;

namespace Controllers.RT.Commands
{
    public class RedundantState
    {
        public readonly bool ManualProgramFailure;
        public readonly bool ProgramFailure;

        public RedundantState(bool manual, bool programFailure)
        {
            ManualProgramFailure = manual;
            ProgramFailure = programFailure;
        }
    }

    public class WriteRedundantStateCommand : ControllerCommand
    {
        protected WriteRedundantStateCommand()
        {
        }

        /// <summary>
        /// The command code is 0x21 or 0x22 by address type.
        /// </summary>
        public WriteRedundantStateCommand(RedundantState state, ControllerDriver driver, GlobalPinAddressType addressType)
            : base(addressType == GlobalPinAddressType.Index ? (byte) 0x21 : (byte) 0x22, driver)
        {
            var nativeValue = new NativeValue(state.ProgramFailure, driver.Instance.SizeParamValue);
            // A manual failure is expressed by the ValueBlocked flag on the same value, not by a
            // separate write.
            if (state.ManualProgramFailure)
                nativeValue.Flags |= ValueFlags.ValueBlocked;
            Init(addressType, driver.Manager.ProgramFailureGlobalPin, nativeValue);
        }

        public WriteRedundantStateCommand(bool ignoreFailure, ControllerDriver driver, GlobalPinAddressType addressType)
            : base(addressType == GlobalPinAddressType.Index? (byte)0x21 : (byte)0x22,driver)
        {
            Init(addressType, driver.Manager.IgnoreFailureGlobalPin,
                new NativeValue(ignoreFailure, driver.Instance.SizeParamValue));
        }

        /// <summary>
        /// Request: count 1, the pin address, the value bytes, then the CRC; the reply is 8 bytes.
        /// </summary>
        private void Init(GlobalPinAddressType addressType, GlobalPinDef globalPinDef, NativeValue nativeValue)
        {
            _replyMessageLength = 8;
            AddBytesToCommand(BitConverter.GetBytes((short) 1));
            AddBytesToCommand(globalPinDef.GetAddressBytes(addressType));
            AddBytesToCommand(nativeValue.GetBytes(false));
            AddCrcToMessage();
        }

        protected override bool ProcessResult()
        {
            byte error = ReplyMessage[3];
            Int16 count = BitConverter.ToInt16(ReplyMessage, 4);
            // The controller must report error 0 and exactly one item written; anything else goes
            // to ProcessError.
            if (error != 0 || count != 1)
            {
                return ProcessError(
                    String.Format("Ошибка записи состояния в узел (code={0}, count={1})",
                    error, count));
            }
            return true;
        }
    }
}
