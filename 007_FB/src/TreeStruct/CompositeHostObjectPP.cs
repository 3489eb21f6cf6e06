/*
 * Shows the Instance of a CompositeHostObject or FBHostObject in a categorized PropertyGrid on a
 * COM-visible property page. InitPage has to run first, because it sets _instance, which
 * ApplyChanges and GetHelpTopicID then use.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SelbeLia.Common.PropPage;

namespace FB.TreeStruct
{
    [Guid("C2390FD1-9BEE-4d90-A5AA-9480700AEEAB"),
     ComVisible(true),
     PropPage("Настройки")]
    public partial class CompositeHostObjectPP : MSPropPage
    {
        public CompositeHostObjectPP()
        {
            InitializeComponent();
        }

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
            propertyGrid = new System.Windows.Forms.PropertyGrid();
            SuspendLayout();
            // 
            // propertyGrid
            // 
            propertyGrid.BackColor = System.Drawing.SystemColors.Window;
            propertyGrid.CommandsBackColor = System.Drawing.SystemColors.Window;
            propertyGrid.CommandsVisibleIfAvailable = true;
            propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGrid.HelpVisible = false;
            propertyGrid.LargeButtons = false;
            propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            propertyGrid.Location = new System.Drawing.Point(0, 0);
            propertyGrid.Name = "propertyGrid";
            propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            propertyGrid.Size = new System.Drawing.Size(560, 312);
            propertyGrid.TabIndex = 1;
            propertyGrid.Text = "propertyGridInterface";
            propertyGrid.ToolbarVisible = false;
            propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // CompositeHostObjectPP
            // 
            Controls.Add(propertyGrid);
            Name = "CompositeHostObjectPP";
            Size = new System.Drawing.Size(560, 312);
            ResumeLayout(false);

        }

        protected override void InitPage()
        {
            base.InitPage();

            // Any other type of _object makes the cast throw, and a null _object makes the
            // .Instance access throw.
            if (_object is CompositeHostObject)
                _instance = (((CompositeHostObject) _object).Instance);
            else
                _instance = (((FBHostObject) _object).Instance);

            propertyGrid.Site = new HostSiteForPropPageComponents(this);
            // The grid and the instance share one site, so services are resolved through this
            // page.
            _instance.Site = propertyGrid.Site;
            propertyGrid.SelectedObject = _instance;

            // At runtime the grid stays visible but read-only.
            if (InRuntime)
            {
                propertyGrid.Enabled = false;
            }
            
        }

        protected override void ApplyChanges()
        {
            base.ApplyChanges();

            _instance.OnInsertInProject();
        }

        protected override int GetHelpTopicID()
        {
            // Before InitPage, _instance is null, so the base topic ID is used.
            if (_instance == null)
                return base.GetHelpTopicID();
            return _instance.GetHelpTopicID();

        }
    }
}
