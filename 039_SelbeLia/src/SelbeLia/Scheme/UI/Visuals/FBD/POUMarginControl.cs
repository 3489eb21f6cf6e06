/*
 * User control with no logic of its own. It only points its default style key at its own type, so
 * its theme style supplies its look.
 */
namespace SelbeLia.Scheme.UI.Visuals.FBD;

using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using AlvaVio.Framework.UI.Controls;

public class POUMargin : UserControl
{
    static POUMargin()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(POUMargin), new FrameworkPropertyMetadata(typeof(POUMargin)));
    }
}
