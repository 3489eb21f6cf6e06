/*
 * Edits one object's archive settings in a property page. InitPage loads the provider list from
 * the project's archive settings and reads the inheritable provider id from the host item's
 * properties. A custom binding then shows that id as the combo box selection. Choosing a provider
 * builds per-object provider settings for the property grid, and every editor marks the page dirty
 * through SetDirtyIfInit. ApplyChanges writes the child controls and the binding back, stores the
 * provider id as an inheritable property and resets the project's DataServer if there is one.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using AlvaVio.Library;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Inheritable;

using SelbeLia.Archive.Data;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.UI.Controls;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;
using SelbeLiaLib;
using Component = System.ComponentModel.Component;
using static SelbeLia.Archive.Data.Persistence.DataArchiveInheritables;

namespace SelbeLia.Archive.UI
{
    [PropPage("Данные")]
    [Guid("81ACED3B-E317-487d-AF7F-9A88900C2430")]
    [ComVisible(true)]
    public class ObjectArchivesPropPage : MSPropPage
    {
        private DataArchiveSystemSettings _settings;
        private InheritableBindings _bindings;
        private System.ComponentModel.IContainer components;
        private ChooseArchiveTypesControl chooseArchiveTypesControl;
        private ComboBox comboBoxProviders;
        private PropertyGrid propertyGridProvider;
        private SplitContainer splitContainer1;
        private Label label1;
        private Button buttonRestore;
        private CheckBox checkBoxIncludeSubitems;
        private CommonArchiveSettingsControl commonArchiveSettingsControl1;
        private GroupBox groupBox1;
        private Button buttonDeleteContent;
        private CheckBox checkBoxClearInnerObjects;
        /// <summary>
        /// Backs ProviderId; the binding registered in InitPage names that property by the string
        /// "ProviderId", so the name and the string must stay in step.
        /// </summary>
        Inheritable<int> _providerId = new Inheritable<int>();

        public Inheritable<int> ProviderId
        {
            get { return _providerId; }
        }

        public ObjectArchivesPropPage()
        {
            _bindings = new InheritableBindings(this);
            InitializeComponent();
        }

        protected override int GetHelpTopicID()
        {
            // Computers get one help topic and every other object type gets the other.
            return HostItem.ObjectType == EObjectType.otComputer ? 30348 : 30358;
        }


        /// <summary>
        /// Get side of the combo binding: the selected provider's Id, or null when nothing is
        /// selected.
        /// </summary>
        private static object ComboBoxGetValueDelegate(Control control)
        {
            var comboBox = (ComboBox) control;
            if (comboBox.SelectedItem == null) return null;
            return ((DataProviderSettings)comboBox.SelectedItem).Id;
        }

        /// <summary>
        /// Set side of the combo binding: selects the first item whose Id equals value and leaves
        /// the selection as it was when none matches; value is unboxed, so it must be a boxed int.
        /// </summary>
        private static void ComboBoxSetValueDelegate(Control control, object value)
        {
            var comboBox = (ComboBox) control;
            foreach (DataProviderSettings providerSettingse in comboBox.Items)
            {
                if ((int) value == providerSettingse.Id)
                {
                    comboBox.SelectedItem = providerSettingse;
                    break;
                }
            }
        }

        protected override void InitPage()
        {
            base.InitPage();

            _settings = DataArchiveSystemSettings.FromProject(Project);
            // Fills _providerId from the host item's properties before ReadValues below pushes it
            // into the combo box.
            HostItem.Properties.GetInheritableProperty(DataArchivesCategory, 25, _providerId);
            foreach (DataProviderSettings providerSettings in _settings.Providers)
            {
                comboBoxProviders.Items.Add(providerSettings);
            }
            chooseArchiveTypesControl.LoadFromProperties(HostItem.Properties, InRuntime);
            chooseArchiveTypesControl.Changed += OnChanged;
            commonArchiveSettingsControl1.Init(HostItem, InRuntime);
            commonArchiveSettingsControl1.Changed += OnChanged;
            propertyGridProvider.Site = new SiteForPropPageComponents(this);

            // Registered only after the combo is filled, because the set delegate can select only
            // items that are already in the list.
            _bindings.AddWithCustomBinding(comboBoxProviders, "SelectedIndexChanged", "ProviderId", ComboBoxSetValueDelegate, ComboBoxGetValueDelegate);

            // When this selects a different item, SelectedIndexChanged runs and builds the
            // property grid for it.
            _bindings.ReadValues();

            // In runtime the provider choice and its settings are read-only; the other two
            // controls received InRuntime themselves.
            if (InRuntime)
            {
                comboBoxProviders.Enabled = false;
                buttonRestore.Visible = false;
                propertyGridProvider.Enabled = false;
            }
        }

        protected override void ApplyChanges()
        {
            chooseArchiveTypesControl.SaveToProperties(HostItem.Properties);
            commonArchiveSettingsControl1.Apply();
            // WriteValues copies the combo selection into _providerId, so it has to run before the
            // next line stores that value.
            _bindings.WriteValues();
            HostItem.Properties.SetInheritableProperty(DataArchivesCategory, 25, _providerId);
            // The DataServer is reset only after all settings are stored; without the service this
            // step is skipped.
            var dataServer = Project.GetService<DataServer>();
            if (dataServer != null) dataServer.Reset();
        }

        private void OnChanged(object sender, EventArgs e)
        {
            SetDirtyIfInit();
        }

        private void comboBoxProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdatePropertyGrid();
            SetDirtyIfInit();
        }

        private void UpdatePropertyGrid()
        {
            // Per-object settings are created from the chosen provider for the host tree item and
            // start with the current sub-items checkbox state.
            DataProviderSettings providerSettings = ((DataProviderSettings)comboBoxProviders.SelectedItem).CreateObjectSettings(HostTreeItemHlp);
            providerSettings.IncludeSubItems = checkBoxIncludeSubitems.Checked;
            propertyGridProvider.SelectedObject = providerSettings;
            propertyGridProvider.ExpandAllGridItems();
        }

        private void buttonRestore_Click(object sender, EventArgs e)
        {
            _bindings.RestoreDefaults();
            SetDirtyIfInit();
        }

        private void checkBoxIncludeSubitems_CheckedChanged(object sender, EventArgs e)
        {
            // With no settings in the grid nothing is changed here; UpdatePropertyGrid reads the
            // checkbox when it next runs.
            if (propertyGridProvider.SelectedObject != null)
            {
                ((DataProviderSettings)propertyGridProvider.SelectedObject).IncludeSubItems = checkBoxIncludeSubitems.Checked;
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

        private void buttonDeleteContent_Click(object sender, EventArgs e)
        {
            // The default button is the second one (No), and any answer other than Yes leaves
            // without deleting.
            if (MessageBoxHlp.Show("Вы действительно хотите удалить архивные данные?",
                                   "SelbeLia",
                                   MessageBoxButtons.YesNo,
                                   MessageBoxIcon.Warning,
                                   MessageBoxDefaultButton.Button2,
                                   MessageBoxOptionsEx.TopMost) != DialogResult.Yes) return;
            var dataServer = Project.GetService<DataServer>();
            // The nested-objects checkbox decides whether inner objects are cleared too; nothing
            // is deleted when no DataServer exists.
            if (dataServer != null)
                dataServer.ClearArchiveContent(HostTreeItemHlp, checkBoxClearInnerObjects.Checked);
        }

        /// <summary>
        /// Left split panel holds the archive types, common settings and the delete group; the
        /// right one holds the provider combo, the restore button, the sub-items checkbox and the
        /// grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.chooseArchiveTypesControl = new ChooseArchiveTypesControl();
            this.comboBoxProviders = new ComboBox();
            this.propertyGridProvider = new PropertyGrid();
            this.splitContainer1 = new SplitContainer();
            this.groupBox1 = new GroupBox();
            this.checkBoxClearInnerObjects = new CheckBox();
            this.buttonDeleteContent = new Button();
            this.commonArchiveSettingsControl1 = new CommonArchiveSettingsControl();
            this.checkBoxIncludeSubitems = new CheckBox();
            this.buttonRestore = new Button();
            this.label1 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chooseArchiveTypesControl
            // 
            this.chooseArchiveTypesControl.Location = new System.Drawing.Point(3, 7);
            this.chooseArchiveTypesControl.Name = "chooseArchiveTypesControl";
            this.chooseArchiveTypesControl.Size = new System.Drawing.Size(168, 150);
            this.chooseArchiveTypesControl.TabIndex = 1;
            // 
            // comboBoxProviders
            // 
            this.comboBoxProviders.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxProviders.FormattingEnabled = true;
            this.comboBoxProviders.Location = new System.Drawing.Point(98, 7);
            this.comboBoxProviders.Name = "comboBoxProviders";
            this.comboBoxProviders.Size = new System.Drawing.Size(154, 21);
            this.comboBoxProviders.TabIndex = 2;
            this.comboBoxProviders.SelectedIndexChanged += new EventHandler(this.comboBoxProviders_SelectedIndexChanged);
            // 
            // propertyGridProvider
            // 
            this.propertyGridProvider.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.propertyGridProvider.HelpVisible = false;
            this.propertyGridProvider.Location = new System.Drawing.Point(3, 58);
            this.propertyGridProvider.Name = "propertyGridProvider";
            this.propertyGridProvider.Size = new System.Drawing.Size(410, 362);
            this.propertyGridProvider.TabIndex = 3;
            this.propertyGridProvider.ToolbarVisible = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel1.Controls.Add(this.commonArchiveSettingsControl1);
            this.splitContainer1.Panel1.Controls.Add(this.chooseArchiveTypesControl);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.checkBoxIncludeSubitems);
            this.splitContainer1.Panel2.Controls.Add(this.buttonRestore);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.comboBoxProviders);
            this.splitContainer1.Panel2.Controls.Add(this.propertyGridProvider);
            this.splitContainer1.Size = new System.Drawing.Size(594, 423);
            this.splitContainer1.SplitterDistance = 174;
            this.splitContainer1.TabIndex = 4;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxClearInnerObjects);
            this.groupBox1.Controls.Add(this.buttonDeleteContent);
            this.groupBox1.Location = new System.Drawing.Point(3, 252);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(168, 65);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Удаление архивов";
            // 
            // checkBoxClearInnerObjects
            // 
            this.checkBoxClearInnerObjects.AutoSize = true;
            this.checkBoxClearInnerObjects.Location = new System.Drawing.Point(6, 42);
            this.checkBoxClearInnerObjects.Name = "checkBoxClearInnerObjects";
            this.checkBoxClearInnerObjects.Size = new System.Drawing.Size(132, 17);
            this.checkBoxClearInnerObjects.TabIndex = 1;
            this.checkBoxClearInnerObjects.Text = "Вложенные объекты";
            this.checkBoxClearInnerObjects.UseVisualStyleBackColor = true;
            // 
            // buttonDeleteContent
            // 
            this.buttonDeleteContent.Location = new System.Drawing.Point(6, 17);
            this.buttonDeleteContent.Name = "buttonDeleteContent";
            this.buttonDeleteContent.Size = new System.Drawing.Size(60, 23);
            this.buttonDeleteContent.TabIndex = 0;
            this.buttonDeleteContent.Text = "Удалить";
            this.buttonDeleteContent.UseVisualStyleBackColor = true;
            this.buttonDeleteContent.Click += new EventHandler(this.buttonDeleteContent_Click);
            // 
            // commonArchiveSettingsControl1
            // 
            this.commonArchiveSettingsControl1.ControllerArchiveId = null;
            this.commonArchiveSettingsControl1.Location = new System.Drawing.Point(3, 163);
            this.commonArchiveSettingsControl1.Name = "commonArchiveSettingsControl1";
            this.commonArchiveSettingsControl1.Size = new System.Drawing.Size(168, 83);
            this.commonArchiveSettingsControl1.TabIndex = 2;
            // 
            // checkBoxIncludeSubitems
            // 
            this.checkBoxIncludeSubitems.AutoSize = true;
            this.checkBoxIncludeSubitems.Location = new System.Drawing.Point(12, 35);
            this.checkBoxIncludeSubitems.Name = "checkBoxIncludeSubitems";
            this.checkBoxIncludeSubitems.Size = new System.Drawing.Size(281, 17);
            this.checkBoxIncludeSubitems.TabIndex = 6;
            this.checkBoxIncludeSubitems.Text = "Показывать текущее состояние для подобъектов";
            this.checkBoxIncludeSubitems.UseVisualStyleBackColor = true;
            this.checkBoxIncludeSubitems.CheckedChanged += new EventHandler(this.checkBoxIncludeSubitems_CheckedChanged);
            // 
            // buttonRestore
            // 
            this.buttonRestore.AutoSize = true;
            this.buttonRestore.Location = new System.Drawing.Point(258, 5);
            this.buttonRestore.Name = "buttonRestore";
            this.buttonRestore.Size = new System.Drawing.Size(115, 23);
            this.buttonRestore.TabIndex = 5;
            this.buttonRestore.Text = "Вернуть умолчания";
            this.buttonRestore.UseVisualStyleBackColor = true;
            this.buttonRestore.Click += new EventHandler(this.buttonRestore_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Место хранения";
            // 
            // ObjectArchivesPropPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ObjectArchivesPropPage";
            this.Size = new System.Drawing.Size(594, 423);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
