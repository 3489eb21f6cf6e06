namespace Controllers.ControllerTypes.ChangingPP
{
	partial class ChangingPP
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
            this.components = new System.ComponentModel.Container();
            this._treeViewHlp = new AlvaVio.Library.Gui.TreeViewHlp(this.components);
            this.SuspendLayout();
            // 
            // _treeViewHlp
            // 
            this._treeViewHlp.Dock = System.Windows.Forms.DockStyle.Fill;
            this._treeViewHlp.Elements = null;
            this._treeViewHlp.Location = new System.Drawing.Point(0, 0);
            this._treeViewHlp.Name = "_treeViewHlp";
            this._treeViewHlp.Size = new System.Drawing.Size(560, 312);
            this._treeViewHlp.TabIndex = 0;
            // 
            // ChangingPP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._treeViewHlp);
            this.Name = "ChangingPP";
            this.Size = new System.Drawing.Size(560, 312);
            this.ResumeLayout(false);

		}

		#endregion

		private AlvaVio.Library.Gui.TreeViewHlp _treeViewHlp;
	}
}
