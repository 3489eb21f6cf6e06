/*
 * Connection check that reacts to errors by switching to the next baud rate, in the order returned
 * by Enum.GetValues, until every rate has been tried or probing is disabled.
 */
using System;
using Controllers.RT.Commands;
using AlvaVio.Library;

namespace Controllers.RT.Serial
{
    public class SerialSetConnectionCommand : CheckConnectionCommand
    {
        private readonly bool _disableChangeBaudRate;
        private int _nextBaudRateIndex;

        private BaudRate[] _baudRates;

        public SerialSetConnectionCommand(ControllerDriver driver, bool disableChangeBaudRate)
            : base(driver)
        {
            _disableChangeBaudRate = disableChangeBaudRate;
            _maxErrorsCount = 1;
        }

        private BaudRate[] BaudRates
        {
            get
            {
                if (_baudRates == null)
                {
                    // Cached after the first access; Enum.GetValues returns the members sorted by
                    // value.
                    _baudRates = (BaudRate[])Enum.GetValues(typeof(BaudRate));
                }
                return _baudRates;
            }
        }


        private SerialControllerDriver SerialDriver
        {
            get { return (SerialControllerDriver) _driver; }
        }

        private bool CanChangePortSettings
        {
            get { return !_disableChangeBaudRate && _nextBaudRateIndex < BaudRates.Length; }
        }

        #region Closure

        private void ChangePortSettings()
        {
            SerialDriver.BaudRate = BaudRates[_nextBaudRateIndex];
            _nextBaudRateIndex++;
        }

        #endregion

        /// <summary>
        /// Returns true once probing is disabled or exhausted. Otherwise it moves to the next rate,
        /// clears the error count and returns false. The index is never reset, so each rate is
        /// tried at most once per command instance.
        /// </summary>
        protected override bool OnError(string message)
        {
            if (!CanChangePortSettings)
            {
                return true;
            }
            ChangePortSettings();
            _errorsCount = 0;
            return false;
        }

        public override double CorrectTimeout(double timeout)
        {
            // Always one second, whatever timeout is passed in.
            return new TimeSpan(0, 0, 1).TotalMilliseconds;
        }
    }
}
