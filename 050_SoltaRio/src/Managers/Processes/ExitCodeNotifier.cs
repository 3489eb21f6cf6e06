/*
 * Watches one started process, turns its exit into an ExitCodeInfo event on the WinServiceBus and
 * updates the owning ProcKernel's restart bookkeeping. The factory wires up the Exited handler.
 * KillOtherProcess and StopOtherProcess record a stop request and set flags that OnExit later
 * reads to replace the raw exit code with a forced or UDP stop code. OnExit publishes the event
 * with a description from GetCodeDescription and then runs the delegate built in the constructor,
 * which resets or counts errors and can clear ShouldBeRunning. The UDP path relies on Scheduler to
 * hard-kill the process if it has not exited within the timeout.
 */
using System;
using System.Diagnostics;
using SoltaRio.Bus;
using SoltaRio.LocalEvents;
using SoltaRio.Shared.Dtos.Common;
using SoltaRio.Tools;

namespace SoltaRio.Managers.Processes
{
    public class ExitCodeNotifier
    {
        /// <summary>
        /// Substitute codes that OnExit writes in place of the process's own code: -999 after a
        /// kill, 100 after a UDP stop.
        /// </summary>
        private const int ForcedShutdownCode = -999;
        private const int UdpStoppedCode = 100;
        /// <summary>
        /// An exit with this code clears ShouldBeRunning, so the process is not restarted.
        /// </summary>
        private const int LicenceUsedOnOtherMachineCode = -203;
        /// <summary>
        /// 40000 ms gives a UDP stop 40 seconds before the process is killed.
        /// </summary>
        private const int UdpStopTimeoutMs = 40000;

        private string _name;
        private int _instNum;
        private Process _process;
        private string _suffix;
        /// <summary>
        /// Built in the constructor so that it captures the ProcKernel; OnExit calls it last, with
        /// the substituted code and the exit time.
        /// </summary>
        private Action<int, DateTime> _onExitDelegate;
        private DateTime _startTime;
        /// <summary>
        /// Copied from ProcKernel.CurrentId at construction and reported as ProcId.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Set only when this notifier's own process is killed. It is checked before _isUdpStopped,
        /// so a kill after a timed-out UDP stop is reported as -999.
        /// </summary>
        private bool _isKilled;
        private bool _isUdpStopped;
        /// <summary>
        /// Stays DateTime.MinValue when no stop was requested, so TimeToStop then spans from that
        /// value to the exit time.
        /// </summary>
        private DateTime _stopRequestTime;
        private Scheduler _scheduler;
        /// <summary>
        /// The scheduled kill lambda reads this field when the timer fires, not when it is
        /// scheduled.
        /// </summary>
        private Process _pendingUdpStopProcess;

        /// <summary>
        /// Leaves every field at its default, including a null _process, a case that
        /// KillOtherProcess checks for.
        /// </summary>
        private ExitCodeNotifier() { }

        /// <summary>
        /// Creates the notifier and hooks the process's Exited event; it does not start the
        /// process, and the start time is taken at this call.
        /// </summary>
        public static ExitCodeNotifier BeforeProcessStart(ProcKernel procKernel, Process proc, string suffix)
        {
            return new ExitCodeNotifier(procKernel, proc, suffix);
        }

        /// <summary>
        /// Captures procKernel in the exit delegate, so every exit this notifier sees updates that
        /// same ProcKernel.
        /// </summary>
        private ExitCodeNotifier(ProcKernel procKernel, Process proc, string suffix)
        {
            _process = proc;
            // The handler is attached before EnableRaisingEvents is set, so no Exited event can be
            // raised without it.
            _process.Exited += OnExit;
            _process.EnableRaisingEvents = true;
            _startTime = DateTime.Now;
            // Runs with the reported exit code, the substituted one after a kill or UDP stop.
            // Exit codes 0, 100, -999 and -203 clear the error count, and -203 also stops
            // further restarts.
            _onExitDelegate = (exitCode, exitTime) =>
            {
                if (exitCode == 0)
                {
                    procKernel.ResetErrors();
                }
                else if (exitCode == UdpStoppedCode || exitCode == ForcedShutdownCode)
                {
                    procKernel.ResetErrors();
                }
                else if (exitCode == LicenceUsedOnOtherMachineCode)
                {
                    procKernel.ShouldBeRunning = false;
                    procKernel.ResetErrors();
                }
                else
                {
                    // An exit within five minutes of this notifier's creation adds one to the
                    // repeat count, while a later exit restarts the count at 1. A process that
                    // crashes three minutes after each restart raises the count every time; one
                    // that crashes after an hour leaves it at 1.
                    if ((exitTime - _startTime).TotalMinutes < 5) procKernel.RepeatingErrorCount++;
                    else procKernel.RepeatingErrorCount = 1;
                }

                // Runs after every branch: once repeated errors reach ProcKernel.MaxTryCount,
                // restarts stop and the count is cleared.
                if (procKernel.RepeatingErrorCount >= ProcKernel.MaxTryCount)
                {
                    procKernel.ShouldBeRunning = false;
                    procKernel.ResetErrors();
                }
            };
            // Name, instance number and id are copied now, so later changes on the ProcKernel do
            // not alter what this notifier reports.
            _suffix = suffix;
            _name = procKernel.Name;
            _instNum = procKernel.InstanceNumber;
            Id = procKernel.CurrentId;
        }

        /// <summary>
        /// Every branch records the stop request time before killing; the branches differ only in
        /// which handle receives Kill and whether _isKilled is set.
        /// </summary>
        public void KillOtherProcess(Process otherProcess)
        {
            // A failed Kill, such as one on a process that has already exited, is ignored, and any
            // fields set before it keep their new values.
            try
            {
                // With no watched process, the given process is killed and its exit is not
                // attributed to this notifier.
                if (_process == null)
                {
                    _stopRequestTime = DateTime.Now;
                    otherProcess.Kill();
                }
                else if (_process.Id == otherProcess.Id)
                {
                    _stopRequestTime = DateTime.Now;
                    _isKilled = true;
                    _process.Kill();
                }
                else
                {
                    _stopRequestTime = DateTime.Now;
                    otherProcess.Kill();
                }

                // Only the reference is cleared. Scheduler has no cancel, so a UDP timeout that is
                // already scheduled still fires and calls this method again.
                if (_scheduler != null)
                {
                    _scheduler = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A graceful stop is tried only for the process named "mplc" that this notifier watches;
        /// any other process goes straight to KillOtherProcess.
        /// </summary>
        public void StopOtherProcess(Process otherProcess)
        {
            if (_name == "mplc" && _process != null && _process.Id == otherProcess.Id)
            {
                if (_process.Id == otherProcess.Id)
                {
                    _stopRequestTime = DateTime.Now;
                    _pendingUdpStopProcess = otherProcess;
                    // The fallback kill is scheduled before the UDP stop is sent, so the 40-second
                    // limit covers the whole stop.
                    _scheduler = new Scheduler();
                    _scheduler.Execute(() => KillOtherProcess(_pendingUdpStopProcess), UdpStopTimeoutMs);
                    // Set before UdpStop so that an exit raised on another thread right after the
                    // call is already reported as 100.
                    _isUdpStopped = true;
                    SoltaRioTools.UdpTool.UdpStop(_instNum);
                }
            }
            else
            {
                KillOtherProcess(otherProcess);
            }
        }

        /// <summary>
        /// Maps known exit codes to fixed Russian descriptions; a code without a case falls back to
        /// its number as text, so 42 gives "42". Codes 0 and 100 share one text, as do 4 and 5, and
        /// the -999 and -203 cases use the named constants.
        /// </summary>
        private string GetCodeDescription(int code)
        {
            switch (code)
            {
                case ForcedShutdownCode:
                    return "Принудительно остановлено";
                case 0:
                case UdpStoppedCode:
                    return "Остановлено";
                case 1:
                    return "Ключ не найден";
                case 2:
                    return "Аварийное завершение";
                case 3:
                    return "Ошибка памяти";
                case 4:
                    return "Ошибка интерпретатора кода";
                case 5:
                    return "Ошибка интерпретатора кода";
                case 6:
                    return "Зависание задачи";
                case -1:
                    return "Ошибка конфигурации";
                case -5:
                    return "Ошибка сети";
                case -6:
                    return "Ключ защиты не обнаружен";
                case -7:
                    return "Используется неподдерживаемый протокол";
                case -8:
                    return "Ошибка открытия основного UDP сокета";
                case -9:
                    return "Нехватка памяти";
                case -10:
                    return "Ошибка создания потока";
                case -101:
                    return "Ключ с заданными условиями поиска не найден";
                case -102:
                    return "Неверный код доступа";
                case -103:
                    return "Указан слишком большой адрес";
                case -104:
                    return "Счетчик байт в блоковой опеpации слишком велик";
                case -105:
                    return "Счетчик GP достиг 0";
                case -106:
                    return "Невеpная команда";
                case -107:
                    return "Тайм-аут пpи записи";
                case -108:
                    return "Ошибка верификации";
                case -109:
                    return "Сетевой пpотокол не найден";
                case -110:
                    return "Сетевой pесуpс пpогpаммы исчеpпан";
                case -111:
                    return "Соединение с сервером Guardant Net потеpяно";
                case -112:
                    return "Сервер Guardant Net не найден";
                case -113:
                    return "Ошибка распределения памяти в сервере Guardant Net";
                case -114:
                    return "Ошибка DPMI";
                case -115:
                    return "Внутpенняя ошибка cеpвеpа Guardant Net";
                case -116:
                    return "Сеpвеp Guardant Net был пеpезагpужен";
                case -117:
                    return "Команда не поддеpживается с этим ключом";
                case -118:
                    return "Дpайвеp ключа не установлен";
                case -119:
                    return "Ошибка сетевого протокола";
                case -120:
                    return "Получен пакет недопустимого формата";
                case -121:
                    return "Вначале необходимо выполнить Login";
                case -122:
                    return "Вначале необходимо выполнить Logout";
                case -123:
                    return "Этот ключ сейчас заблокирован";
                case -124:
                    return "Драйвер не может занять LPT порт";
                case -125:
                    return "Зарезервировано #25";
                case -126:
                    return "Зарезервировано #26";
                case -127:
                    return "Зарезервировано #27";
                case -128:
                    return "Зарезервировано #28";
                case -129:
                    return "Зарезервировано #29";
                case -130:
                    return "Ошибка CRC";
                case -131:
                    return "Ошибка CRC при чтении";
                case -132:
                    return "Ошибка CRC при записи";
                case -133:
                    return "Попытка выйти за границы памяти";
                case -134:
                    return "Не найдено алгоpитма с запрошенным номером";
                case -135:
                    return "Ошибка CRC при выполнении алгоpитма";
                case -136:
                    return "Ошибка CRC при выполнении ChkNSK или нет больше ключей";
                case -137:
                    return "Клиент NSK устаpел для данного ключа";
                case -138:
                    return "Задан ошибочный тип взаимoобpатного пpеобpазования";
                case -139:
                    return "Неизвестная ошибка при работе с алгоритмом/ячейкой, операция могла не завершиться";
                case -140:
                    return "Неверный пароль активации";
                case -141:
                    return "Достигнут предел максимально допустимого количества ошибок";
                case -142:
                    return "Для данного алгоритма/ячейки не предусмотрен данный вид сервиса";
                case -143:
                    return "Алгоритм/ячейка находятся в состоянии Inactive, команда не выполнена";
                case -144:
                    return "Попытка выполнить операцию, которую не поддерживает текущий ключ-сервер";
                case -145:
                    return "В данный момент ключ не может выполнять никаких операций";
                case -146:
                    return "Недопустимые параметры при вызове функции";
                case -147:
                    return "Ошибка распределения памяти";
                case -148:
                    return "Недопустимый хендл";
                case -149:
                    return "Этот защищенный контейнер уже используется";
                case -150:
                    return "Зарезервировано #50";
                case -151:
                    return "Зарезервировано #51";
                case -152:
                    return "Зарезервировано #52";
                case -153:
                    return "Нарушена целостность системных данных";
                case -154:
                    return "Вопрос для удаленного обновления не был сгенерирован";
                case -155:
                    return "Недопустимый формат данных для удаленного обновления";
                case -156:
                    return "Вопрос для удаленного обновления уже сгенерирован";
                case -157:
                    return "Процедура записи при удаленном обновлении не завершена";
                case -158:
                    return "Неверное значение хеша данных удаленного обновления";
                case -159:
                    return "Внутренняя ошибка";
                case -160:
                    return "Данная копия Guardant API уже проинициализирована";
                case -161:
                    return "Ошибка таймера";
                case -162:
                    return "Ошибка батареи таймера";
                case -163:
                    return "Совпадают имена ячеек/алгоритмов в таблице имен ART";
                case -164:
                    return "Адреса в таблице AAT за пределами EEPROM";
                case -165:
                    return "Сессионный ключ не сгенерирован";
                case -166:
                    return "Неверен открый ключ";
                case -167:
                    return "Неверная цифровая подпись";
                case -168:
                    return "Генерация ключа данного типа запрещена";
                case -169:
                    return "Сессионный ключ отличается от заданного";
                case -170:
                    return "Сессионный ключ устарел";
                case -171:
                    return "Вначале необходимо проинициализировать Guardant API";
                case -172:
                    return "Неудачная проверка загруженного кода";
                case -173:
                    return "Загруженный код не был выполнен за отведенный таймаут";
                case -174:
                    return "В дескрипторе выделен недостаточный размер flash-памяти для пользовательского приложения";
                case -175:
                    return "Зарезервировано #75";
                case -176:
                    return "Зарезервировано #76";
                case -177:
                    return "Зарезервировано #77";
                case -178:
                    return "Зарезервировано #78";
                case -179:
                    return "Зарезервировано #79";
                case -180:
                    return "Размер определителя меньше размера структуры TGrdLoadableCodeData";
                case -181:
                    return "Некорректно задана область RAM-памяти в загружаемом дескрипторе";
                case -182:
                    return "Некорректно задана область FLASH-памяти в загружаемом дескрипторе";
                case -183:
                    return "Пересечение областей FLASH-памяти заданных в нескольких дескрипторах";
                case -184:
                    return "Слишком длинный BMAP файл";
                case -185:
                    return "Загрузка программы нулевого размера";
                case -186:
                    return "Ошибка при проверке данных";
                case -187:
                    return "Ошибка протокола при выполнении";
                case -188:
                    return "Нет загруженной программы пользователя";
                case -189:
                    return "Объявленный в дескрипторе буфер ввода/вывода недостаточен для передачи/приема данных программе пользователя";
                case -190:
                    return "При выполнении кода произошло нарушение защиты виртуальной среды";
                case -191:
                    return "Буфер ввода/вывода, заданный в программе пользователя, выходит за допустимую область памяти";
                case -192:
                    return "Выход за пределы допустимой области FLASH-памяти.";
                case -193:
                    return "Адресное пространство загружаемой программы пользователя пересекается с уже загруженной (требуется операция Init)";
                case -194:
                    return "Некорректный формат файла GCEXE";
                case -195:
                    return "Задана недопустимая область ОЗУ загружаемого кода для вызова GcaCodeRun";
                case -196:
                    return "Слишком много вложенных вызовов GcaCodeRun";
                case -197:
                    return "Не удалось создать конфигурационный файл клиента";
                case -198:
                    return "Неизвестная ошибка #";
                case -199:
                    return "Ключ не относится к ELNEMEX";
                case -200:
                    return "Неверная версия ключа";
                case -201:
                    return "Не найдено нужное значение поля Начало";
                case -202:
                    return "Время использования ключа закончилось";
                case LicenceUsedOnOtherMachineCode:
                    return "Данный ключ уже используется на другой машине";
                case -204:
                    return "Ошибка отключения клиента";
                case -205:
                    return "Невозможно подключиться к базе";
                case -206:
                    return "Файл ключа не найден";
                case -207:
                    return "Неверный SSL сервера защиты";
                case -208:
                    return "Указанный Key ID не найден";
                default:
                    return code.ToString();
            }
        }

        /// <summary>
        /// Runs on the thread that raises Exited; the handler detaches itself after publishing the
        /// event.
        /// </summary>
        private void OnExit(object sender, EventArgs e)
        {
            // Taken once, so StopTime and TimeToStop share the same instant and the error counting
            // gets the same exit time.
            DateTime stopTime = DateTime.Now;
            var code = _process.ExitCode;
            // Substitutes the forced or UDP stop code for reporting and for the error count.
            if (_isKilled)
            {
                code = ForcedShutdownCode;
            }
            else if (_isUdpStopped)
            {
                code = UdpStoppedCode;
            }

            // The description follows the substituted code, so a killed process is described by
            // the -999 text whatever it actually returned.
            string descr = GetCodeDescription(code);

            var eEvent = new ExitCodeInfo()
            {
                ReturnCodeInfo = new ReturnCodeInfo()
                {
                    InstanceNumber = _instNum,
                    ProcId = Id,
                    ProcName = _name,
                    ReturnCode = code,
                    ReturnCodeDescription = descr,
                    StartTime = _startTime,
                    TimeToStop = stopTime - _stopRequestTime,
                    StopTime = stopTime,
                    Suffix = _suffix
                }
            };

            // The event is published before the delegate runs, so listeners see the exit before
            // the ProcKernel error count and ShouldBeRunning change.
            SingletonBase<WinServiceBus, ILocalBus>.Instance.HandleLocalEvent((eEvent));
            _process.Exited -= OnExit;
            // Receives the substituted code, so a forced or UDP stop resets errors instead of
            // counting as a crash.
            _onExitDelegate(code, stopTime);
        }
    }
}
