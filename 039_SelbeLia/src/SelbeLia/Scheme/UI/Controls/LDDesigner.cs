/*
 * Items control styled by the default style keyed to its own type. Unlike ConditionsDesigner and
 * SFCDesigner, its constructor switches off the Async mode of AsyncItemsControl.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.SelbeLia.Windows;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;


namespace SelbeLia.Scheme.UI.Controls
{
    public class LDDesigner : AsyncItemsControl
    {
        static LDDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LDDesigner), new FrameworkPropertyMetadata(typeof(LDDesigner)));
        }

        public LDDesigner()
        {
            Async = false;
        }
    }
}
