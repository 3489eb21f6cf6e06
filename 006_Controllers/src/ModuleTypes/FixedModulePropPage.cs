/*
 * Settings page for editing the module number and, for LomicontInstance and MFCInstance only, the
 * float-parameter mode. InitPage loads the values from the host object's instance, and any edit
 * only marks the page dirty. ApplyChanges writes the values back, re-runs the instance's insertion
 * step and then reloads the resulting number. In runtime mode the controls stay visible but are
 * disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;

namespace Controllers.ModuleTypes
{
    /// <summary>
    /// Страница настроек модуля. На ней настраивается номер модуля.
    /// </summary>
    [PropPage("Настройки")]
    [Guid("10FF8EDC-D718-430C-ABEC-F7418797A842")]
    [ComVisible(true)]
    [HelpTopic(30314)]
    public class FixedModulePropPage : MSPropPage
    {
        /// <summary>
        /// Set in InitPage, which must run before ApplyChanges uses it.
        /// </summary>
        private INumberedInstance _instance;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDownNumber;
        private CheckBox _useFloatingParam;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FixedModulePropPage()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDownNumber = new System.Windows.Forms.NumericUpDown();
            this._useFloatingParam = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).BeginInit();
            this.SuspendLayout();

            this.label1.Location = new System.Drawing.Point(16, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Номер";

            this.numericUpDownNumber.Location = new System.Drawing.Point(72, 24);
            this.numericUpDownNumber.Maximum = new System.Decimal(new int[] {
                                                                                255,
                                                                                0,
                                                                                0,
                                                                                0});
            this.numericUpDownNumber.Name = "numericUpDownNumber";
            this.numericUpDownNumber.Size = new System.Drawing.Size(48, 22);
            this.numericUpDownNumber.TabIndex = 1;
            this.numericUpDownNumber.KeyPress += new KeyPressEventHandler(numericUpDownNumber_KeyPress);
            this.numericUpDownNumber.ValueChanged += new System.EventHandler(OnChanged);

            this._useFloatingParam.Location = new System.Drawing.Point(16, 56);
            this._useFloatingParam.Name = "_useFloatingParam";
            this._useFloatingParam.Size = new System.Drawing.Size(312, 24);
            this._useFloatingParam.TabIndex = 2;
            this._useFloatingParam.Text = "Использовать вещественные параметры";
            this._useFloatingParam.Visible = true;
            this._useFloatingParam.CheckedChanged += new System.EventHandler(OnChanged);
            
            this.Controls.Add(this._useFloatingParam);
            this.Controls.Add(this.numericUpDownNumber);
            this.Controls.Add(this.label1);
            this.Name = "FixedModulePropPage";
            this.Size = new System.Drawing.Size(376, 336);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Читаем из объекта свойства.
        /// </summary>
        protected override void InitPage()
        {
            base.InitPage();
            // The page object must be an FBHostObject whose Instance implements INumberedInstance;
            // otherwise this cast throws.
            _instance = (INumberedInstance)((FB.TreeStruct.FBHostObject)_object).Instance;

            // Если это ЛОМиКОНТ или MFC то включим бит вхожд. параметров.
            if (_instance is LomicontInstance || _instance is MFCInstance)
                _useFloatingParam.Checked = ((FixedInstance)_instance).UseFloatPouts;
            else
                _useFloatingParam.Visible = false;
            
            numericUpDownNumber.Value = _instance.Number;
            // In runtime, both controls are disabled, so the values can only be viewed.
            if (InRuntime)
            {
                numericUpDownNumber.ReadOnly = true;
                numericUpDownNumber.Enabled = false;
                _useFloatingParam.Enabled = false;
            }
        }

        /// <summary>
        /// Переносим значения из страницы в объект. 
        /// </summary>
        protected override void ApplyChanges()
        {
            base.ApplyChanges();

            // Проверяем корректность адреса. gожет возникнуть ситуация, когда адрес и номер
            // конфликт, но интерфейс это не должен позволить сделать.
            if (numericUpDownNumber.Value < 0 || numericUpDownNumber.Value > 255)
                Error("Номер модуля ввода/вывода не может быть меньше 0 или больше 255");

            _instance.Number = (int)numericUpDownNumber.Value;
            ((FB.TreeStruct.ItemInstance)(object)_instance).OnInsertInProject();

            // Если это ЛОМиКОНТ или MFC то включим бит вхожд. параметров.
            if (_instance is LomicontInstance || _instance is MFCInstance)
                ((FixedInstance)_instance).UseFloatPouts = _useFloatingParam.Checked;
            
            // Reloads the number from the instance after the insertion step has run on it.
            numericUpDownNumber.Value = _instance.Number;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            // Both handlers only mark the page dirty; values reach the instance only in
            // ApplyChanges.
            SetDirtyIfInit();
        }

        private void numericUpDownNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Catches typed digits, which may not raise ValueChanged until the text is committed.
            SetDirtyIfInit();
        }
    }
}
