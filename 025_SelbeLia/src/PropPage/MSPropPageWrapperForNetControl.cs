/*
 * Hosts a property page created from a given type inside a WinForms control, with optional Save
 * and Cancel buttons. After the parameterized constructor, Init must be called: it creates the
 * page, hands it a site whose status callback drives SetDirty, binds the single object, activates
 * the page inside panelPages and shows it. Resizing moves the page to panelPages' client area.
 * Save applies the page's changes. Cancel deactivates the page and runs Init again to rebuild it
 * from the object. Dispose deactivates the page.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Common.PropPage;

namespace SelbeLia.PropPage
{
	public class MSPropPageWrapperForNetControl : UserControl
	{
		private IPropertyPage _propPage;
		private Container components;
		private SiteForNetPropPage _siteForPage;
		private Panel panel1;
		private Panel panelButtons;
		private Button buttonCancel;
		private Button buttonSave;
		private Panel panelPages;

		private string _pageName;
		private readonly object _obj;
		private readonly Type _propPageType;

		public MSPropPageWrapperForNetControl(Type propPageType, object obj)
		{
			InitializeComponent();

			_propPageType = propPageType;
			_obj = obj;
			SizeChanged += MSPropPageWrapperForNetControl_SizeChanged;
		}

		public MSPropPageWrapperForNetControl()
		{
		}

		public Type PropPageType => _propPageType;

		public void Init()
		{
			BackColor = SystemColors.Control;
			
			_propPage = (IPropertyPage)Activator.CreateInstance(_propPageType);

			SuspendLayout();
			// NeedApply reads the page created just above, so the buttons appear only when the
			// page's doc string contains "YesSave".
			panelButtons.Visible = NeedApply;

			_siteForPage = new SiteForNetPropPage(SetDirty);
			_propPage.SetPageSite(_siteForPage);
			_propPage.SetObjects(1, new [] {_obj});
			_propPage.Activate(panelPages.Handle, Conversions.RectangleToCOMRECT(panelPages.ClientRectangle), 0);

			ResumeLayout(false);

			// Both buttons start disabled until the page reports a change through its site.
			SetDirty(false);
			_propPage.Show(1);
		}

		private void SetDirty(bool dirty)
		{
			// Hidden buttons mean the page does not use Save or Cancel, so dirty changes are
			// ignored.
			if (!panelButtons.Visible)
				return;
			buttonSave.Enabled = dirty;
			buttonCancel.Enabled = dirty;
		}

		public string PageName
		{
			get
			{
				// Order of precedence: a name set explicitly, then the page type's
				// PropPageAttribute text, then the title from the page info; the last two need
				// Init to have run.
				if(!string.IsNullOrEmpty(_pageName))
					return _pageName;

				PropPageAttribute nameAttr = (PropPageAttribute)Attribute.GetCustomAttribute(_propPage.GetType(), typeof(PropPageAttribute));
				if (nameAttr?.ToString() != null)
					return nameAttr.ToString();

				_propPage.GetPageInfo(out PROPPAGEINFO pageInfo);
				return pageInfo.pszTitle;
			}
			set => _pageName = value;
		}

		public bool NeedApply
		{
			get
			{
				if (_propPage == null)
					return false;

				_propPage.GetPageInfo(out PROPPAGEINFO pageInfo);
				// A null doc string counts as no Save support.
				return pageInfo.pszDocString != null && pageInfo.pszDocString.Contains("YesSave");
			}
		}

		#region Component Designer generated code

		[SuppressMessage("ReSharper", "ConvertToUsingDeclaration")]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (_propPage != null)
				{
					_propPage.Deactivate();
					_propPage = null;
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			panel1 = new Panel();
			panelButtons = new Panel();
			buttonSave = new Button();
			buttonCancel = new Button();
			panelPages = new Panel();
			panel1.SuspendLayout();
			panelButtons.SuspendLayout();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.Controls.Add(panelPages);
			panel1.Controls.Add(panelButtons);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(416, 404);
			panel1.TabIndex = 0;
			// 
			// panelButtons
			// 
			panelButtons.Controls.Add(buttonCancel);
			panelButtons.Controls.Add(buttonSave);
			panelButtons.Dock = DockStyle.Bottom;
			panelButtons.Location = new Point(0, 367);
			panelButtons.Name = "panelButtons";
			panelButtons.Size = new Size(416, 37);
			panelButtons.TabIndex = 0;
			// 
			// buttonSave
			// 
			buttonSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonSave.Location = new Point(257, 7);
			buttonSave.Name = "buttonSave";
			buttonSave.Size = new Size(75, 23);
			buttonSave.TabIndex = 0;
			buttonSave.Text = "Сохранить";
			buttonSave.UseVisualStyleBackColor = true;
			buttonSave.Click += buttonSave_Click;
			// 
			// buttonCancel
			// 
			buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonCancel.Location = new Point(338, 7);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(75, 23);
			buttonCancel.TabIndex = 1;
			buttonCancel.Text = "Отмена";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += buttonCancel_Click;
			// 
			// panelPages
			// 
			panelPages.Dock = DockStyle.Fill;
			panelPages.Location = new Point(0, 0);
			panelPages.Name = "panelPages";
			panelPages.Size = new Size(416, 367);
			panelPages.TabIndex = 1;
			// 
			// MSPropPageWrapperForNetControl
			// 
			Controls.Add(panel1);
			Name = "MSPropPageWrapperForNetControl";
			Size = new Size(416, 404);
			panel1.ResumeLayout(false);
			panelButtons.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		private void
			MSPropPageWrapperForNetControl_SizeChanged(object sender, EventArgs e)
		{
			// Skipped before Init and after the page is released.
			_propPage?.Move(Conversions.RectangleToCOMRECT(panelPages.ClientRectangle));
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			_propPage.Apply();
			SetDirty(false);
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			if (_propPage != null)
			{
				_propPage.Deactivate();
				_propPage = null;
			}
			// Rebuilds a fresh page, so its state is reloaded from the object.
			Init();
		}
	}
}
