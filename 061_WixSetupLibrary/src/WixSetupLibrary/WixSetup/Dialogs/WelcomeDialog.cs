/*
 * Runs a WixSharp managed welcome page. When it loads, it settles the install language, fixes the
 * size and font of the host form, stores folder paths in MSI session properties and shows a side
 * image. The Rus and En overrides fill every caption from WixRes strings and the session's
 * FileName property. The language combo and InstallLanguage.SelectedLanguage stay in step through
 * SelectingLanguage and the SelectedIndexChanged handler. Next, Cancel and Back pass straight to
 * the WixSharp Shell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using WixSetupLibrary.WixCommon;
using WixSharp;

namespace WixSetupLibrary.WixSetup.Dialogs
{
    /// <summary>
    /// Dialog class created to for specific appearance effects to the built-in dialog. The dialog can be though of
    /// as a "narrative info text" before moving to the next dialog with more specific content for end user data input.
    /// </summary>
    public class WelcomeDialog : CommonFormClass, IManagedDialog
    {
        /// <summary>
        /// Rus and En fill this field and OPCErrorCaption with the current language's error text
        /// and caption.
        /// </summary>
        private string OPCErrorText;
        private string OPCErrorCaption;
        private List<InstallFormHlp> _installComponents = new List<InstallFormHlp>();
        public WelcomeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WelcomeDialog_Load attaches this handler to the host form's Load event, so the language
        /// is reselected when the host form loads.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            SelectingLanguage();
        }

        private void SelectingLanguage()
        {
            // A language is taken from the system and translated only while none has been chosen
            // yet. An earlier choice is kept.
            if(InstallLanguage.SelectedLanguage == InstallLanguage.Language.SomeEmptyValue)
            {
                //Определяем родной язык установщика
                InstallLanguage.SelectedLanguage = InstallLanguage.GetSystemLanguage();
                Translate(InstallLanguage.SelectedLanguage);
            }
            // The combo index is the enum's integer value, so the enum order must match the item
            // order, Русский = 0 and English = 1. A changed index raises SelectedIndexChanged,
            // which translates again.
            LanguageSelector.SelectedIndex = Convert.ToInt32(InstallLanguage.SelectedLanguage);
        }

        private void FillTempPath()
        {
            // WelcomeDialog_Load later overwrites MASTERPLCSERVER, so afterwards only
            // MASTERPLCSERVERTARGET still holds the system directory.
            MsiRuntime.Session["MASTERPLCSERVER"] = Environment.SystemDirectory;
            MsiRuntime.Session["MASTERPLCSERVERTARGET"] = Environment.SystemDirectory;
        }
        private void WelcomeDialog_Load(object sender, EventArgs e)
        {
            #region Подготовка окна
            SelectingLanguage();
            // The dialog is hosted inside a Form. Setting MinimumSize, MaximumSize and Size to the
            // same 510x399 stops that form from being resized.
            var fNew = (Form)Parent;
            fNew.Load += Form_Load;
            var size = new System.Drawing.Size(510, 399);
            fNew.MinimumSize = size;
            fNew.MaximumSize = size;
            fNew.Size = size;
            fNew.AutoScaleMode = AutoScaleMode.None;
            fNew.Font = new System.Drawing.Font("Tahoma", 12.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
            ActiveControl = next;
            next.TabIndex = 0;
            #endregion
            FillTempPath();
            MsiRuntime.Session["LIBS"] = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            // For example, with NameWithSuffix "X" this becomes <AppData>\AlvaVio\X.
            MsiRuntime.Session["MASTERPLCSERVER"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\AlvaVio\" + MsiRuntime.Session["NameWithSuffix"];
            ProgramStaticNames.MasterPlcUserSettings = MsiRuntime.Session["MASTERPLCSERVER"] + @"\MasterPLCUserSettings.xml";
            image.Image = (System.Drawing.Bitmap)MsiRuntime.Session.GetEmbeddedBitmap(@"WixUI_Bmp_Dialog");
            // The image set on the previous line is replaced, so WixRes.D1 is what is shown.
            image.Image = WixRes.D1;
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            Shell.Cancel();
        }
        private void next_Click(object sender, EventArgs e)
        {
            Shell.GoNext();
        }
        private void back_Click(object sender, EventArgs e)
        {
            Shell.GoPrev();
        }
        protected override void Rus()
        {
            this.Parent.Text = WixRes.FormInstallText_Rus + MsiRuntime.Session["FileName"];
            MainLabel.Text = WixRes.FormInstallText_Rus;
            DescriptionLabel.Text = WixRes.WelcomeDlgDescriprion1_Rus + MsiRuntime.Session["FileName"] + WixRes.WelcomeDlgDescriprion2_Rus;
            OPCErrorText = WixRes.WelcomeDlgErrorText_Rus;
            OPCErrorCaption = WixRes.WelcomeDlgErrorCaption_Rus;
            // The FileName is appended to the title only when it is not there yet, which keeps
            // repeated translations from adding it twice.
            if(!Text.Contains(MsiRuntime.Session["FileName"]))
            {
                Text = WixRes.FormInstallText_Rus + MsiRuntime.Session["FileName"];
            }

            next.Text = WixRes.ButtonNext_Rus;
            cancel.Text = WixRes.ButtonCancel_Rus;
        }

        protected override void En()
        {
            this.Parent.Text = WixRes.FormInstallText_En + MsiRuntime.Session["FileName"];
            MainLabel.Text = WixRes.FormInstallText_En;
            DescriptionLabel.Text = WixRes.WelcomeDlgDescriprion1_En + MsiRuntime.Session["FileName"] + WixRes.WelcomeDlgDescriprion2_En;
            OPCErrorText = WixRes.WelcomeDlgErrorText_En;
            OPCErrorCaption = WixRes.WelcomeDlgErrorCaption_En;
            if (!Text.Contains(MsiRuntime.Session["FileName"]))
            {
                Text = WixRes.FormInstallText_En + MsiRuntime.Session["FileName"];
            }
            next.Text = WixRes.ButtonNext_En;
            cancel.Text = WixRes.ButtonCancel_En;
        }

        /// <summary>
        /// Any index other than 0 or 1 leaves the language unchanged, but the texts are still
        /// translated again.
        /// </summary>
        private void LanguageSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (LanguageSelector.SelectedIndex)
            {
                case 0:
                    InstallLanguage.SelectedLanguage = InstallLanguage.Language.Russian;
                    break;
                case 1:
                    InstallLanguage.SelectedLanguage = InstallLanguage.Language.English;
                    break;
            }
            Translate(InstallLanguage.SelectedLanguage);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Russian button and title texts set here are placeholders until Rus or En runs. The
        /// next and cancel buttons share TabIndex 0 inside panel1, and WelcomeDialog_Load fixes the
        /// focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.DescriptionLabel = new Label();
            this.MainLabel = new Label();
            this.panel1 = new Panel();
            this.next = new Button();
            this.cancel = new Button();
            this.image = new PictureBox();
            this.LanguageSelector = new ComboBox();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.image)).BeginInit();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.Font = new System.Drawing.Font("Tahoma", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.DescriptionLabel.Location = new System.Drawing.Point(177, 88);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(305, 73);
            this.DescriptionLabel.TabIndex = 3;
            // 
            // MainLabel
            // 
            this.MainLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.MainLabel.Location = new System.Drawing.Point(176, 17);
            this.MainLabel.Name = "MainLabel";
            this.MainLabel.Size = new System.Drawing.Size(303, 61);
            this.MainLabel.TabIndex = 2;
            this.MainLabel.Text = "[WelcomeDlgTitle]";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.BorderStyle = BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.next);
            this.panel1.Controls.Add(this.cancel);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 312);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(494, 49);
            this.panel1.TabIndex = 1;
            // 
            // next
            // 
            this.next.Font = new System.Drawing.Font("Tahoma", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.next.Location = new System.Drawing.Point(308, 12);
            this.next.Name = "next";
            this.next.Size = new System.Drawing.Size(75, 23);
            this.next.TabIndex = 0;
            this.next.Text = "Вперед";
            this.next.UseVisualStyleBackColor = true;
            this.next.Click += new EventHandler(this.next_Click);
            // 
            // cancel
            // 
            this.cancel.Font = new System.Drawing.Font("Tahoma", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cancel.Location = new System.Drawing.Point(404, 12);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 0;
            this.cancel.Text = "Отмена";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += new EventHandler(this.cancel_Click);
            // 
            // image
            // 
            this.image.Location = new System.Drawing.Point(0, 0);
            this.image.Name = "image";
            this.image.Size = new System.Drawing.Size(164, 312);
            this.image.TabIndex = 0;
            this.image.TabStop = false;
            // 
            // LanguageSelector
            // 
            this.LanguageSelector.DropDownStyle = ComboBoxStyle.DropDownList;
            this.LanguageSelector.FormattingEnabled = true;
            this.LanguageSelector.Items.AddRange(new object[] {
            "Русский",
            "English"});
            this.LanguageSelector.Location = new System.Drawing.Point(180, 229);
            this.LanguageSelector.Name = "LanguageSelector";
            this.LanguageSelector.Size = new System.Drawing.Size(121, 22);
            this.LanguageSelector.TabIndex = 4;
            this.LanguageSelector.SelectedIndexChanged += new EventHandler(this.LanguageSelector_SelectedIndexChanged);
            // 
            // WelcomeDialog
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(494, 361);
            this.Controls.Add(this.LanguageSelector);
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.MainLabel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.image);
            this.Font = new System.Drawing.Font("Tahoma", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "WelcomeDialog";
            this.Text = "Установка ";
            this.Load += new EventHandler(this.WelcomeDialog_Load);
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.image)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components;
        private PictureBox image;
        private Panel panel1;
        private Button next;
        private Button cancel;
        private Label MainLabel;
        private Label DescriptionLabel;
        private ComboBox LanguageSelector;

    }
}
