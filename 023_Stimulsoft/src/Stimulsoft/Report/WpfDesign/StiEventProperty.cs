/*
 * A property-grid row for a report event value. Its Text mirrors the event's Script. When Text is
 * assigned, the new text is written back into the event unless the Locked flag is set. The
 * constructor sets up a small "..." button and fills Text while Locked is on, so the initial fill
 * does not write back.
 */
using Stimulsoft.Base.Localization;
using Stimulsoft.Report.Events;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Stimulsoft.Report.WpfDesign
{
	public class StiEventProperty : StiProperty
	{

		#region Properties
		private string text;
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
				// The event arguments are empty; the handler uses only the sender.
				OnPropertyChanged(this, new DependencyPropertyChangedEventArgs());
			}
		}
		private Stimulsoft.Report.Wpf.PropertyGridButton button;
		public Stimulsoft.Report.Wpf.PropertyGridButton Button
		{
			get
			{
				return button;
			}
			set
			{
				button = value;
			}
		}
		#endregion
		#region Methods


		/// <summary>
		/// Set during construction so the first Text assignment does not push the script back into
		/// the event.
		/// </summary>
		private bool Locked;

		private static void OnPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			StiEventProperty prop = sender as StiEventProperty;
			// Value is assumed to be an StiEvent here; no type check is made.
			if (!prop.Locked)
				((StiEvent)prop.Value).Script = prop.Text;
		}

		#endregion Methods

		#region Override StiCompositeItem

		protected override void OnValueChanged()
		{
			// Writes the backing field directly rather than the Text setter, so refreshing after a
			// value change does not write the script back. A null value gives empty text.
			text = Value == null ? string.Empty : ((StiEvent)Value).Script.ToString();
		}

		#endregion

		#region Constructor

		public StiEventProperty(object[] values, List<System.ComponentModel.PropertyDescriptor> properties)
			: base(values, properties)
		{
			Locked = true;
			button = new Stimulsoft.Report.Wpf.PropertyGridButton();
			button.Click += (c, e) => { };

			button.Margin = new Thickness(1);
			button.Width = 18;
			button.HorizontalAlignment = HorizontalAlignment.Right;
			button.HorizontalContentAlignment = HorizontalAlignment.Center;
			button.Content = "...";
			button.IsTabStop = false;
			button.Focusable = false;

			if (Value == null)
				Text = string.Empty;
			else
				Text = ((StiEvent)Value).Script.ToString();

			Locked = false;
		}

		#endregion
	}
}
