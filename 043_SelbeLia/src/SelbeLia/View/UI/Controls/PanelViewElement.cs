/*
 * Designer panel element built on BaseViewElement and implementing IDesignerPanel. The static
 * constructor overrides the default style key, so WPF looks up a style keyed by PanelViewElement
 * instead of the base type's. The instance constructor adds nothing.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.Property;
using SelbeLia.Scheme.UI.Controls;
using SelbeLia.View.Types;
using SelbeLia.View.UI.Properties;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace SelbeLia.View.UI.Controls
{
    public class PanelViewElement : BaseViewElement, IDesignerPanel
    {
        static PanelViewElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PanelViewElement), new FrameworkPropertyMetadata(typeof(PanelViewElement)));
        }

        public PanelViewElement()
        {

        }
    }
}
