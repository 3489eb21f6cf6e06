/*
 * Site for WPF property page components that forwards the base class's SetDirtyIfInit call to its
 * page.
 */
using SelbeLia.Common.PropPage;

namespace SelbeLia.PropPage
{
	public class SiteForPropPageComponentsWPF : SiteForPropPageComponentsBase
	{
		private readonly WPFPropPage _propPage;

		public SiteForPropPageComponentsWPF(WPFPropPage propPage)
		{
			_propPage = propPage;
		}

		protected override void SetDirtyIfInit()
		{
			_propPage.SetDirtyIfInit();
		}
	}
}
