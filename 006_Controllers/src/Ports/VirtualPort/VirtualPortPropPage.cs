/*
 * Lets the user choose the protocol of a virtual port and edit that protocol's settings in a
 * property grid. InitPage fills the combo box from the port's protocol collection and selects the
 * current protocol. Committing another choice builds a fresh instance that stays on the page until
 * ApplyChanges assigns it to the port. At runtime both controls are disabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;
using AlvaVio.Library.Interop;

using FB;
using FB.TreeStruct;

using System.Runtime.InteropServices;

namespace Controllers.Ports.VirtualPort
{
    [Guid("EF5A959F-15F6-4622-B1D4-99AA9CEFF863")]
    [PropPage("Настройки")]
    [ComVisible(true)]
    public partial class VirtualPortPropPage : MSPropPage
    {
        private VirtualPortInstance _instance;
        /// <summary>
        /// Pending protocol shown in the grid; the port only sees it after ApplyChanges.
        /// </summary>
        private ProtocolInstance _protocolInstance;

        public VirtualPortPropPage()
        {
            InitializeComponent();
        }

        protected override void InitPage()
        {
            base.InitPage();
            _instance = (VirtualPortInstance)((CompositeHostObject)_object).Instance;

            propertyGridProtocol.Site = new SiteForPropPageComponents(this);

            _protocolInstance = _instance.CurrentProtocol;

            comboBoxProtocol.Items.AddRange(_instance.ProtocolsCollection.Protocols);
            comboBoxProtocol.SelectedItem = _protocolInstance.Protocol;

            UpdateProtocolProperties();

            if (InRuntime)
            {
                comboBoxProtocol.Enabled = false;
                propertyGridProtocol.Enabled = false;
            }
        }

        protected override void ApplyChanges()
        {
            _instance.CurrentProtocol = _protocolInstance;
        }

        private void UpdateProtocolProperties()
        {
            propertyGridProtocol.SelectedObject = _protocolInstance;

            // The group box is hidden when the instance is exactly ProtocolInstance rather than a
            // derived type.
            groupBoxProtocolParams.Visible = _protocolInstance.GetType() != typeof(ProtocolInstance);
        }

        private void comboBoxProtocol_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_initialized)
            {
                // Each commit creates a new instance, so settings edited for the previous choice
                // are dropped.
                _protocolInstance = ((Protocol)comboBoxProtocol.SelectedItem).CreateInstance();
                _protocolInstance.PortInstance = _instance;
                _protocolInstance.ProtocolsCollection = _instance.ProtocolsCollection;

                UpdateProtocolProperties();

                SetDirtyIfInit();
            }
        }
    }
}
