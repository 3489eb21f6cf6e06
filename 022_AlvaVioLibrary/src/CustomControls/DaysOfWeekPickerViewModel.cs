/*
 * Stores the selection as one DaysOfWeek flags field and exposes each of the seven days as a bool
 * for check boxes. Each day property reads and writes a single bit through CheckDayOfWeek and
 * SetDayOfWeek, and notifies only under its own name. The SelectedDaysOfWeek setter updates the
 * field by assigning the seven day properties in turn, then notifies under its own name.
 */
using AlvaVio.Library.MVVM.ViewModels;

namespace AlvaVio.Library.CustomControls
{
    public class DaysOfWeekPickerViewModel : BaseViewModel
    {
        private DaysOfWeek _selectedDaysOfWeek = DaysOfWeek.All;

        public DaysOfWeek SelectedDaysOfWeek
        {
            get => _selectedDaysOfWeek;
            set
            {
                // Setting an equal value raises no notifications. Otherwise the field changes only
                // through the day setters, so each changed day raises its own notification first.
                // Going from Monday to Tuesday clears Monday (field 0), then sets Tuesday (field
                // Tuesday), then raises SelectedDaysOfWeek. Bits of value outside the seven day
                // flags are not copied into the field.
                if (_selectedDaysOfWeek == value) return;

                IsCheckMonday    = (value & DaysOfWeek.Monday)    != 0;
                IsCheckTuesday   = (value & DaysOfWeek.Tuesday)   != 0;
                IsCheckWednesday = (value & DaysOfWeek.Wednesday) != 0;
                IsCheckThursday  = (value & DaysOfWeek.Thursday)  != 0;
                IsCheckFriday    = (value & DaysOfWeek.Friday)    != 0;
                IsCheckSaturday  = (value & DaysOfWeek.Saturday)  != 0;
                IsCheckSunday    = (value & DaysOfWeek.Sunday)    != 0;

                NotifyPropertyChanged("SelectedDaysOfWeek");
            }
        }

        public bool IsCheckMonday
        {
            get => CheckDayOfWeek(DaysOfWeek.Monday);
            set
            {
                // Skipping when the bit already matches keeps an unchanged day from raising a
                // notification.
                if (CheckDayOfWeek(DaysOfWeek.Monday) == value) return;

                SetDayOfWeek(DaysOfWeek.Monday, value);

                NotifyPropertyChanged("IsCheckMonday");
            }
        }

        public bool IsCheckTuesday
        {
            get => CheckDayOfWeek(DaysOfWeek.Tuesday);
            set
            {
                if (CheckDayOfWeek(DaysOfWeek.Tuesday) == value) return;

                SetDayOfWeek(DaysOfWeek.Tuesday, value);

                NotifyPropertyChanged("IsCheckTuesday");
            }
        }

        public bool IsCheckWednesday
        {
            get => CheckDayOfWeek(DaysOfWeek.Wednesday);
            set
            {
                if (CheckDayOfWeek(DaysOfWeek.Wednesday) == value) return;

                SetDayOfWeek(DaysOfWeek.Wednesday, value);

                NotifyPropertyChanged("IsCheckWednesday");
            }
        }

        public bool IsCheckThursday
        {
            get => CheckDayOfWeek(DaysOfWeek.Thursday);
            set
            {
                if (CheckDayOfWeek(DaysOfWeek.Thursday) == value) return;

                SetDayOfWeek(DaysOfWeek.Thursday, value);

                NotifyPropertyChanged("IsCheckThursday");
            }
        }

        public bool IsCheckFriday
        {
            get => CheckDayOfWeek(DaysOfWeek.Friday);
            set
            {
                if (CheckDayOfWeek(DaysOfWeek.Friday) == value) return;

                SetDayOfWeek(DaysOfWeek.Friday, value);

                NotifyPropertyChanged("IsCheckFriday");
            }
        }

        public bool IsCheckSaturday
        {
            get => CheckDayOfWeek(DaysOfWeek.Saturday);
            set
            {
                if (CheckDayOfWeek(DaysOfWeek.Saturday) == value) return;

                SetDayOfWeek(DaysOfWeek.Saturday, value);

                NotifyPropertyChanged("IsCheckSaturday");
            }
        }

        public bool IsCheckSunday
        {
            get => CheckDayOfWeek(DaysOfWeek.Sunday);
            set
            {
                if (CheckDayOfWeek(DaysOfWeek.Sunday) == value) return;

                SetDayOfWeek(DaysOfWeek.Sunday, value);

                NotifyPropertyChanged("IsCheckSunday");
            }
        }

        private bool CheckDayOfWeek(DaysOfWeek flag)
        {
            // True if any bit of flag is set in the field.
            return (_selectedDaysOfWeek & flag) != 0;
        }

        private void SetDayOfWeek(DaysOfWeek flag, bool isOn)
        {
            // OR turns the bit on, and AND with the complement clears it, so Monday|Friday with
            // Friday turned off becomes Monday.
            _selectedDaysOfWeek = isOn ? _selectedDaysOfWeek | flag : _selectedDaysOfWeek & ~flag;
        }
    }
}
