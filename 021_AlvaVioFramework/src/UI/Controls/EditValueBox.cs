/*
 * Declares an edit box that adds no behaviour of its own to EditBoxEx; its constructor only calls
 * the base one.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;

namespace AlvaVio.Framework.UI.Controls
{
    public class EditValueBox : EditBoxEx
    {
        public EditValueBox()
            : base()
        {

        }
    }
}
