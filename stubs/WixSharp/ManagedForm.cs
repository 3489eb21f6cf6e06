// Stand-in for WixSharp's WinForms base of a managed dialog (WixSharp is not served): the
// shell and the MSI runtime the dialogs use.
using System.Windows.Forms;

namespace WixSharp.UI.Forms
{
    public class ManagedForm : Form, IManagedDialog
    {
        public IManagedUIShell Shell { get; set; }
        public MsiRuntime MsiRuntime { get; set; }
    }
}
