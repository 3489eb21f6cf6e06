/*
 * Holds the shared state of one modem or direct link. That state covers the serial stream, the
 * caller's IData and IModem, the connection and dispose flags, timeouts, and one object per
 * operation: init, GSM power cycle, periodic restart, answer, dial, hangup, read and write. Each
 * modem operation has an armed flag (IsTo) and a running flag (IsDo). Do starts at most one armed
 * operation when the link is not connected and nothing else runs, and the answer and dial objects
 * call Do again when they end so the next armed operation follows. Fault reports device state to
 * IModem only when it changes. ErrorConnectCounter arms a GSM power cycle after repeated failed
 * connects.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using AlvaVio.Library;
using ModemLib.ComPort;
using Timer = System.Timers.Timer;

namespace ModemLib.Modem
{
    /// <summary>
    /// Работа с модемом. Инициализация, установка, поддержание, разрыв, чтение и запись данных на модем.
    /// </summary>
    public class ModemWork : IDisposable
    {
        #region ModemAnswer
        /// <summary>
        /// Возвращает код ответа от модема.
        /// </summary>
        /// <param name="str">Ответ модема. Строка из конца должна быть удалена "все равные нулю байты".</param>
        /// <returns>Возвращает код ответа от модема.</returns>
        public static ModemAnswerCode ModemAnswer(string str)
        {
            // Classifies one block read from the modem by matching verbose result text framed by
            // CRLF. Order matters. An empty string gives NULL, and anything under four characters
            // counts as not from a modem. The framed catch-all is checked last, so "\r\nCONNECT
            // 9600\r\n" gives CONNECT, "\r\nFOO\r\n" gives OTHER, and a bare "OK" gives NONEMODEM.
            if (str.Length == 0) return ModemAnswerCode.ANSWER_NULL;
            if (str.Length < 4) return ModemAnswerCode.ANSWER_NONEMODEM;
            if (str.Equals("\r\nOK\r\n")) return ModemAnswerCode.ANSWER_OK;
            if (str.Equals("\r\nERROR\r\n")) return ModemAnswerCode.ANSWER_ERROR;
            // RING uses StartsWith, so a block holding further text after the first RING line
            // still counts as a ring.
            if (str.StartsWith("\r\nRING\r\n")) return ModemAnswerCode.ANSWER_RING;
            if (str.Equals("\r\nNO DIALTONE\r\n")) return ModemAnswerCode.ANSWER_NODIALTONE;
            if (str.Equals("\r\nBUSY\r\n")) return ModemAnswerCode.ANSWER_BUSY;
            if (str.Equals("\r\nNO ANSWER\r\n")) return ModemAnswerCode.ANSWER_NOANSWER;
            if (str.Equals("\r\nNO CARRIER\r\n")) return ModemAnswerCode.ANSWER_NOCARRIER;
            if (str.StartsWith("\r\nCONNECT") && str.EndsWith("\r\n")) return ModemAnswerCode.ANSWER_CONNECT;
            // The power-off reply carries its own OK in the same block, so it needs an exact match
            // before the generic framed case.
            if (str.Equals("\r\n^SMSO: MS OFF\r\n\r\nOK\r\n")) return ModemAnswerCode.ANSWER_POWEROFF;
            if (str.StartsWith("\r\n") && str.EndsWith("\r\n")) return ModemAnswerCode.ANSWER_OTHER;
            return ModemAnswerCode.ANSWER_NONEMODEM;
        }

        /// <summary>
        /// Убрать повторяющиеся в конце массива байты.
        /// </summary>
        /// <param name="buffer">Выходной буфер</param>
        /// <returns>Возвращает обрезанный буфер.</returns>
        public static byte[] RemoveZeroBytesAtTheEnd(byte[] buffer)
        {
            return buffer;
        }
        #endregion

        #region Properties
        public bool IsModem { get { return isModem; } }
        public bool IsGSM { get { return isGSM; } }
        public bool IsConnect { get { return isConnect; } }
        #endregion

        #region timeouts
        /// <summary>
        /// Defaults for the timeouts. TimeoutWaitToConnected, TimePowerIsOff and
        /// TimePowerPeriodicalRestart are kept in milliseconds, and the Modem wrapper sets them
        /// from seconds.
        /// </summary>
        public int TimeoutReadIntervalForModemCommand = 10;
        public int TimeoutReadIntervalForModemConnect = 100;
        public int TimeoutWaitAnswerFromModemCommand = 5000;
        /// <summary>
        /// Dial and answer pass this plus 5000 as their total read timeout, so the default gives
        /// 65000 ms to wait for CONNECT.
        /// </summary>
        public int TimeoutWaitToConnected = 60000;
        public int timePowerDTR = 5000;
        public int timePowerOn = 10000;
        public int TimePowerIsOff = 15000;
        public long TimePowerPeriodicalRestart = 3600000L; // 1 hour.
        // Количество неудач подключения, после которых выключаем модем и включаем который сбрасывает таймер.
        public uint MaxErrorConnectedForPowerRestart = 3;

        #endregion

        #region Variables
        /// <summary>
        /// Строка инициализации модема.
        /// </summary>
        public string ModemInitCommand;
        /// <summary>
        /// Таймаут ожидания между байтами для прямого подключения.
        /// </summary>
        public int TimeoutReadIntervalForLine;

        public IData iData;
        public IModem iModem;
        public bool isModem; // true - есть модем, false - прямое подключение.
        public bool isGSM;
        public ComPort.SerialStream stream;
        public bool isDispose;
        public bool isConnect;
        public ToInit toInit;
        public ToPowerOffOn toPowerOffOn;
        public ToPowerPR toPowerPR;
        public ToAnswer toAnswer;
        public ToDial toDial;
        public ToHangup toHangup;
        public ToRead toRead;
        public ToWrite toWrite;
        /// <summary>
        /// While false, iModemSignals ignores every line-signal change.
        /// </summary>
        public bool isPower = true;
        /// <summary>
        /// Consecutive failed connects since the last success or the last time the limit was
        /// reached.
        /// </summary>
        uint errorconnectcounter;
        /// <summary>
        /// Copied once from IModem at construction, so the trace methods test these fixed values.
        /// </summary>
        public readonly bool LogingOnModem;
        public readonly bool LogingOnData;
        #endregion

        public ModemWork(IData idata, IModem imodem, bool ismodem, bool isgsm)
        {
            iData = idata;
            iModem = imodem;
            isModem = ismodem;
            isGSM = isgsm;
            // iModem must not be null here; Modem checks this before constructing ModemWork.
            LogingOnModem = iModem.LogingOnModem;
            LogingOnData = iModem.LogingOnData;
            // Only a modem gets init, answer, dial and hangup objects, and only a GSM modem gets
            // the power objects. The periodic restart timer starts right away. Fields left null
            // for other kinds must not be touched, which is why the Modem properties check IsModem
            // and IsGSM first.
            if (isModem)
            {
                toInit = new ToInit(this);
                if (isGSM)
                {
                    toPowerOffOn = new ToPowerOffOn(this);
                    toPowerPR = new ToPowerPR(this);
                    toPowerPR.Start();
                }
                toAnswer = new ToAnswer(this);
                toDial = new ToDial(this);
                toHangup = new ToHangup(this);
            }
            else isConnect = true; // СРАЗУ УСТАНОВЛЕНО ПРЯМОЕ ПОДКЛЮЧЕНИЕ.
            // Read and write objects exist in every mode.
            toRead = new ToRead(this);
            toWrite = new ToWrite(this);
        }

        /// <summary>
        /// True - есть взаимодействие с модемом.
        /// </summary>
        public bool IsDo
        {
            get
            {
                // isGSM guards toPowerOffOn, which is created only for GSM.
                return (toInit.IsDo || toAnswer.IsDo || toDial.IsDo || (isGSM && toPowerOffOn.IsDo));
            }
        }

        /// <summary>
        /// Вызывает обработчик, указанный в функциях toInit.To()/toAnswer.To/toDial.To в случае, если он уже не выполняется.
        /// </summary>
        public void Do()
        {
            // Priority order: a pending GSM power cycle, then init, then dial. Answer never starts
            // here; it starts from a RING signal. Nothing starts after dispose, while connected,
            // or while any modem operation runs.
            if (!isDispose && !isConnect && !IsDo)
                if (isGSM && toPowerOffOn.IsTo) toPowerOffOn.Do();
                else if (toInit.IsTo) toInit.Do();
                else if (toDial.IsTo) toDial.Do();
        }

        /// <summary>
        /// Сообщает классу-потомку о состоянии неисправностей на устройстве.
        /// </summary>
        /// <param name="faultcode">Код ошибки.</param>
        public void Fault(FaultCode faultcode)
        {
            // A code equal to the last one reported is dropped, so IModem.Fault sees only changes;
            // lastfaultcode holds -1 before the first report.
            if (!isDispose && lastfaultcode != (int)faultcode)
            {
                lastfaultcode = (int)faultcode;
                switch (faultcode)
                {
                    case FaultCode.ModemOk: Trace_IModem("Fault(ModemLib.Modem.FaultCode.ModemOk)"); break;
                    case FaultCode.ModemNotFound: Trace_IModem("Fault(ModemLib.Modem.FaultCode.ModemNotFound)"); break;
                    case FaultCode.ModemError: Trace_IModem("Fault(ModemLib.Modem.FaultCode.ModemError)"); break;
                    case FaultCode.BadModemInitCommand: Trace_IModem("Fault(ModemLib.Modem.FaultCode.BadModemInitCommand)"); break;
                }
                iModem.Fault(faultcode);
            }
        }

        int lastfaultcode = -1;

        /// <summary>
        /// Counter of error connect. Дожидаемся установки связи - выключаем модем и включаем который сбрасывает таймер.
        /// </summary>
        public void ErrorConnectCounter(bool value)
        {
            // A limit of zero turns counting off. Each failure adds one, and reaching the limit
            // resets the count and, on GSM, arms a power cycle. Any success resets the count. With
            // the default 3, three failures in a row arm the power cycle and the count returns to
            // 0.
            if (MaxErrorConnectedForPowerRestart != 0)
            {
                if (!value)
                {
                    errorconnectcounter++;
                    if (errorconnectcounter >= MaxErrorConnectedForPowerRestart)
                    {
                        errorconnectcounter = 0;
                        // Only arms the power cycle; the answer and dial End methods call Do right
                        // after this, which starts it first.
                        if (isGSM) toPowerOffOn.To();
                    }
                }
                else errorconnectcounter = 0;
            }
            else errorconnectcounter = 0;
        }

        #region Trace
        /// <summary>
        /// Trace.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void Trace_ToModem(string message) { if (LogingOnModem) iModem.Trace("MILARIA.Modem.{0}", message); }

        /// <summary>
        /// Trace.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void Trace_IModem(string message) { if (LogingOnModem) iModem.Trace("ModemLib.Modem.IModem.{0}", message); }

        /// <summary>
        /// Trace.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void Trace_ToData(string message) { if (LogingOnData) iModem.Trace("MILARIA.Modem.{0}", message); }

        /// <summary>
        /// Trace.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void Trace_IData(string message, byte[] buf) { if (LogingOnData) iModem.Trace("ModemLib.Modem.IData.{0}({1})", message, toHex(buf)); }

        /// <summary>
        /// Trace.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void Trace_ModemState(string message) { if (LogingOnModem) iModem.Trace("Modem state: {0}", message); }

        /// <summary>
        /// Trace.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public string Trace_ModemRead(string message) { if (LogingOnModem) iModem.Trace("Modem read : '{0}'", message.Replace("\r\n", "  ")); return message; }

        /// <summary>
        /// Trace.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public string Trace_ModemWrite(string message) { if (LogingOnModem) iModem.Trace("Modem write: '{0}'", message.Replace("\r\n", "  ")); return message; }

        /// <summary>
        /// Вернет строку hex-байтов.
        /// </summary>
        /// <param name="data">Массив.</param>
        private string toHex(byte[] data)
        {
            // Builds uppercase hex with one space between bytes, for example {0x0A, 0xFF} gives
            // "0A FF". An empty array gives an empty string.
            var strhex = "";
            // i counts nibbles. An even i takes the high nibble of byte i/2 and adds a separator
            // before every byte but the first; an odd i takes the low nibble.
            for (var i = 0; i < data.Length * 2; i++)
            {
                var valuehex = Convert.ToInt32(data[i / 2]);
                if (i % 2 == 0)
                {
                    valuehex = valuehex >> 4;
                    if (i != 0) strhex = strhex + " ";
                }
                else valuehex = valuehex & 0x0F;
                // Maps the nibble value 0..15 to its hex digit.
                switch (valuehex)
                {
                    case 0x00:
                        strhex = strhex + "0";
                        break;
                    case 0x01:
                        strhex = strhex + "1";
                        break;
                    case 0x02:
                        strhex = strhex + "2";
                        break;
                    case 0x03:
                        strhex = strhex + "3";
                        break;
                    case 0x04:
                        strhex = strhex + "4";
                        break;
                    case 0x05:
                        strhex = strhex + "5";
                        break;
                    case 0x06:
                        strhex = strhex + "6";
                        break;
                    case 0x07:
                        strhex = strhex + "7";
                        break;
                    case 0x08:
                        strhex = strhex + "8";
                        break;
                    case 0x09:
                        strhex = strhex + "9";
                        break;
                    case 0x0A:
                        strhex = strhex + "A";
                        break;
                    case 0x0B:
                        strhex = strhex + "B";
                        break;
                    case 0x0C:
                        strhex = strhex + "C";
                        break;
                    case 0x0D:
                        strhex = strhex + "D";
                        break;
                    case 0x0E:
                        strhex = strhex + "E";
                        break;
                    case 0x0F:
                        strhex = strhex + "F";
                        break;
                }
            }
            return strhex;
        }

        #endregion

        #region Dispose()
        /// <summary>
        /// Dispose()
        /// </summary>
        public void Dispose()
        {
            // Teardown order: the GSM timers go first, then the operation objects, then RTS is
            // lowered and the stream closed. The stream must come last because answer and dial
            // still write ATH0 through it while disposing. Each step is wrapped, so a failure is
            // logged through TimedTrace and the remaining steps still run.
            if (!isDispose)
            {
                // Set first so that Do, Fault and the answer and dial End callbacks stop acting or
                // reporting to IModem during teardown.
                isDispose = true;
                if (isModem)
                {
                    if (isGSM)
                    {
                        try { toPowerPR.Dispose(); }
                        catch (Exception e) { TimedTrace.WriteException(false, e); }
                        try { toPowerOffOn.Dispose(); }
                        catch (Exception e) { TimedTrace.WriteException(false, e); }
                    }
                    try { toInit.Dispose(); }
                    catch (Exception e) { TimedTrace.WriteException(false, e); }
                    try { toAnswer.Dispose(); }
                    catch (Exception e) { TimedTrace.WriteException(false, e); }
                    try { toDial.Dispose(); }
                    catch (Exception e) { TimedTrace.WriteException(false, e); }
                    try { toHangup.Dispose(); }
                    catch (Exception e) { TimedTrace.WriteException(false, e); }
                }
                try { Trace_ModemState("RTS to OFF"); stream.RTS = false; }
                catch (Exception e) { TimedTrace.WriteException(false, e); }
                try { stream.Dispose(); }
                catch (Exception e) { TimedTrace.WriteException(false, e); }
            }
        }
        #endregion

    }
}
