/*
 * Condition is an AutomatableControl styled by its own type key; each instance creates a
 * DragVarHelper over itself, passing true, and keeps it in a field for its lifetime.
 */
using AlvaVio.Framework.UI.Automation;
using AlvaVio.Framework.UI.Helpers;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Condition : AutomatableControl
    {
        private DragVarHelper dragVarHelper;
        static Condition()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Condition), new FrameworkPropertyMetadata(typeof(Condition)));
        }

        public Condition():base()
        {
            this.dragVarHelper = new DragVarHelper(this, true);
        }
    }
}
