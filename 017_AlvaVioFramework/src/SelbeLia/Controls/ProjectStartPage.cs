/*
 * A start-page user control whose look comes from a style keyed to its own type and whose ToString
 * returns a localized caption.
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
	public class ProjectStartPage : UserControl
	{
		static ProjectStartPage()
		{
			// Without this, WPF would apply the UserControl default style instead of one defined
			// for this type.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ProjectStartPage), new FrameworkPropertyMetadata(typeof(ProjectStartPage)));
		}

		public ProjectStartPage()
			: base()
		{
		}

        public override string ToString()
		{
			return AlvaVio.Framework.UI.Properties.Resources.ProjectStartPage_ToString_Стартовая_страница;
		}
	}
}
