/*
 * Table control for actions whose views and groupings are looked up as resources keyed under this
 * type. Its constructor turns off header renaming and multi-column sorting, and rows are compared
 * with ItemInstanceComparer.
 */
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Framework.UI.Tables;
using AlvaVio.Library.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ActionsDesigner : TableControl<ActionsDesigner>
    {
        static ActionsDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ActionsDesigner), new FrameworkPropertyMetadata(typeof(ActionsDesigner)));
        }

        public ActionsDesigner()
        {
            this.Settings.RenamableHeaders = false;
            this.Settings.MultiSort = false;
            this.defaultComparer = new ItemInstanceComparer();
        }

        public override ViewBase GetView(string res)
        {
            // The resource key pairs this type with the given name. A missing resource and a
            // resource of another type both give null.
            if (TryFindResource(new System.Windows.ComponentResourceKey(typeof(ActionsDesigner), res)) is ViewBase viewBase)
            {
                return viewBase;
            }

            return null;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            if (TryFindResource(new System.Windows.ComponentResourceKey(typeof(ActionsDesigner), res)) is CollectionViewSource collectionViewSource)
            {
                return collectionViewSource;
            }

            return null;
        }
    }
}
