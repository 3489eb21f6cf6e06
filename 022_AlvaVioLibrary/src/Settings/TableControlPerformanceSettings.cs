/*
 * Adds one grid view performance option, deferred scrolling, as a WPF dependency property that
 * defaults to false. Each change of its value is passed to the inherited PropertyChangedCallback
 * of InheritableUndoableSettings.
 */
using System.ComponentModel;
using System.Windows;
using AlvaVio.Library.Property.Inheritance;

namespace AlvaVio.Library.Settings
{
	/// <summary>
	/// Настройки производительности SortableContextMenuGridView.
	/// </summary>
	public class TableControlPerformanceSettings : InheritableUndoableSettings
	{
		public static DependencyProperty DefferedScrollingProperty = DependencyProperty.Register(
			"DefferedScrolling", typeof(bool), typeof(TableControlPerformanceSettings),
			new PropertyMetadata(false, OnPropertyChanged));

		[DisplayName(@"Отложенный скроллинг")]
		[Description(@"Скроллинг скроллбаром осуществляется только после отпускания мыши (больше производительность, меньше качество)")]
		[TypeConverter(typeof(LocalizedBoolYesNoTypeConverter))]
		public bool DefferedScrolling
		{
			get { return (bool)GetValue(DefferedScrollingProperty); }
			set { SetValue(DefferedScrollingProperty, value); }
		}

		/// <summary>
		/// Metadata callbacks are static, so the sender is cast back to this type to let the
		/// instance handle the change.
		/// </summary>
		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var performanceSettings = (TableControlPerformanceSettings)d;
			performanceSettings.PropertyChangedCallback(e);
		}
	}
}
