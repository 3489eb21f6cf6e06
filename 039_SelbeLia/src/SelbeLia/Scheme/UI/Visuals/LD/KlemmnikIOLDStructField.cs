/*
 * Tree item built on CommonTreeItem that only registers its own default style key, so its template
 * is looked up by this type rather than by CommonTreeItem.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Controls;
using SelbeLia.Scheme.Common;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Visuals.LD
{
    public class KlemmnikIOLDStructField : CommonTreeItem
    {
        static KlemmnikIOLDStructField()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(KlemmnikIOLDStructField), new FrameworkPropertyMetadata(typeof(KlemmnikIOLDStructField)));
        }
    }
}
