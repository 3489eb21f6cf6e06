namespace SelbeLia.Archive.UI.Controls
{
    partial class PinArchiveParams
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelDeadband;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxDeadband;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PropertyGrid propertyGridStat;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button buttonRestore;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.TextBox textBoxPeriod;
        private System.Windows.Forms.Label labelPeriod;
        private System.Windows.Forms.Label labelPeriod2;
        private System.Windows.Forms.CheckBox checkBoxWritePrePeriodValue;
        private System.Windows.Forms.CheckBox checkBoxWriteByChange;
        private System.Windows.Forms.CheckBox checkBoxWriteByTime;
        private System.Windows.Forms.GroupBox groupBoxSource;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxSource;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonRestore = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.textBoxPeriod = new System.Windows.Forms.TextBox();
            this.labelPeriod = new System.Windows.Forms.Label();
            this.labelPeriod2 = new System.Windows.Forms.Label();
            this.checkBoxWritePrePeriodValue = new System.Windows.Forms.CheckBox();
            this.checkBoxWriteByChange = new System.Windows.Forms.CheckBox();
            this.checkBoxWriteByTime = new System.Windows.Forms.CheckBox();
            this.textBoxDeadband = new System.Windows.Forms.TextBox();
            this.labelDeadband = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.propertyGridStat = new System.Windows.Forms.PropertyGrid();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxSource = new System.Windows.Forms.GroupBox();
            this.textBoxSource = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBoxSource);
            this.groupBox1.Controls.Add(this.buttonRestore);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.comboBoxType);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(560, 276);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Параметры архивирования";
            // 
            // buttonRestore
            // 
            this.buttonRestore.AutoSize = true;
            this.buttonRestore.Location = new System.Drawing.Point(388, 16);
            this.buttonRestore.Name = "buttonRestore";
            this.buttonRestore.Size = new System.Drawing.Size(166, 23);
            this.buttonRestore.TabIndex = 4;
            this.buttonRestore.Text = "Восстановить все умолчания";
            this.buttonRestore.UseVisualStyleBackColor = true;
            this.buttonRestore.Click += new System.EventHandler(this.buttonRestore_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(9, 20);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(97, 17);
            this.checkBox1.TabIndex = 6;
            this.checkBox1.Text = "Архивировать";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.textBoxPeriod);
            this.groupBox3.Controls.Add(this.labelPeriod);
            this.groupBox3.Controls.Add(this.labelPeriod2);
            this.groupBox3.Controls.Add(this.checkBoxWritePrePeriodValue);
            this.groupBox3.Controls.Add(this.checkBoxWriteByChange);
            this.groupBox3.Controls.Add(this.checkBoxWriteByTime);
            this.groupBox3.Controls.Add(this.textBoxDeadband);
            this.groupBox3.Controls.Add(this.labelDeadband);
            this.groupBox3.Location = new System.Drawing.Point(9, 79);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(417, 90);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Переопределить настройки шаблона";
            // 
            // textBoxPeriod
            // 
            this.textBoxPeriod.Location = new System.Drawing.Point(206, 17);
            this.textBoxPeriod.Name = "textBoxPeriod";
            this.textBoxPeriod.Size = new System.Drawing.Size(100, 20);
            this.textBoxPeriod.TabIndex = 11;
            this.textBoxPeriod.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // labelPeriod
            // 
            this.labelPeriod.AutoSize = true;
            this.labelPeriod.Location = new System.Drawing.Point(122, 20);
            this.labelPeriod.Name = "labelPeriod";
            this.labelPeriod.Size = new System.Drawing.Size(45, 13);
            this.labelPeriod.TabIndex = 10;
            this.labelPeriod.Text = "Период";
            // 
            // labelPeriod2
            // 
            this.labelPeriod2.AutoSize = true;
            this.labelPeriod2.Location = new System.Drawing.Point(312, 20);
            this.labelPeriod2.Name = "labelPeriod2";
            this.labelPeriod2.Size = new System.Drawing.Size(96, 13);
            this.labelPeriod2.TabIndex = 9;
            this.labelPeriod2.Text = "(0 - все значения)";
            // 
            // checkBoxWritePrePeriodValue
            // 
            this.checkBoxWritePrePeriodValue.AutoSize = true;
            this.checkBoxWritePrePeriodValue.Location = new System.Drawing.Point(27, 66);
            this.checkBoxWritePrePeriodValue.Name = "checkBoxWritePrePeriodValue";
            this.checkBoxWritePrePeriodValue.Size = new System.Drawing.Size(162, 17);
            this.checkBoxWritePrePeriodValue.TabIndex = 6;
            this.checkBoxWritePrePeriodValue.Text = "Моделирование ступеньки";
            this.checkBoxWritePrePeriodValue.UseVisualStyleBackColor = true;
            this.checkBoxWritePrePeriodValue.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // checkBoxWriteByChange
            // 
            this.checkBoxWriteByChange.AutoSize = true;
            this.checkBoxWriteByChange.Location = new System.Drawing.Point(6, 45);
            this.checkBoxWriteByChange.Name = "checkBoxWriteByChange";
            this.checkBoxWriteByChange.Size = new System.Drawing.Size(101, 17);
            this.checkBoxWriteByChange.TabIndex = 7;
            this.checkBoxWriteByChange.Text = "По изменению";
            this.checkBoxWriteByChange.UseVisualStyleBackColor = true;
            this.checkBoxWriteByChange.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // checkBoxWriteByTime
            // 
            this.checkBoxWriteByTime.AutoSize = true;
            this.checkBoxWriteByTime.Location = new System.Drawing.Point(6, 19);
            this.checkBoxWriteByTime.Name = "checkBoxWriteByTime";
            this.checkBoxWriteByTime.Size = new System.Drawing.Size(99, 17);
            this.checkBoxWriteByTime.TabIndex = 8;
            this.checkBoxWriteByTime.Text = "Периодически";
            this.checkBoxWriteByTime.UseVisualStyleBackColor = true;
            this.checkBoxWriteByTime.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // textBoxDeadband
            // 
            this.textBoxDeadband.Location = new System.Drawing.Point(206, 45);
            this.textBoxDeadband.Name = "textBoxDeadband";
            this.textBoxDeadband.Size = new System.Drawing.Size(100, 20);
            this.textBoxDeadband.TabIndex = 3;
            this.textBoxDeadband.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // labelDeadband
            // 
            this.labelDeadband.AutoSize = true;
            this.labelDeadband.Location = new System.Drawing.Point(122, 45);
            this.labelDeadband.Name = "labelDeadband";
            this.labelDeadband.Size = new System.Drawing.Size(78, 13);
            this.labelDeadband.TabIndex = 2;
            this.labelDeadband.Text = "Мертвая зона";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.propertyGridStat);
            this.groupBox2.Location = new System.Drawing.Point(9, 174);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(545, 96);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Статистика";
            // 
            // propertyGridStat
            // 
            this.propertyGridStat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGridStat.HelpVisible = false;
            this.propertyGridStat.Location = new System.Drawing.Point(9, 19);
            this.propertyGridStat.Name = "propertyGridStat";
            this.propertyGridStat.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridStat.Size = new System.Drawing.Size(530, 71);
            this.propertyGridStat.TabIndex = 0;
            this.propertyGridStat.ToolbarVisible = false;
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new System.Drawing.Point(186, 18);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(181, 21);
            this.comboBoxType.TabIndex = 1;
            this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(123, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Шаблон";
            // 
            // groupBoxSource
            // 
            this.groupBoxSource.Controls.Add(this.label2);
            this.groupBoxSource.Controls.Add(this.textBoxSource);
            this.groupBoxSource.Location = new System.Drawing.Point(9, 40);
            this.groupBoxSource.Name = "groupBoxSource";
            this.groupBoxSource.Size = new System.Drawing.Size(545, 33);
            this.groupBoxSource.TabIndex = 7;
            this.groupBoxSource.TabStop = false;
            // 
            // textBoxSource
            // 
            this.textBoxSource.Location = new System.Drawing.Point(102, 8);
            this.textBoxSource.Name = "textBoxSource";
            this.textBoxSource.ReadOnly = true;
            this.textBoxSource.Size = new System.Drawing.Size(437, 20);
            this.textBoxSource.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Источник архива";
            // 
            // PinArchiveParams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PinArchiveParams";
            this.Size = new System.Drawing.Size(560, 276);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBoxSource.ResumeLayout(false);
            this.groupBoxSource.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
