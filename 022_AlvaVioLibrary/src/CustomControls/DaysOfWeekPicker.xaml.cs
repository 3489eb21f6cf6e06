/*
 * Keeps the SelectedDaysOfWeek dependency property and the ViewModel's selection in step in both
 * directions. A new property value runs OnSelectedDaysOfWeekChanged, which pushes it into the view
 * model with IsCanUpdateSelectedDaysOfWeek turned off, so the view model's notifications don't
 * write it back. Any other view model notification copies its whole selection into the property.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Interaction logic for DaysOfWeekPicker.xaml
    /// </summary>
    public partial class DaysOfWeekPicker
    {
        public DaysOfWeekPicker()
        {
            InitializeComponent();
            // Reacts to every view model notification, including the per-day ones, not just
            // SelectedDaysOfWeek.
            ViewModel.PropertyChanged += _viewModel_PropertyChanged;
        }

        /// <summary>
        /// The change callback doesn't run for the default All, but the view model also starts at
        /// All, so both agree.
        /// </summary>
        public static readonly DependencyProperty SelectedDaysOfWeekProperty = DependencyProperty.Register(
            "SelectedDaysOfWeek",
            typeof(DaysOfWeek),
            typeof(DaysOfWeekPicker),
            new UIPropertyMetadata(DaysOfWeek.All, OnSelectedDaysOfWeekChanged)
        );

        public DaysOfWeekPickerViewModel ViewModel { get; } = new DaysOfWeekPickerViewModel();

        public bool IsCanUpdateSelectedDaysOfWeek { get; set; } = true;

        public DaysOfWeek SelectedDaysOfWeek
        {
            get => (DaysOfWeek) GetValue(SelectedDaysOfWeekProperty);
            // SetCurrentValue keeps any binding on the property instead of replacing it with a
            // local value.
            set => this.SetCurrentValue(SelectedDaysOfWeekProperty, value);
        }

        private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsCanUpdateSelectedDaysOfWeek) SelectedDaysOfWeek = ViewModel.SelectedDaysOfWeek;
        }

        private static void OnSelectedDaysOfWeekChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (DaysOfWeekPicker) obj;

            var newSelectedDaysOfWeek = (DaysOfWeek) e.NewValue;

            ctrl.IsCanUpdateSelectedDaysOfWeek = false;
            ctrl.ViewModel.SelectedDaysOfWeek = newSelectedDaysOfWeek;
            ctrl.IsCanUpdateSelectedDaysOfWeek = true;
        }
    }
}
