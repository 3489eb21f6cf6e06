/*
 * Delegate that passes a MessageBoxHlp sender and a Windows Forms DialogResult.
 */
using System.Windows.Forms;

namespace AlvaVio.Library
{
    public delegate void DialogResultEventHandler(MessageBoxHlp sender, DialogResult result);
}
