/*
 * Edits the system-wide archive settings. InitPage takes the settings from the project, or creates
 * new ones when _object is null. It then lists every provider both in a list box, whose selection
 * feeds the property grid, and in a combo box that picks the default provider. ApplyChanges saves
 * the archive types, the default provider id and the whole settings object to the project, then
 * resets the DataServer if one exists. A separate dialog edits the layer settings, which replace
 * the current ones on OK.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using AlvaVio.Library;
using AlvaVio.Library.Gui;

using SelbeLia.Archive.Data;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.UI.Controls;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;
using SelbeLiaLib;

namespace SelbeLia.Archive.UI
{
    [PropPage("Данные")]
    [Guid("C09E6ACA-0377-4be4-A9C6-EAEE3C4F3338")]
    [ComVisible(true)]
    [HelpTopicAttribute(30342)]
    public class SystemArchivesPropPage : MSPropPage
    {
        private DataArchiveSystemSettings _settings;
        private System.ComponentModel.IContainer components;
        private ChooseArchiveTypesControl chooseArchiveTypesControl;
        private ListBox listBoxProviders;
        private PropertyGrid propertyGridProvider;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private Panel panel2;
        private Panel panel3;
        private ComboBox comboBoxProviders;
        private Label label1;
        private Button button1;
        private GroupBox groupBox1;
        private CheckBox checkBoxIncludeSubitems;

        public SystemArchivesPropPage()
        {
            InitializeComponent();
        }
        
        protected override void InitPage()
        {
            base.InitPage();

            // -1 is both the "nothing stored" value here and the default passed to GetIntProperty,
            // so the combo is preselected only on a matching Id.
            int activeProviderId = -1;
            if (_object == null)
            {
                _settings = new DataArchiveSystemSettings();
                chooseArchiveTypesControl.Init(InRuntime);
            }
            else
            {
                _settings = DataArchiveSystemSettings.FromProject(Project);
                activeProviderId = HostItem.Properties.GetIntProperty(DataArchiveInheritables.DataArchivesCategory,
                                                                      25,
                                                                      false, -1);
                chooseArchiveTypesControl.LoadFromProperties(HostItem.Properties, InRuntime);
            }
            listBoxProviders.DisplayMember = "Name";
            foreach (DataProviderSettings providerSettings in _settings.Providers)
            {
                // The same provider object goes into both lists, so grid edits made through the
                // list box also change the entry offered in the combo.
                providerSettings.ObjectItem = HostTreeItemHlp;
                listBoxProviders.Items.Add(providerSettings);
                comboBoxProviders.Items.Add(providerSettings);
                if (activeProviderId == providerSettings.Id)
                {
                    // This raises SelectedIndexChanged, which InitializeComponent wired to
                    // OnChanged, so SetDirtyIfInit is called during loading.
                    comboBoxProviders.SelectedItem = providerSettings;
                }
            }

            // Selecting the first provider fills the property grid through
            // listBoxProviders_SelectedIndexChanged; with no providers the grid stays empty.
            if (listBoxProviders.Items.Count > 0)
            {
                listBoxProviders.SelectedIndex = 0;
            }
            propertyGridProvider.Site = new SiteForPropPageComponents(this);
            // Subscribed after LoadFromProperties, so Changed events raised while loading do not
            // reach OnChanged.
            chooseArchiveTypesControl.Changed += OnChanged;
            if (InRuntime)
            {
                propertyGridProvider.Enabled = false;
                comboBoxProviders.Enabled = false;
                button1.Visible = false;
            }
        }

        private void OnChanged(object sender, EventArgs e)
        {
            SetDirtyIfInit();
        }

        protected override void ApplyChanges()
        {
            chooseArchiveTypesControl.SaveToProperties(HostItem.Properties);
            // With no selection 0 is stored, not the -1 used as the read default.
            int providerId = comboBoxProviders.SelectedItem == null
                                 ? 0
                                 : ((DataProviderSettings)comboBoxProviders.SelectedItem).Id;
            HostItem.Properties.SetProperty(DataArchiveInheritables.DataArchivesCategory,
                                            25, providerId);
            // The whole settings object is saved, including grid edits to providers and the layer
            // settings from the dialog.
            _settings.SaveToProject(Project);

            var dataServer = Project.GetService<DataServer>();
            if (dataServer != null) dataServer.Reset();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            PropertyGridForm propertyGridForm = new PropertyGridForm("Настройки слоев", _settings.DataLayersSettings);

            if (propertyGridForm.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK result stores EditedObject and marks the page dirty.
                _settings.DataLayersSettings = (DataLayersSettings) propertyGridForm.EditedObject;
                SetDirtyIfInit();
            }
        }

        /// <summary>
        /// Copies the checkbox state into each newly selected provider before it is shown, so the
        /// flag follows the checkbox across selections.
        /// </summary>
        private void listBoxProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((DataProviderSettings) listBoxProviders.SelectedItem).IncludeSubItems =
                checkBoxIncludeSubitems.Checked;
            propertyGridProvider.SelectedObject = listBoxProviders.SelectedItem;
            propertyGridProvider.ExpandAllGridItems();
        }

        private void checkBoxIncludeSubitems_CheckedChanged(object sender, EventArgs e)
        {
            if (propertyGridProvider.SelectedObject != null)
            {
                ((DataProviderSettings)propertyGridProvider.SelectedObject).IncludeSubItems = checkBoxIncludeSubitems.Checked;
                // Refresh redraws the grid so that it shows the changed IncludeSubItems.
                propertyGridProvider.Refresh();
            }
        }
        protected override void Dispose(bool disposing)
        {
            //хак для свойств. Так как сборка SelbeLia.Archive динамически подгружается в RunTime,
            //после закрытия окна настроек все равно остается ссылка на эту сборку.
            propertyGridProvider.SelectedObject = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// splitContainer1 has its second panel collapsed, so only the group box with the provider
        /// list and grid fills the area beside the left panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBoxProviders = new ListBox();
            this.propertyGridProvider = new PropertyGrid();
            this.splitContainer1 = new SplitContainer();
            this.groupBox1 = new GroupBox();
            this.splitContainer2 = new SplitContainer();
            this.checkBoxIncludeSubitems = new CheckBox();
            this.panel2 = new Panel();
            this.button1 = new Button();
            this.label1 = new Label();
            this.comboBoxProviders = new ComboBox();
            this.chooseArchiveTypesControl = new ChooseArchiveTypesControl();
            this.panel3 = new Panel();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxProviders
            // 
            this.listBoxProviders.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.listBoxProviders.FormattingEnabled = true;
            this.listBoxProviders.Location = new System.Drawing.Point(0, 3);
            this.listBoxProviders.Name = "listBoxProviders";
            this.listBoxProviders.Size = new System.Drawing.Size(409, 82);
            this.listBoxProviders.TabIndex = 1;
            this.listBoxProviders.SelectedIndexChanged += new EventHandler(this.listBoxProviders_SelectedIndexChanged);
            // 
            // propertyGridProvider
            // 
            this.propertyGridProvider.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.propertyGridProvider.HelpVisible = false;
            this.propertyGridProvider.Location = new System.Drawing.Point(0, 20);
            this.propertyGridProvider.Name = "propertyGridProvider";
            this.propertyGridProvider.Size = new System.Drawing.Size(409, 182);
            this.propertyGridProvider.TabIndex = 2;
            this.propertyGridProvider.ToolbarVisible = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Size = new System.Drawing.Size(421, 312);
            this.splitContainer1.SplitterDistance = 396;
            this.splitContainer1.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.splitContainer2);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(421, 312);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Места архивирования";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.splitContainer2.FixedPanel = FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(6, 19);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.listBoxProviders);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.checkBoxIncludeSubitems);
            this.splitContainer2.Panel2.Controls.Add(this.propertyGridProvider);
            this.splitContainer2.Size = new System.Drawing.Size(409, 287);
            this.splitContainer2.SplitterDistance = 79;
            this.splitContainer2.TabIndex = 5;
            // 
            // checkBoxIncludeSubitems
            // 
            this.checkBoxIncludeSubitems.AutoSize = true;
            this.checkBoxIncludeSubitems.Location = new System.Drawing.Point(3, 2);
            this.checkBoxIncludeSubitems.Name = "checkBoxIncludeSubitems";
            this.checkBoxIncludeSubitems.Size = new System.Drawing.Size(288, 17);
            this.checkBoxIncludeSubitems.TabIndex = 7;
            this.checkBoxIncludeSubitems.Text = "Показывать текущее состояние для подобъектов";
            this.checkBoxIncludeSubitems.UseVisualStyleBackColor = true;
            this.checkBoxIncludeSubitems.CheckedChanged += new EventHandler(this.checkBoxIncludeSubitems_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.comboBoxProviders);
            this.panel2.Controls.Add(this.chooseArchiveTypesControl);
            this.panel2.Dock = DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(139, 312);
            this.panel2.TabIndex = 4;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(6, 19);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(127, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Настроить слои...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 223);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "По умолчанию";
            // 
            // comboBoxProviders
            // 
            this.comboBoxProviders.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxProviders.FormattingEnabled = true;
            this.comboBoxProviders.Location = new System.Drawing.Point(11, 239);
            this.comboBoxProviders.Name = "comboBoxProviders";
            this.comboBoxProviders.Size = new System.Drawing.Size(122, 21);
            this.comboBoxProviders.TabIndex = 0;
            this.comboBoxProviders.SelectedIndexChanged += new EventHandler(this.OnChanged);
            // 
            // chooseArchiveTypesControl
            // 
            this.chooseArchiveTypesControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.chooseArchiveTypesControl.Location = new System.Drawing.Point(3, 60);
            this.chooseArchiveTypesControl.Name = "chooseArchiveTypesControl";
            this.chooseArchiveTypesControl.Size = new System.Drawing.Size(133, 150);
            this.chooseArchiveTypesControl.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer1);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(139, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(421, 312);
            this.panel3.TabIndex = 5;
            // 
            // SystemArchivesPropPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Name = "SystemArchivesPropPage";
            this.Size = new System.Drawing.Size(560, 312);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
