/*
 * Property page that fills its docked tree view with elements a TreeGenerator builds from the host
 * controller's manager, then expands every node.
 */
using AlvaVio.Library.Gui;
using SelbeLia.Common.PropPage;
using System.Runtime.InteropServices;

#pragma warning disable CS0618 // Тип или член устарел

namespace Controllers.ControllerTypes.ChangingPP
{

	[PropPageAttribute("Изменения", @"NoDesign Local YesSave")]
	[ComVisibleAttribute(true), GuidAttribute("2DB97AEB-8AD2-422d-BFF5-C1C40A45E0DD")]
	public partial class ChangingPP : SelbeLia.Common.PropPage.MSPropPage
	{
		public ChangingPP()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The cast throws if the page's bound object is not a ControllerHostObject.
		/// </summary>
		ControllerHostObject HostObject { get { return (ControllerHostObject)_object; } }

		protected override void InitPage()
		{
			_treeViewHlp.Elements = new TreeGenerator(HostObject.ProxyFB.Manager).Generate();
			_treeViewHlp.ExpandAll();
		}
	}
}
