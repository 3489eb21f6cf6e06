/*
 * Queries a controller's state and turns the reply into properties and driver events. InitCommand
 * builds the request frame with the static GetRequest, using the driver's session code and the
 * binary config's version ID. ProcessResult decodes a reply that has passed validation, checks the
 * protection value and raises or clears a fault event for each of six state flags. The fault
 * messages come from the ControllerStateFlagsInfoAttribute on those enum members. On success the
 * command passes itself to the driver's ChangeConnectionState; on error it first sets its flags to
 * NoConnection and then makes the same call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using AlvaVio.Library;
using SelbeLia.Common.Events;
using SelbeLia.Common.Logging;
using Controllers.RT.Statistics;

namespace Controllers.RT.Commands
{
    /// <summary>
    /// Attached to ControllerStateFlags members so CheckFaultFlags can find the event text and
    /// system condition for each fault bit through reflection.
    /// </summary>
    public class ControllerStateFlagsInfoAttribute : Attribute
    {
        public readonly String Message;
        public readonly ESysConditions Condition;
        public ControllerStateFlagsInfoAttribute(String message, ESysConditions condition)
        {

            this.Message = message;
            this.Condition = condition;
        }
    }

    /// <summary>
    /// Класс, описывающий команду запроса состояния контроллера.
    /// </summary>
    public class CheckConnectionCommand : RerunnableControllerCommand
    {
        #region properties
        /// <summary>
        /// Session code taken from the driver. It is sent as the control number and is also the
        /// input to the protection check in ProcessResult.
        /// </summary>
        uint _value;
        uint _controllerProgramVersion;

        /// <summary>
        /// Becomes true only when ProcessResult runs. ProcessError does not change it.
        /// </summary>
        bool _connectionIsAlive;
        bool _protectionIsOK;
        uint _counter;
        bool _inReserv;
        bool _hasError;
        bool _failure;
        bool _manualProgramFailure;
        bool _programFailure;
        bool _configDiffer;
        bool _canAccessParamsByID;
        bool _use8ByteParam;
        bool _ignoreFailure;
        /// <summary>
        /// Raw flag word from reply offset 11. ProcessError replaces it with NoConnection before
        /// notifying the driver.
        /// </summary>
        ControllerStateFlags _stateFlags;
        uint _availableFeatures;
        int _platformId;
        ControllerStartError	_controllerStartError;

        public uint AvailableFeatures
        {
            get
            {
                return _availableFeatures;
            }
            
        }


        #endregion 

        /// <summary>
        /// Default frame for device 0 with a zero control number and a 16-byte zero configuration
        /// ID.
        /// </summary>
        public static ArrayList GetRequest()
        {


            return GetRequest(0, 0, 0, new byte[16]);
        }

        /// <summary>
        /// Frame layout: device number, 0x41, subcommand 0x41, 0x02, the 4-byte control number, the
        /// 2-byte expected reply length, the configuration ID bytes, then a 2-byte CRC computed
        /// over everything before it. With a 16-byte ID that is 4+4+2+16+2 = 28 bytes. Multi-byte
        /// fields use BitConverter, so they are in the machine's byte order.
        /// </summary>
        public static ArrayList GetRequest(byte deviceNum, byte flags, uint value, byte[] configVersionID)
        {
            ArrayList command = new ArrayList
            {
                deviceNum,
                (byte)0x41,
                (byte)0x41,
                (byte)0x02
            };

            // Добавляем значения контрольного числа
            command.AddRange(BitConverter.GetBytes(value));
            // Tells the controller the reply size this side expects, here 28.
            command.AddRange(BitConverter.GetBytes((ushort)GetReplayLength()));

            //добавляем id конфигурации
            command.AddRange(configVersionID);

            // добавляем CRC.
            byte[] crc = BitConverter.GetBytes(CRC.Calculate((byte[])command.ToArray(typeof(byte))));
            // The CRC's low byte goes first and its high byte second, the same order
            // AddCrcToMessage uses.
            command.Add(crc[0]);
            command.Add(crc[1]);

            return command;
        }

        /// <summary>
        /// The reply is 3 header bytes, version at 3, features at 7, state flags at 11, protection
        /// value at 15, counter at 19, platform at 23 and start error at 24–25. Bytes 26–27 are not
        /// read by ProcessResult.
        /// </summary>
        public static int GetReplayLength()
        {
            // размер результата - 28 байт
            return 28;
        }

        /// <summary>
        /// Reads four bytes at offset 7, the same position ProcessResult stores as available
        /// features.
        /// </summary>
        public static int GetControllerID(byte[] replyMessage)
        {

            return BitConverter.ToInt32(replyMessage, 7);

        }

        /// <summary>
        /// Unlike the instance path, this check requires exactly 28 bytes and subcommand 0x41.
        /// </summary>
        public static bool IsReplyCorrect(byte[] replyMessage, byte deviceNum)
        {
            return ControllerCommand.IsReplyCorrect(replyMessage, GetReplayLength(), deviceNum,0x41) == ReplyStatus.OK;
        }

        protected CheckConnectionCommand()
        {
        }

        /// <summary>
        /// Subcommand 0x41 goes to the base constructor, which writes the start signature.
        /// InitCommand later rebuilds the whole frame.
        /// </summary>
        public CheckConnectionCommand(ControllerDriver driver)
            : base(0x41, driver)
        {
            _value = driver.SessionCode;
        }

        public override void InitCommand()
        {
            // InitRequest empties the buffer, including the start signature the constructor added,
            // so the GetRequest frame does not get a second header.
            InitRequest();
            _subCommandCode = 0x41;
            bh = GetRequest(_deviceNum, 0, _value, _driver.Manager.BinaryConfig.ConfigVersionID);
            // A zero expected length makes the instance reply check skip the exact-length test and
            // require only the three header bytes.
            _replyMessageLength = 0;
        }

        public bool ConnectionIsAlive
        {
            get
            {
                return _connectionIsAlive;
            }
        }
        public bool ProtectionIsOK
        {
            get
            {
                return _protectionIsOK;
            }
        }
        public uint Counter
        {
            get
            {
                return _counter;
            }
        }
        public bool InReserv
        {
            get
            {
                return _inReserv;
            }
        }
        public bool Failure
        {
            get
            {
                return _failure;
            }
        }
        public bool HasError
        {
            get
            {
                return _hasError;
            }
        }
        public bool ManualProgramFailure
        {
            get { return _manualProgramFailure; }
        }
        public bool ProgramFailure
        {
            get
            {
                return _programFailure;
            }
        }
        public bool ConfigDiffer
        {
            get
            {
                return _configDiffer;
            }
        }
        public uint ControllerProgramVersion
        {
            
            get
            {
                return _controllerProgramVersion;
            }
        }


        public bool CanAccessParamsByID
        {
            get
            {
                return _canAccessParamsByID;
            }
         }
        public bool Use8ByteParam
        {
            get { return _use8ByteParam; }
            }        
        /// <summary>
        /// Derived on each read from the stored flag word rather than kept in its own field.
        /// </summary>
        public bool ProcBigEndian
        {
            get { return (_stateFlags & ControllerStateFlags.ProcBigEndian) != 0; }
            }

        public bool IgnoreFailure
        {
            get
            {
                return _ignoreFailure;
            }

        }
        public ControllerStateFlags StateFlags
        {
            get { return _stateFlags; }
        }

        public int PlatformId
        {
            get
            {
                return _platformId;
            }
        }

        public ControllerStartError StartError
        {
            get
            {
                return _controllerStartError;
            }
        }

        /// <summary>
        /// Decodes the reply at the offsets GetReplayLength lists. ConfigDiffer is set only when
        /// the ConfigDiffer bit is on and RTConfigEquals is off. Events for six fault flags are
        /// then raised or cleared in turn: internal module, external module, link to another
        /// controller, link to the upper level, manual inhibition of control and demo mode.
        /// </summary>
        protected override bool ProcessResult()
        {
           
			_connectionIsAlive = true;
            _controllerProgramVersion = BitConverter.ToUInt32(ReplyMessage, 3);
            // A reported version below 0x0100013B is raised to that value, so later version
            // comparisons never see anything lower.
            if (_controllerProgramVersion < 0x0100013B)
            {
                _controllerProgramVersion = 0x0100013B;
            }
            _availableFeatures = BitConverter.ToUInt32(ReplyMessage, 7);
            // The flag word is read as signed Int32 and cast, so the top bit survives as part of
            // the enum value.
            ControllerStateFlags stateFlags = (ControllerStateFlags)BitConverter.ToInt32(ReplyMessage, 11);
            _stateFlags = stateFlags;
            _inReserv = (stateFlags & ControllerStateFlags.InReserv) != 0;

            _failure = (stateFlags & ControllerStateFlags.Failure) != 0;
            
            _hasError = (stateFlags & ControllerStateFlags.HasError) != 0;
            
            _manualProgramFailure = (stateFlags & ControllerStateFlags.ManualProgramFailure) != 0;
            
            _programFailure = (stateFlags & ControllerStateFlags.ProgramFailure) != 0;

            // если конфигурации контроллера и файла сохранения отличаются
            _configDiffer = (stateFlags & ControllerStateFlags.ConfigDiffer) != 0 && (stateFlags & ControllerStateFlags.RTConfigEquals) ==0;
            _canAccessParamsByID = (stateFlags & ControllerStateFlags.CanAccessParamsByID) != 0;
            _use8ByteParam = (stateFlags & ControllerStateFlags.Use8ByteParam) != 0;
            _ignoreFailure = (stateFlags & ControllerStateFlags.IgnoreFailure) != 0;


            // Проверяем флаги неисправностей

            CheckFaultFlags(stateFlags, ControllerStateFlags.InternalModuleFault);
            CheckFaultFlags(stateFlags, ControllerStateFlags.ExternalModuleFault);
            CheckFaultFlags(stateFlags, ControllerStateFlags.ConnectionWithAnotherControllerFault);
            CheckFaultFlags(stateFlags, ControllerStateFlags.ConnectionWithUpperLevelFault);            
            CheckFaultFlags(stateFlags, ControllerStateFlags.HandInhibitionOfControl);
            CheckFaultFlags(stateFlags, ControllerStateFlags.DemoMode);
            

            // When the OEMVersion bit is set, the reply's value must equal the session code XOR a
            // fixed constant, mod 2356395. Otherwise the constant is replaced by the instance's
            // system code. A mismatch only sets ProtectionIsOK to false; the reply is still
            // accepted.
            uint evpValue = BitConverter.ToUInt32(ReplyMessage, 15);
            uint checkValue = ((stateFlags & ControllerStateFlags.OEMVersion) != 0) ? (_value ^ 0xA4F345BB) % 2356395
               :(_value ^ _driver.Instance.SystemCode) % 2356395;
            _protectionIsOK = (evpValue == checkValue);

            _counter = BitConverter.ToUInt32(ReplyMessage, 19);

            // Single byte, so the platform ID ranges from 0 to 255.
            _platformId = ReplyMessage[23];

          	// 16-bit code at offsets 24–25, cast directly to the enum without a range check.
          	_controllerStartError =	(ControllerStartError)BitConverter.ToUInt16(ReplyMessage, 24);


            // Hook for subclasses. It runs after all fields are decoded and before the driver sees
            // the new state.
            CommandSuccessed();
            
            // Passes the whole command to the driver, which reads the properties above.
            _driver.ChangeConnectionState(this);
            return true;
        }
        /// <summary>
        /// The base handling runs first. If it returns false, no state change is reported.
        /// Otherwise the driver is told the connection is lost through the same
        /// ChangeConnectionState call used on success.
        /// </summary>
        protected override bool ProcessError(string message)
        {
            if (!base.ProcessError(message))
            {
                return false;
            }

            _stateFlags = ControllerStateFlags.NoConnection;
            _driver.ChangeConnectionState(this);
            return true;
        }


        /// <summary>
        /// Gets the enum field named by the flag's ToString and reads its attribute. The flag being
        /// set in stateFlags turns the attribute's condition on; the flag being clear turns it off.
        /// Every call therefore reports either state, so a fault that went away is cleared on the
        /// next good reply.
        /// </summary>
        void CheckFaultFlags(ControllerStateFlags stateFlags, ControllerStateFlags flagsForCheck)
        {

            FieldInfo fieldInfo = flagsForCheck.GetType().GetField(flagsForCheck.ToString());

            ControllerStateFlagsInfoAttribute attribute = (ControllerStateFlagsInfoAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(ControllerStateFlagsInfoAttribute));

            if (attribute == null)
            {
                // A flag passed here without the attribute stops ProcessResult before the
                // protection and counter fields are decoded.
                throw new ArgumentException("Данный элемент перечисления не содержит атрибута описания", flagsForCheck.ToString());
            }

            string message = attribute.Message;
            ESysConditions state =attribute.Condition;
            // A set fault flag raises the event; a cleared one ends it.
            EventStatus eventState = ((stateFlags & flagsForCheck) != 0) ? EventStatus.EventOn: EventStatus.EventOff;
            _driver.SetEventState(state, message, eventState);
        }

        /// <summary>
        /// Empty by default and called only from ProcessResult.
        /// </summary>
        protected virtual void CommandSuccessed()
        {
        }

    }
}
