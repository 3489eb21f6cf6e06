/*
 * Provides a time editor whose SelectedDateTime dependency property is kept in step with separate
 * Hour, Minute and Second properties and with two-digit strings on ViewModel. Setting
 * SelectedDateTime splits it into the three parts. Changing any part rebuilds SelectedDateTime on
 * the fixed date 2000-01-01, and that in turn refreshes the strings. The hour, minute and second
 * radio buttons choose which part is being edited. While one is checked, the wheel and the Up and
 * Down keys step that part with wraparound, Left and Right move between visible buttons, and
 * digits are typed two at a time before the selection moves on. Losing focus or pressing Enter
 * unchecks the buttons and ends editing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Логика взаимодействия для DateTimePicker.xaml
    /// </summary>
    public partial class DateTimePicker : UserControl
    {
        /// <summary>
        /// Defaults to midnight on 2000-01-01; edits made through Hour, Minute or Second rebuild
        /// the value on that same date.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register("SelectedDateTime",
            typeof(System.DateTime), typeof(DateTimePicker),
            new UIPropertyMetadata(new System.DateTime(2000, 1, 1), OnSelectedDateTimeChanged));

        /// <summary>
        /// Hour, Minute and Second all share OnTimeChanged, so a change to any one of them rebuilds
        /// SelectedDateTime from the current values of all three.
        /// </summary>
        public static readonly DependencyProperty HourProperty = DependencyProperty.Register("Hour", typeof(int), typeof(DateTimePicker),
            new UIPropertyMetadata(0, OnTimeChanged));

        public static readonly DependencyProperty MinuteProperty = DependencyProperty.Register("Minute", typeof(int), typeof(DateTimePicker),
            new UIPropertyMetadata(0, OnTimeChanged));

        public static readonly DependencyProperty SecondProperty = DependencyProperty.Register("Second", typeof(int), typeof(DateTimePicker),
            new UIPropertyMetadata(0, OnTimeChanged));

        /// <summary>
        /// Defaults to Collapsed. Navigation and SetNumber check the second button's own
        /// Visibility, not this property.
        /// </summary>
        public static readonly DependencyProperty SecondVisibilityProperty = DependencyProperty.Register("SecondVisibility",
            typeof(Visibility), typeof(DateTimePicker), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Kept in the order hour, minute, second; MoveRight and MoveLeft work by list position, so
        /// this order defines which way navigation goes.
        /// </summary>
        private readonly System.Collections.Generic.List<RadioButton> _timeButtons;
        public DateTimePickerViewModel ViewModel { get; } = new DateTimePickerViewModel();

        /// <summary>
        /// Cleared by OnSelectedDateTimeChanged while it writes the three parts, so that
        /// OnTimeChanged does not rebuild SelectedDateTime from a half-updated set of parts.
        /// </summary>
        public bool IsCanUpdateSelectedTime { get; set; } = true;

        /// <summary>
        /// The part that keyboard and wheel input act on; set by Time_OnChecked and left unchanged
        /// when the buttons are unchecked.
        /// </summary>
        private PartTime _currentPartTime = PartTime.Hour;
        /// <summary>
        /// True when the next digit starts a new value, false when it is the second digit to be
        /// appended.
        /// </summary>
        private bool _isFirstNumberForEdit = false;

        public DateTimePicker()
        {
            InitializeComponent();
            // Built after InitializeComponent, because the named buttons are assigned only when
            // the XAML is loaded.
            _timeButtons = new System.Collections.Generic.List<RadioButton> { _btnHour, _btnMinute, _btnSecond };
        }

        /// <summary>
        /// Editing is active only while one of the three buttons is checked; the wheel and key
        /// handlers ignore input otherwise.
        /// </summary>
        private bool IsEditMode
        {
            get
            {
                return (_btnHour.IsChecked == true) ||
                    (_btnMinute.IsChecked == true) ||
                    (_btnSecond.IsChecked == true);
            }
        }

        public System.DateTime SelectedDateTime
        {
            get { return (System.DateTime)GetValue(SelectedDateTimeProperty); }
            // SetCurrentValue changes the value without replacing a binding set on the property,
            // so bindings from outside stay attached.
            set { SetCurrentValue(SelectedDateTimeProperty, value); }
        }

        public int Hour
        {
            get { return (int)GetValue(HourProperty); }
            set { SetCurrentValue(HourProperty, value); }
        }

        public int Minute
        {
            get { return (int)GetValue(MinuteProperty); }
            set { SetCurrentValue(MinuteProperty, value); }
        }

        public int Second
        {
            get { return (int)GetValue(SecondProperty); }
            set { SetCurrentValue(SecondProperty, value); }
        }

        public Visibility SecondVisibility
        {
            get { return (Visibility)GetValue(SecondVisibilityProperty); }
            set { SetCurrentValue(SecondVisibilityProperty, value); }
        }

        /// <summary>
        /// Pushes a new SelectedDateTime into the parts and the view model strings. Example: going
        /// from 10:20:30 to 11:45:00 without clearing the flag, setting Hour to 11 would first
        /// rebuild SelectedDateTime as 11:20:30 and re-enter this handler.
        /// </summary>
        private static void OnSelectedDateTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var cntrl = (DateTimePicker)obj;
            var date = (System.DateTime)e.NewValue;

            cntrl.IsCanUpdateSelectedTime = false;
            cntrl.Hour = date.Hour;
            cntrl.Minute = date.Minute;
            cntrl.Second = date.Second;
            // The strings are refreshed only here, so edits to Hour, Minute or Second reach
            // ViewModel only through the SelectedDateTime they produce.
            cntrl.ViewModel.HourStr = ParseTime(date.Hour);
            cntrl.ViewModel.MinuteStr = ParseTime(date.Minute);
            cntrl.ViewModel.SecondStr = ParseTime(date.Second);
            cntrl.IsCanUpdateSelectedTime = true;
        }

        /// <summary>
        /// The rebuilt value drops any date carried by SelectedDateTime and uses 2000-01-01 with
        /// the current three parts.
        /// </summary>
        private static void OnTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var cntrl = (DateTimePicker)obj;
            if (cntrl.IsCanUpdateSelectedTime)
                cntrl.SelectedDateTime = new System.DateTime(2000, 1, 1, cntrl.Hour, cntrl.Minute, cntrl.Second);
        }

        /// <summary>
        /// Checking a button, whether by click or through MoveRight and MoveLeft, selects the part
        /// and restarts two-digit entry.
        /// </summary>
        private void Time_OnChecked(object sender, RoutedEventArgs e)
        {
            var radioBtn = (RadioButton)sender;
            if (radioBtn == _btnHour)
                _currentPartTime = PartTime.Hour;
            else if (radioBtn == _btnMinute)
                _currentPartTime = PartTime.Minute;
            else if (radioBtn == _btnSecond)
                _currentPartTime = PartTime.Second;

            _isFirstNumberForEdit = true;
        }

        /// <summary>
        /// A positive delta steps the selected part up, a negative one steps it down, and zero does
        /// nothing.
        /// </summary>
        private void _cntrlDateTimePicker_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!IsEditMode)
                return;

            if (e.Delta > 0)
                UpDateTime();
            else if (e.Delta < 0)
                DownDateTime();
        }

        private void _stkPnlDateTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsEditMode)
                return;

            // Marked handled up front so that arrows and digits are not processed further along
            // the route; the branches below clear it for keys this control leaves alone.
            e.Handled = true;
            switch (e.Key)
            {
                case Key.Up:
                    UpDateTime();
                    break;
                case Key.Down:
                    DownDateTime();
                    break;
                case Key.Right:
                    MoveRight();
                    break;
                case Key.Left:
                    MoveLeft();
                    break;
                case Key.Enter:
                    // Enter stays unhandled, and keeps routing, only when no button had to be
                    // unchecked.
                    if (!UncheckButtonsIfNeed())
                        e.Handled = false;
                    break;
                default:
                    // Top-row and numeric keypad digits map to 0 to 9 by their offset from the
                    // zero key, e.g. Key.D7 - Key.D0 = 7.
                    if ((e.Key >= Key.D0 && e.Key <= Key.D9))
                        SetNumber(e.Key - Key.D0);
                    else if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
                        SetNumber(e.Key - Key.NumPad0);
                    else
                        e.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// Leaving the panel ends edit mode, so later wheel or key input no longer changes the
        /// time.
        /// </summary>
        private void _stkPnlDateTime_LostFocus(object sender, RoutedEventArgs e)
        {
            UncheckButtons();
        }

        private void UncheckButtons()
        {
            _btnHour.IsChecked = false;
            _btnMinute.IsChecked = false;
            _btnSecond.IsChecked = false;
        }

        /// <summary>
        /// Returns whether any button was checked before the call; the Enter branch uses this to
        /// decide whether to mark the key handled.
        /// </summary>
        private bool UncheckButtonsIfNeed()
        {
            bool isUnchecked = false;

            if (_btnHour.IsChecked == true)
            {
                _btnHour.IsChecked = false;
                isUnchecked = true;
            }

            if (_btnMinute.IsChecked == true)
            {
                _btnMinute.IsChecked = false;
                isUnchecked = true;
            }

            if (_btnSecond.IsChecked == true)
            {
                _btnSecond.IsChecked = false;
                isUnchecked = true;
            }

            return isUnchecked;
        }

        private void MoveRight()
        {
            switch (_currentPartTime)
            {
                case PartTime.Hour:
                    MoveRight(_btnHour);
                    break;
                case PartTime.Minute:
                    MoveRight(_btnMinute);
                    break;
                case PartTime.Second:
                    MoveRight(_btnSecond);
                    break;
            }
        }

        /// <summary>
        /// Checks the nearest visible button after btn and skips hidden ones; at the last visible
        /// button nothing changes. Checking it raises Time_OnChecked, which updates
        /// _currentPartTime.
        /// </summary>
        private void MoveRight(RadioButton btn)
        {
            for (int i = _timeButtons.IndexOf(btn) + 1; i < _timeButtons.Count; i++)
            {
                if (_timeButtons[i].Visibility == Visibility.Visible)
                {
                    _timeButtons[i].IsChecked = true;
                    break;
                }
            }
        }

        private void MoveLeft()
        {
            switch (_currentPartTime)
            {
                case PartTime.Hour:
                    MoveLeft(_btnHour);
                    break;
                case PartTime.Minute:
                    MoveLeft(_btnMinute);
                    break;
                case PartTime.Second:
                    MoveLeft(_btnSecond);
                    break;
            }
        }

        /// <summary>
        /// Mirror of MoveRight, searching toward the hour button and stopping at the first visible
        /// one.
        /// </summary>
        private void MoveLeft(RadioButton btn)
        {
            for (int i = _timeButtons.IndexOf(btn) - 1; i >= 0; i--)
            {
                if (_timeButtons[i].Visibility == Visibility.Visible)
                {
                    _timeButtons[i].IsChecked = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Steps up with wraparound: hour 23 goes to 0, and minute or second 59 goes to 0.
        /// </summary>
        private void UpDateTime()
        {
            switch (_currentPartTime)
            {
                case PartTime.Hour:
                    Hour = UpTime(Hour, 23);
                    break;
                case PartTime.Minute:
                    Minute = UpTime(Minute, 59);
                    break;
                case PartTime.Second:
                    Second = UpTime(Second, 59);
                    break;
            }
        }

        /// <summary>
        /// Steps down with wraparound the other way: 0 goes to 23 for hours or 59 for minutes and
        /// seconds.
        /// </summary>
        private void DownDateTime()
        {
            switch (_currentPartTime)
            {
                case PartTime.Hour:
                    Hour = DownTime(Hour, 23);
                    break;
                case PartTime.Minute:
                    Minute = DownTime(Minute, 59);
                    break;
                case PartTime.Second:
                    Second = DownTime(Second, 59);
                    break;
            }
        }

        /// <summary>
        /// The first digit replaces the part and the second is appended and capped. Example: typing
        /// 1 then 5 on the hour gives 15, the flag flips back to true, and MoveRight checks the
        /// minute button. After the second minute digit, the minute button is unchecked if the
        /// second button is hidden. After the second second digit, the second button is unchecked,
        /// which ends editing.
        /// </summary>
        private void SetNumber(int number)
        {
            switch (_currentPartTime)
            {
                case PartTime.Hour:
                    Hour = _isFirstNumberForEdit ? number : ChangeSecondPartTime(Hour, 23, number);
                    break;

                case PartTime.Minute:
                    if (_isFirstNumberForEdit)
                        Minute = number;
                    else
                    {
                        Minute = ChangeSecondPartTime(Minute, 59, number);
                        if (_btnSecond.Visibility != Visibility.Visible)
                            _btnMinute.IsChecked = false;
                    }
                    break;

                case PartTime.Second:
                    if (_isFirstNumberForEdit)
                        Second = number;
                    else
                    {
                        Second = ChangeSecondPartTime(Second, 59, number);
                        _btnSecond.IsChecked = false;
                    }
                    break;
            }

            // Toggled after the write so that entry alternates between first and second digit;
            // MoveRight runs only when a pair is complete.
            _isFirstNumberForEdit = !_isFirstNumberForEdit;
            if (_isFirstNumberForEdit)
                MoveRight();
        }

        private static int UpTime(int value, int maxValue)
        {
            if (value == maxValue)
                return 0;

            return ++value;
        }

        private static int DownTime(int value, int maxValue)
        {
            if (value == 0)
                return maxValue;

            return --value;
        }

        /// <summary>
        /// Appends number as a decimal digit and caps the result at maxValue. Examples: 2 and 7
        /// give 27, capped to 23 for hours; 0 and 7 give 7; 6 and 0 give 60, capped to 59.
        /// </summary>
        private static int ChangeSecondPartTime(int value, int maxValue, int number)
        {
            value = int.Parse(value + number.ToString());
            if (value >= maxValue)
                return maxValue;

            return value;
        }

        /// <summary>
        /// Pads to two digits: 5 becomes "05", while 12 stays "12".
        /// </summary>
        private static string ParseTime(int value)
        {
            var str = value.ToString();
            if (str.Length < 2)
                str = "0" + str;

            return str;
        }

        public enum PartTime
        {
            Hour,
            Minute,
            Second
        }
    }
}
