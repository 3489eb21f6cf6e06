/*
 * SchemeDesigner is a plain ItemsControl whose only behaviour is the default style override, so
 * its look and how its items are presented come entirely from the style keyed by its type.
 */
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Designer.UI;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Helpers;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class SchemeDesigner : ItemsControl
    {
        static SchemeDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SchemeDesigner), new FrameworkPropertyMetadata(typeof(SchemeDesigner)));
        }
    }
}
