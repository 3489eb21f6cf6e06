/*
 * A ComboBox that attaches a DragVarHelper to itself, passing false, and keeps the helper in a
 * field.
 */
using AlvaVio.Framework.UI.Helpers;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ConditionComboBox : ComboBox
    {
        private DragVarHelper dragVarHelper;
        public ConditionComboBox() : base()
        {
            this.dragVarHelper = new DragVarHelper(this, false);
        }
    }
}
