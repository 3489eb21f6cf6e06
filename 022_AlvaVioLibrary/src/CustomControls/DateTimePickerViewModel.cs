using AlvaVio.Library.MVVM.ViewModels;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Displayed two-digit parts of the DateTimePicker time.
    /// </summary>
    public class DateTimePickerViewModel : BaseViewModel
    {
        private string _hourStr = "00";
        private string _minuteStr = "00";
        private string _secondStr = "00";

        public string HourStr
        {
            get => _hourStr;
            set
            {
                if (_hourStr == value) return;
                _hourStr = value;
                NotifyPropertyChanged("HourStr");
            }
        }

        public string MinuteStr
        {
            get => _minuteStr;
            set
            {
                if (_minuteStr == value) return;
                _minuteStr = value;
                NotifyPropertyChanged("MinuteStr");
            }
        }

        public string SecondStr
        {
            get => _secondStr;
            set
            {
                if (_secondStr == value) return;
                _secondStr = value;
                NotifyPropertyChanged("SecondStr");
            }
        }
    }
}
