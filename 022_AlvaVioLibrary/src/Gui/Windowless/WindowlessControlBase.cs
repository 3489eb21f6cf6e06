using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlvaVio.Library.Gui.Windowless
{
    /// <summary>
    /// Base of a windowless control: it has no window of its own, only its bounds in the
    /// container's window and its state flags. Shown outside a windowless container it is hosted
    /// by a WindowlessControlForm, which CloseForm closes.
    /// </summary>
    [Serializable]
    public class WindowlessControlBase
    {
        [NonSerialized]
        private WindowlessControlForm _form;

        public WindowlessControlBase()
        {
            Bounds = new Rectangle(0, 0, 100, 30);
        }

        [Browsable(false)]
        public Rectangle Bounds { get; set; }

        [Browsable(false)]
        public ControlStateFlags StateFlags { get; set; }

        [Browsable(false)]
        public WindowlessControlForm Form
        {
            get { return _form; }
        }

        /// <summary>
        /// Hosts the control in a form of its own (the one given, or a new one) and shows it.
        /// </summary>
        public void ShowForm(WindowlessControlForm form = null)
        {
            CloseForm();
            _form = form ?? new WindowlessControlForm(this);
            _form.FormClosed += Form_FormClosed;
            _form.Show();
        }

        public void CloseForm()
        {
            var form = _form;
            _form = null;
            if (form != null && !form.IsDisposed)
            {
                form.FormClosed -= Form_FormClosed;
                form.Close();
            }
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            _form = null;
        }
    }

    /// <summary>
    /// A form hosting one windowless control, sized to its bounds.
    /// </summary>
    public class WindowlessControlForm : Form
    {
        public WindowlessControlForm()
        {
        }

        public WindowlessControlForm(WindowlessControlBase control)
        {
            HostedControl = control;
            ClientSize = control.Bounds.Size;
        }

        public WindowlessControlBase HostedControl { get; private set; }
    }
}
