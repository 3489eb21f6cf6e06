/*
 * Settings page for an RS port. Radio buttons choose the mode, a combo box lists the protocols
 * offered for that mode and the owning controller, and two property grids edit the port settings
 * (or the modem interface) and the protocol's options. The handlers act only once _initialized is
 * set. Committing a protocol choice applies the mode and protocol to the port straight away, and
 * ApplyChanges applies them again before OnInsertInProject. At runtime every control is disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FB.TreeStruct;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;

namespace Controllers.Ports
{
    [PropPage("Настройки")]
    [ComVisible(true)]
    [Guid("F6F78294-3EC1-4ed8-9113-D70B78AB44D6")]
    [HelpTopic(30312)]
    public class RSPropPage : MSPropPage
    {
        #region Constructor
        public RSPropPage()
        {
            InitializeComponent();
        }

        private System.Windows.Forms.RadioButton radioButton232;
        private System.Windows.Forms.RadioButton radioButton485;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxProtocol;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.GroupBox groupBoxProtocolParams;
        private System.Windows.Forms.PropertyGrid propertyGridProtocol;
        private RadioButton _modemButton;
        private System.ComponentModel.Container components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        RSInstance _rsInstance;
        ProtocolInstance _protocolInstance;

        #region Methods
        protected override void InitPage()
        {
            base.InitPage();

            // _object must be a CompositeHostObject whose Instance is an RSInstance.
            _rsInstance = (RSInstance)((CompositeHostObject)_object).Instance;

            propertyGrid1.Site = new SiteForPropPageComponents(this);

            UpdateInterfaceProperty();

            radioButton232.Checked = _rsInstance.Mode == RSMode.RS232;
            radioButton485.Checked = _rsInstance.Mode == RSMode.RS485;
            _modemButton.Checked = _rsInstance.Mode == RSMode.Modem;

            // The RS232 button is only disabled here. It can still show as checked if the port is
            // already in RS232 mode.
            if (!((RSType)_rsInstance.Type).CanBe232)
            {
                radioButton232.Enabled = false;
            }

            propertyGridProtocol.Site = new SiteForPropPageComponents(this);

            UpdateProtocolsList();

            // The page works on the port's existing protocol object until the user commits another
            // choice.
            _protocolInstance = _rsInstance.CurrentProtocol;

            comboBoxProtocol.SelectedItem = _protocolInstance.Protocol;

            UpdateProtocolProperties();

            if (InRuntime)
            {
                propertyGrid1.Enabled = false;
                comboBoxProtocol.Enabled = false;
                propertyGridProtocol.Enabled = false;
                radioButton232.Enabled = false;
                radioButton485.Enabled = false;
                _modemButton.Enabled = false;
            }
        }
        RSMode SelectedRSMode
        {
            get
            {
                if (radioButton232.Checked)
                    return RSMode.RS232;
                if (radioButton485.Checked)
                    return RSMode.RS485;
                // Modem is chosen whenever neither RS232 nor RS485 is checked.
                return RSMode.Modem;
            }
        }
        void UpdateProtocolsList()
        {
            comboBoxProtocol.Items.Clear();
            var portType = RSType.GetTypeForRSMode(SelectedRSMode);
            // Walks from the page's folder up to the parent controller, so the protocol list can
            // be filtered for that controller.
            var controllerInstance = (Controllers.ControllerTypes.ControllerInstance)((Controllers.ControllerTypes.ControllerHostObject)((SelbeLia.Hlp.ITreeObjectHlp)((SelbeLia.Hlp.ITreeObjectHlp)((VavFolder)(CompositeHostObject)_object).HostTreeItem).GetParent(SelbeLiaLib.EParentType.ptController)).FBObject).Instance;
            comboBoxProtocol.Items.AddRange(portType.GetProtocolsForController(controllerInstance).ToArray());
            if (_initialized)
            {
                // Picks the first protocol and runs the commit handler as if the user had chosen
                // it. This way a mode change always leaves a protocol from the new mode's list.
                comboBoxProtocol.SelectedIndex = 0;
                comboBoxProtocol_SelectionChangeCommitted(null, EventArgs.Empty);
            }
        }
        void UpdateProtocolProperties()
        {
            propertyGridProtocol.SelectedObject = _protocolInstance;
            // The protocol group is hidden when the instance is exactly ProtocolInstance, which
            // has no settings of its own to show.
            groupBoxProtocolParams.Visible = _protocolInstance.GetType() != typeof(ProtocolInstance);
        }

        protected override void ApplyChanges()
        {
            base.ApplyChanges();

            // Re-applying the mode and protocol also handles a mode picked while the protocol list
            // was unchanged.
            _rsInstance.SetModeAndProtocol(SelectedRSMode, _protocolInstance);
            _rsInstance.OnInsertInProject();
        }

        void ButtonClick(object sender, EventArgs e)
        {
            // Opening the protocol combo marks the page dirty even if nothing ends up selected.
            SetDirtyIfInit();
        }

        private void InitializeComponent()
        {
            this.radioButton232 = new System.Windows.Forms.RadioButton();
            this.radioButton485 = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxProtocol = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._modemButton = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.groupBoxProtocolParams = new System.Windows.Forms.GroupBox();
            this.propertyGridProtocol = new System.Windows.Forms.PropertyGrid();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxProtocolParams.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButton232
            // 
            this.radioButton232.Location = new System.Drawing.Point(16, 24);
            this.radioButton232.Name = "radioButton232";
            this.radioButton232.Size = new System.Drawing.Size(80, 24);
            this.radioButton232.TabIndex = 0;
            this.radioButton232.Text = "RS232";
            this.radioButton232.Click += new System.EventHandler(this.InterfaceChanged);
            // 
            // radioButton485
            // 
            this.radioButton485.Location = new System.Drawing.Point(16, 48);
            this.radioButton485.Name = "radioButton485";
            this.radioButton485.Size = new System.Drawing.Size(80, 24);
            this.radioButton485.TabIndex = 1;
            this.radioButton485.Text = "RS485";
            this.radioButton485.Click += new System.EventHandler(this.InterfaceChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 160);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Протокол";
            // 
            // comboBoxProtocol
            // 
            this.comboBoxProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProtocol.Location = new System.Drawing.Point(16, 184);
            this.comboBoxProtocol.Name = "comboBoxProtocol";
            this.comboBoxProtocol.Size = new System.Drawing.Size(160, 21);
            this.comboBoxProtocol.TabIndex = 2;
            this.comboBoxProtocol.SelectionChangeCommitted += new System.EventHandler(this.comboBoxProtocol_SelectionChangeCommitted);
            this.comboBoxProtocol.Click += new System.EventHandler(this.ButtonClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._modemButton);
            this.groupBox1.Controls.Add(this.radioButton232);
            this.groupBox1.Controls.Add(this.radioButton485);
            this.groupBox1.Location = new System.Drawing.Point(16, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(120, 104);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Интерфейс";
            // 
            // _modemButton
            // 
            this._modemButton.Location = new System.Drawing.Point(16, 72);
            this._modemButton.Name = "_modemButton";
            this._modemButton.Size = new System.Drawing.Size(80, 24);
            this._modemButton.TabIndex = 2;
            this._modemButton.Text = "Модем";
            this._modemButton.Click += new System.EventHandler(this.InterfaceChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.propertyGrid1);
            this.groupBox2.Location = new System.Drawing.Point(192, 16);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(328, 129);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Параметры интерфейса";
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.BackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid1.CommandsBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(3, 16);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid1.Size = new System.Drawing.Size(322, 110);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // groupBoxProtocolParams
            // 
            this.groupBoxProtocolParams.Controls.Add(this.propertyGridProtocol);
            this.groupBoxProtocolParams.Location = new System.Drawing.Point(192, 143);
            this.groupBoxProtocolParams.Name = "groupBoxProtocolParams";
            this.groupBoxProtocolParams.Size = new System.Drawing.Size(328, 169);
            this.groupBoxProtocolParams.TabIndex = 5;
            this.groupBoxProtocolParams.TabStop = false;
            this.groupBoxProtocolParams.Text = "Параметры протокола";
            // 
            // propertyGridProtocol
            // 
            this.propertyGridProtocol.BackColor = System.Drawing.SystemColors.Window;
            this.propertyGridProtocol.CommandsBackColor = System.Drawing.SystemColors.Window;
            this.propertyGridProtocol.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridProtocol.HelpVisible = false;
            this.propertyGridProtocol.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGridProtocol.Location = new System.Drawing.Point(3, 16);
            this.propertyGridProtocol.Name = "propertyGridProtocol";
            this.propertyGridProtocol.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGridProtocol.Size = new System.Drawing.Size(322, 150);
            this.propertyGridProtocol.TabIndex = 0;
            this.propertyGridProtocol.ToolbarVisible = false;
            // 
            // RSPropPage
            // 
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.comboBoxProtocol);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBoxProtocolParams);
            this.Name = "RSPropPage";
            this.Size = new System.Drawing.Size(560, 312);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBoxProtocolParams.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        void UpdateInterfaceProperty()
        {
            propertyGrid1.SelectedObject = _rsInstance.GridInterface;
        }

        private void comboBoxProtocol_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_initialized)
            {
                // A fresh instance is created on every commit, so options set on the previous
                // protocol are not carried over.
                _protocolInstance = ((Protocol)comboBoxProtocol.SelectedItem).CreateInstance();
                _rsInstance.SetModeAndProtocol(SelectedRSMode, _protocolInstance);
                UpdateProtocolProperties();
                // The interface grid is refreshed because SetModeAndProtocol may have created or
                // dropped the modem interface.
                UpdateInterfaceProperty();
                SetDirtyIfInit();
            }
        }

        private void InterfaceChanged(object sender, EventArgs e)
        {
            if (_initialized)
            {
                // A mode change only rebuilds the list. The new mode reaches the port through the
                // commit handler that UpdateProtocolsList calls.
                UpdateProtocolsList();
                SetDirtyIfInit();
            }
        }

        #endregion
    }
}
