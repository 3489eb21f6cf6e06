/*
 * Builds a request with function code 75 that asks the controller for data of a given request
 * type, optionally carrying a request body, and turns the reply into a result code and a response
 * byte array. The constructor fixes the expected response size. InitCommand serializes the request
 * frame. ProcessResult reads the reply, stores the result, and passes the command itself to the
 * completion callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Controllers.RT.Commands
{
    /// <summary>
    /// Команда на получение информации от контроллера
    /// </summary>
    public class GetDataCommand: RerunnableControllerCommand
    {
        private readonly GetDataRequestType _requestType;
        private readonly Action<GetDataCommand> _completed;
        private readonly int _responseSize;
        private readonly byte[] _request;
        private uint _flags;

        private byte _resultCode;
        private byte[] _response;

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        protected GetDataCommand()
        {}

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="driver">Драйвер контроллера</param>
        /// <param name="requestType">Тип запрос</param>
        /// <param name="completed">Обработчик выполнения команды</param>
        /// <param name="responseSize">Размер ответа</param>
        /// <param name="request">Запрос</param>
        public GetDataCommand(ControllerDriver driver, GetDataRequestType requestType, Action<GetDataCommand> completed,
                              int responseSize, byte[] request)
            : base(75, driver)
        {
            _requestType = requestType;
            _completed = completed;
            // A negative responseSize means "as large as the controller allows": for example, -1
            // becomes driver.Manager.Ability.MaxContextSize.
            _responseSize = responseSize < 0 ? driver.Manager.Ability.MaxContextSize : responseSize;
            _request = request;
        }

        /// <summary>
        /// Ответ
        /// </summary>
        public byte[] Response
        {
            get { return _response; }
        }

        /// <summary>
        /// Код ответа (за исключением ошибок связи)
        /// </summary>
        public byte ResultCode
        {
            get
            {
                return _resultCode;
            }
        }

        /// <summary>
        /// Frame layout in send order: signature 75, the request type byte, _flags as an int, the
        /// response size as a short, the request length as a short, the request bytes, then the
        /// CRC.
        /// </summary>
        public override void InitCommand()
        {
            if (_commandLogger.CachedEnabled)
                _commandLogger.Trace("GetDataCommand.InitCommand", "requestType = {0}", _requestType);

            InitRequest();
            AddStartSignature((byte)75);
            AddBytesToCommand((byte)_requestType);
            AddBytesToCommand((int)_flags);
            if (_driver.Manager.Ability.SupportVariableReplyLength)
            {
                // если тело ответа будет иметь переменный размер, то в запросе это указывается
                // предельным размером
                AddBytesToCommand((short)0);
                // With variable-length replies the command sets no fixed expected reply length,
                // matching the zero size written just above.
                _replyMessageLength = 0;
            }
            else
            {
                AddBytesToCommand((short)_responseSize);
                // The expected length is 6 header bytes, then the body, then 2 trailing bytes. For
                // example, a responseSize of 100 gives 108. The header matches ProcessResult,
                // which reads the result at offset 3, the length at offsets 4..5 and the body from
                // offset 6.
                _replyMessageLength = 6 + _responseSize + 2;
            }

            // A null request is encoded as a zero length with no body bytes, so the frame layout
            // stays the same either way.
            if (_request != null)
            {
                AddBytesToCommand((short) _request.Length);
                AddBytesToCommand(_request);
            }
            else
                AddBytesToCommand((short) 0);
            AddCrcToMessage();
        }

        protected override bool ProcessResult()
        {
            _resultCode = ReplyMessage[3];
            // The body length comes from the reply itself, not from _responseSize. For example, a
            // size of 10 copies reply bytes 6..15 into _response.
            ushort size = BitConverter.ToUInt16(ReplyMessage, 4);
            _response = new byte[size];
            Array.Copy(ReplyMessage, 6, _response, 0, size);
            // The callback runs after _resultCode and _response are set, so the handler can read
            // Response and ResultCode from the command it receives.
            if (_completed != null)
                _completed(this);
            return true;
        }
    }
}
