/*
 * A property page that lists the host item's modems on the left and edits the selected modem in a
 * PropertyGrid on the right. The list is bound to a new array copied from the shared
 * ModemsSettings list, so add, remove and rename all rebind through UpdateList. The grid edits the
 * ModemSettings objects directly because the array holds the same references. Every change marks
 * the page dirty. At runtime the page is view-only: the buttons are hidden and the grid is
 * disabled.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using SelbeLia.Hlp;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;
using AlvaVio.Library;

using System.Runtime.InteropServices;
using Controllers.ModuleTypes;
using Controllers.Configuration;

namespace Controllers.Modem
{
	[PropPage("Модемы")]
	[ComVisible(true)]
	[Guid("5FE0FBA3-F19A-42ce-B7C4-598F32AB3115")]
	[HelpTopic(30212)]
	public class ModemsPage : MSPropPage
	{
		System.Windows.Forms.GroupBox groupBox1;
		System.Windows.Forms.Splitter splitter1;
		System.Windows.Forms.GroupBox groupBox2;
		System.Windows.Forms.PropertyGrid _settings;
		System.Windows.Forms.Splitter splitter2;
		System.Windows.Forms.ListBox _modemsList;
		System.Windows.Forms.Button _add;
		System.Windows.Forms.Button _remove;
		System.Windows.Forms.Panel _buttonsPanel;
		private System.ComponentModel.Container components = null;

		public ModemsPage()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._modemsList = new System.Windows.Forms.ListBox();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this._buttonsPanel = new System.Windows.Forms.Panel();
			this._remove = new System.Windows.Forms.Button();
			this._add = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._settings = new System.Windows.Forms.PropertyGrid();
			this.groupBox1.SuspendLayout();
			this._buttonsPanel.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._modemsList);
			this.groupBox1.Controls.Add(this.splitter2);
			this.groupBox1.Controls.Add(this._buttonsPanel);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(176, 312);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Модемы";
			// 
			// _modemsList
			// 
			this._modemsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._modemsList.ItemHeight = 16;
			this._modemsList.Location = new System.Drawing.Point(3, 18);
			this._modemsList.Name = "_modemsList";
			this._modemsList.Size = new System.Drawing.Size(170, 244);
			this._modemsList.TabIndex = 2;
			this._modemsList.SelectedIndexChanged += new System.EventHandler(this._modemsList_SelectedIndexChanged);
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(3, 266);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(170, 3);
			this.splitter2.TabIndex = 1;
			this.splitter2.TabStop = false;
			// 
			// _buttonsPanel
			// 
			this._buttonsPanel.Controls.Add(this._remove);
			this._buttonsPanel.Controls.Add(this._add);
			this._buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._buttonsPanel.Location = new System.Drawing.Point(3, 269);
			this._buttonsPanel.Name = "_buttonsPanel";
			this._buttonsPanel.Size = new System.Drawing.Size(170, 40);
			this._buttonsPanel.TabIndex = 0;
			// 
			// _remove
			// 
			this._remove.Location = new System.Drawing.Point(88, 8);
			this._remove.Name = "_remove";
			this._remove.TabIndex = 1;
			this._remove.Text = "Удалить";
			this._remove.Click += new System.EventHandler(this._remove_Click);
			// 
			// _add
			// 
			this._add.Location = new System.Drawing.Point(8, 8);
			this._add.Name = "_add";
			this._add.TabIndex = 0;
			this._add.Text = "Добавить";
			this._add.Click += new System.EventHandler(this._add_Click);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(176, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 312);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this._settings);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox2.Location = new System.Drawing.Point(179, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(381, 312);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Настройки";
			// 
			// _settings
			// 
			this._settings.CommandsVisibleIfAvailable = true;
			this._settings.Dock = System.Windows.Forms.DockStyle.Fill;
			this._settings.LargeButtons = false;
			this._settings.LineColor = System.Drawing.SystemColors.ScrollBar;
			this._settings.Location = new System.Drawing.Point(3, 18);
			this._settings.Name = "_settings";
			this._settings.Size = new System.Drawing.Size(375, 291);
			this._settings.TabIndex = 0;
			this._settings.Text = "propertyGrid1";
			this._settings.ViewBackColor = System.Drawing.SystemColors.Window;
			this._settings.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this._settings.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this._settings_PropertyValueChanged);
			// 
			// ModemsPage
			// 
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.groupBox1);
			this.Name = "ModemsPage";
			this.Size = new System.Drawing.Size(560, 312);
			this.groupBox1.ResumeLayout(false);
			this._buttonsPanel.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Filled on first use through Settings and reused after that.
		/// </summary>
		ModemsSettings _modemsProps;

		ArrayList ModemsProps
		{
			get
			{
				return Settings.Settings;
			}
		}

		ModemsSettings Settings
		{
			get
			{
				if (_modemsProps == null)
					_modemsProps = ModemsSettings.GetSettings(HostItem);
				return _modemsProps;
			}
		}

		protected override void InitPage()
		{
			base.InitPage();
			// "Data" returns the settings object itself and "Name" gives the text shown for each
			// item.
			this._modemsList.ValueMember = "Data";
			this._modemsList.DisplayMember = "Name";
			UpdateList(0);

			if (InRuntime)  // view only
			{
				this._buttonsPanel.Visible = false;
				this._settings.Enabled = false;
			}
		}

		void UpdateList(int newIndex)
		{
			// ToArray makes a new array on each call, so assigning it rebinds the list and shows
			// added, removed or renamed modems.
			this._modemsList.DataSource = ModemsProps.ToArray(typeof(ModemSettings));
			// With no modems there is no item to select, so the grid is cleared here instead.
			if (ModemsProps.Count > 0)
				this._modemsList.SelectedIndex = newIndex;
			else
				this._settings.SelectedObject = null;
		}

		private void _modemsList_SelectedIndexChanged(object sender, EventArgs e)
		{
			this._settings.SelectedObject = this._modemsList.SelectedItem;
		}

		private void _add_Click(object sender, EventArgs e)
		{
			Settings.AddNewSetting();
			// New settings are appended, so Count - 1 selects the one just added.
			UpdateList(ModemsProps.Count - 1);
			SetDirtyIfInit();
		}

		private void _remove_Click(object sender, EventArgs e)
		{
			ModemsProps.Remove((ModemSettings)this._modemsList.SelectedItem);
			// The list still shows the old array, so SelectedIndex is the removed item's position.
			// If that position is now past the end, the last item is selected. For example,
			// removing index 2 of 3 gives Count 2, so index 1 is selected. Removing the only modem
			// gives -1, but UpdateList then just clears the grid.
			UpdateList(this._modemsList.SelectedIndex >= ModemsProps.Count ? ModemsProps.Count - 1 : this._modemsList.SelectedIndex);
			SetDirtyIfInit();
		}

		private void _settings_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// Only a new Name changes the text shown in the list, so only a rename rebinds, and
			// the same index stays selected.
			if (e.ChangedItem.PropertyDescriptor.Name == "Name")
				UpdateList(this._modemsList.SelectedIndex);

			SetDirtyIfInit();
		}
	}
}
