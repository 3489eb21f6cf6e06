namespace AlvaVio.Library.Gui
{
    partial class LocalizedEnumCheckedListBox
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.Windows.Forms.CheckedListBox checkedListBoxLocalizedEnum;

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkedListBoxLocalizedEnum = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // checkedListBoxLocalizedEnum
            // 
            this.checkedListBoxLocalizedEnum.CheckOnClick = true;
            this.checkedListBoxLocalizedEnum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxLocalizedEnum.FormattingEnabled = true;
            this.checkedListBoxLocalizedEnum.Location = new System.Drawing.Point(0, 0);
            this.checkedListBoxLocalizedEnum.Name = "checkedListBoxLocalizedEnum";
            this.checkedListBoxLocalizedEnum.Size = new System.Drawing.Size(460, 289);
            this.checkedListBoxLocalizedEnum.TabIndex = 0;
            this.checkedListBoxLocalizedEnum.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxLocalizedEnum_ItemCheck);
            // 
            // LocalizedEnumCheckedListBox
            // 
            this.Controls.Add(this.checkedListBoxLocalizedEnum);
            this.Name = "LocalizedEnumCheckedListBox";
            this.Size = new System.Drawing.Size(460, 292);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
