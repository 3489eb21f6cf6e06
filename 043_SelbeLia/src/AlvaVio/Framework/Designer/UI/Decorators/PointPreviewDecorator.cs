/*
 * An otherwise empty control whose static constructor only points its default style key at its own
 * type, so its whole look comes from a style keyed on that type.
 */
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Controls;
namespace AlvaVio.Framework.Designer.UI.Decorators
{
	public class PointPreviewDecorator : Control
	{
		static PointPreviewDecorator()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(PointPreviewDecorator), new FrameworkPropertyMetadata(typeof(PointPreviewDecorator)));
		}
	}
}
