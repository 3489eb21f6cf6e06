/*
 * A start-page user control with no logic of its own; its look comes from a type-keyed theme style
 * and its text is a localized caption.
 */
using AlvaVio.Framework.UI.Controls;
using System.Windows;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library.Linq;
using AlvaVio.Framework.Core.Common;
using System.Windows.Controls;

namespace AlvaVio.Framework.SelbeLia.Controls
{
	public class HMIStartPage : UserControl
	{
		static HMIStartPage()
		{
			// Makes WPF look up a style keyed to this type instead of the UserControl default.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(HMIStartPage), new FrameworkPropertyMetadata(typeof(HMIStartPage)));
		}

		public override string ToString()
		{
			return AlvaVio.Framework.UI.Properties.Resources.ProjectStartPage_ToString_Стартовая_страница;
		}
	}
}
