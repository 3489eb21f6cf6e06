/*
 * Pairs a drop-down list of registered objects with a property grid. Picking an object in the list
 * shows it in the grid and raises SelectionChange. Register, Unregister, UnregisterAll and
 * SelectObject may be called from any thread; when they are called off the UI thread, they call
 * themselves again on it through Invoke. SelectObject can also show an object that was never
 * registered, and the list selection is then cleared without running its change handler. List
 * items are drawn by hand with their ToString text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Контрол, положенный в одну группу
	/// </summary>
	[System.Runtime.InteropServices.Guid("86336088-B69F-4e69-9B35-2F11C9E99CCF")]
	[System.Runtime.InteropServices.ComVisible(true)]
	public partial class PropertyControl : NetActiveXBase
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public PropertyControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Делегат очистки списка
		/// </summary>
		public delegate void ClearDelegate();
		/// <summary>
		/// Делегат добавления/удаления элементов
		/// </summary>
		public delegate void ComboboxItemDelegate(object item);
		/// <summary>
		/// Делегат выбора элемента
		/// </summary>
		/// <param name="selection">Выбранный элемент</param>
		public delegate void SelectDelegate(object selection);

		/// <summary>
		/// Делегат обработки события выбора объекта из списка
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="e">Данные события</param>
		public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

		/// <summary>
		/// Key under which SelectionChange handlers are stored in the Events list.
		/// </summary>
		[NonSerialized]
		readonly object SelectionChangeEvent = new object();

		/// <summary>
		/// Событие смены выбранного объекта.
		/// </summary>
		public event SelectionEventHandler SelectionChange
		{
			add
			{
				Events.AddHandler(SelectionChangeEvent, value);
			}
			remove
			{
				Events.RemoveHandler(SelectionChangeEvent, value);
			}
		}

		public virtual void OnSelectionChangeEvent(SelectionEventArgs e)
		{
			// Looks up the combined handler stored under the key; null means no handler is
			// attached.
			SelectionEventHandler on = (SelectionEventHandler)Events[SelectionChangeEvent];
			if (on != null)
			{
				on(this, e);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BackColor
		{
			// Reads and writes the grid's ViewBackColor, the background of the property rows, not
			// the background of this control.
			get { return propertyGrid1.ViewBackColor; }
			set { propertyGrid1.ViewBackColor = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<object> Objects
		{
			// Returns the live list, so changes made through it do not reach the combo box.
			get { return _objects; }
		}
		
		[NonSerialized]
		readonly List<object> _objects = new List<object>();

		[NonSerialized]
		object _previousSelection;

		[NonSerialized]
		SolidBrush foreColorBrush;

		public void Register(object obj)
		{
			// Off the UI thread, this calls itself again on that thread through Invoke and waits;
			// the real work runs on the second pass.
			if (this.InvokeRequired)
			{
				Invoke(new ComboboxItemDelegate(Register), new object[] { obj });
				return;
			}
			_objects.Add(obj);
			comboBox1.Items.Add(obj);
			// The first object registered becomes selected, which raises SelectedIndexChanged and
			// so shows that object in the grid.
			if (comboBox1.SelectedItem == null)
				comboBox1.SelectedItem = obj;
		}

		public void Unregister(object obj)
		{
			if (this.InvokeRequired)
			{
				Invoke(new ComboboxItemDelegate(Unregister), new object[] { obj });
				return;
			}
			_objects.Remove(obj);
			comboBox1.Items.Remove(obj);
		}

		public void UnregisterAll()
		{
			_objects.Clear();
			if (this.InvokeRequired)
			{
				Invoke(new ClearDelegate(UnregisterAll));
				return;
			}
			comboBox1.Items.Clear();
		}

		public void SelectObject(object Selection)
		{
			if (this.InvokeRequired)
			{
				Invoke(new SelectDelegate(SelectObject), new object[] { Selection });
				return;
			}
			// Compares by reference. Selecting the current object again returns early, which also
			// ends the round trip where UpdateComboBoxState sets SelectedItem,
			// SelectedIndexChanged fires and calls back here.
			if (_previousSelection == Selection)
				return;
			propertyGrid1.SelectedObject = Selection;
			// Set before UpdateComboBoxState so that the call coming back from the combo box
			// reaches the early return.
			_previousSelection = Selection;
			UpdateComboBoxState();
		}

		private void UpdateComboBoxState()
		{
			object pB = propertyGrid1.SelectedObject;
			if (propertyGrid1.SelectedObject != null)
			{
				bool f = false;
				// Finds the grid's object among the combo items by reference.
				foreach (object o in comboBox1.Items)
					if (pB == o)
					{
						comboBox1.SelectedItem = o;
						f = true;
						break;
					}
				// An object not registered in the combo box is still shown in the grid, with its
				// text put in the box where the box style allows it.
				if (!f)
				{
					propertyGrid1.SelectedObject = pB;
					// Detached so that setting SelectedIndex to -1 does not call
					// SelectObject(null) and blank the grid; finally reattaches it even if an
					// assignment throws.
					comboBox1.SelectedIndexChanged -= comboBox1_SelectedIndexChanged;
					try
					{
						comboBox1.SelectedIndex = -1;
						// The designer sets DropDownList, where Text cannot hold a value outside
						// the items, so the box stays empty.
						if (comboBox1.DropDownStyle != ComboBoxStyle.DropDownList)
							comboBox1.Text = pB.ToString();
					}
					finally
					{
						comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
					}
				}
			}
		}

		void comboBox1_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			// One brush is kept and replaced only when the fore color changes, and the old brush
			// is disposed.
			if (foreColorBrush == null)
				foreColorBrush = new SolidBrush(e.ForeColor);
			else if (foreColorBrush.Color != e.ForeColor)
			{
				foreColorBrush.Dispose();
				foreColorBrush = new SolidBrush(e.ForeColor);
			}
			Brush txtbrush;
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				txtbrush = SystemBrushes.HighlightText;
			else
				txtbrush = foreColorBrush;
			// DrawBackground paints the highlight for a selected item, which is why that item's
			// text uses HighlightText.
			e.DrawBackground();
			e.Graphics.DrawString(comboBox1.Items[e.Index].ToString(), Font, txtbrush, new PointF(e.Bounds.X, e.Bounds.Y));
		}


		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The grid is updated before SelectionChange handlers run; handlers receive
			// SelectedItem, which is null when nothing is selected.
			SelectObject(comboBox1.SelectedItem);
			OnSelectionChangeEvent(new SelectionEventArgs(comboBox1.SelectedItem));
		}

		/// <summary>
		/// Удаление
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
