namespace Controllers.Ports.VirtualPort
{
    partial class VirtualPortPropPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGridProtocol = new System.Windows.Forms.PropertyGrid();
            this.comboBoxProtocol = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxProtocolParams = new System.Windows.Forms.GroupBox();
            this.groupBoxProtocolParams.SuspendLayout();
            this.SuspendLayout();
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
            this.propertyGridProtocol.Size = new System.Drawing.Size(364, 296);
            this.propertyGridProtocol.TabIndex = 0;
            this.propertyGridProtocol.ToolbarVisible = false;
            // 
            // comboBoxProtocol
            // 
            this.comboBoxProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProtocol.Location = new System.Drawing.Point(65, 8);
            this.comboBoxProtocol.Name = "comboBoxProtocol";
            this.comboBoxProtocol.Size = new System.Drawing.Size(285, 21);
            this.comboBoxProtocol.TabIndex = 7;
            this.comboBoxProtocol.SelectionChangeCommitted += new System.EventHandler(this.comboBoxProtocol_SelectionChangeCommitted);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Протокол";
            // 
            // groupBoxProtocolParams
            // 
            this.groupBoxProtocolParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxProtocolParams.Controls.Add(this.propertyGridProtocol);
            this.groupBoxProtocolParams.Location = new System.Drawing.Point(6, 35);
            this.groupBoxProtocolParams.Name = "groupBoxProtocolParams";
            this.groupBoxProtocolParams.Size = new System.Drawing.Size(370, 315);
            this.groupBoxProtocolParams.TabIndex = 8;
            this.groupBoxProtocolParams.TabStop = false;
            this.groupBoxProtocolParams.Text = "Параметры протокола";
            // 
            // VirtualPortPropPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxProtocol);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBoxProtocolParams);
            this.Name = "VirtualPortPropPage";
            this.Size = new System.Drawing.Size(387, 368);
            this.groupBoxProtocolParams.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.PropertyGrid propertyGridProtocol;
        private System.Windows.Forms.ComboBox comboBoxProtocol;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBoxProtocolParams;
    }
}
