/*
 * Aggregates the results of many commands of one kind. Each AddCommandStatistics call counts the
 * command. A successful command also updates the minimum, the maximum and a running average of its
 * duration, while a failed one only raises the error count. The properties round these figures for
 * display and turn the error share into a percentage string.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;

namespace Controllers.RT.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class CommandsStatistics
    {
        // Количество команд
        protected int _commandsNum;

        // Количество команд закончившихся ошибкой
        private int _errorsNum;

        // Max/Min значения таймингов устройства
        private double _maxTimeOfRequest;
        private double _minTimeOfRequest;

        // Переменная, которая отражает первую команды
        private bool _firstSucceedCommand = true;

        // Среднее значение времени ответа устройства
        private double _aveTimeOfRequest;

        public CommandsStatistics()
        {
        }

        /// <summary>
        /// Succeed is true only after CommandEnd, so reading Duration here does not hit its
        /// not-ended exception.
        /// </summary>
        public void AddCommandStatistics(CommandStatistics commandStatistics)
        {
            _commandsNum++;
            if (commandStatistics.Succeed)
            {
                // The first success seeds both extremes. Without the flag, the minimum would stay
                // at its initial 0.
                if (commandStatistics.Duration > _maxTimeOfRequest || _firstSucceedCommand)
                    _maxTimeOfRequest = commandStatistics.Duration;

                if (commandStatistics.Duration < _minTimeOfRequest || _firstSucceedCommand)
                    _minTimeOfRequest = commandStatistics.Duration;

                // Averaged over successful commands only, e.g. success at 10 ms, failure,
                // success at 20 ms gives 10, 10, then 15.
                var succeedNum = _commandsNum - _errorsNum;
                // succeedNum is at least 1 here, because this command is already counted and
                // errors grow only in the else branch.
                _aveTimeOfRequest = (_aveTimeOfRequest*(succeedNum - 1) + commandStatistics.Duration)/succeedNum;

                _firstSucceedCommand = false;
            }
            else
                _errorsNum++;
        }
        
        public override string ToString()
        {
            return null;
        }

        #region Properties

        [DisplayName("Количество команд")]
        public int CommandsNum => _commandsNum;

        [DisplayName("Количество ошибок")]
        public int ErrorsNum => _errorsNum;

        [DisplayName("Процент ошибок")]
        public string ErrorsRate
        {
            get
            {
                // An empty history returns 0% rather than dividing by zero.
                if (CommandsNum == 0)
                    return "0%";

                // The ratio is rounded to four places before scaling, e.g. 1 error in 3 commands
                // gives 0.3333, then 33.33%.
                var errRate = Math.Round((double)ErrorsNum / CommandsNum, 4) * 100;
                return string.Format("{0:f2}%", errRate);
            }
        }

        [DisplayName("Минимальное время ответа")]
        [Description("В миллисекундах")]
        public double MinTimeOfRequest => Math.Round(_minTimeOfRequest, 2);

        [DisplayName("Среднее время ответа")]
        [Description("В миллисекундах")]
        public double AveTimeOfRequest => Math.Round(_aveTimeOfRequest, 2);

        [DisplayName("Максимальное время ответа")]
        [Description("В миллисекундах")]
        public double MaxTimeOfRequest => Math.Round(_maxTimeOfRequest, 2);

        #endregion
    }
}
