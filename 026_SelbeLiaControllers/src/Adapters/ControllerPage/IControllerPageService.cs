/*
 * Extends the controller page service info with GetEditor, which returns a disposable editor for a
 * controller page adapter.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.Adapters.ControllerPage;

namespace SelbeLia.Controllers.Adapters.ControllerPage
{
    public interface IControllerPageService : global::Controllers.ControllerTypes.IControllerPageServiceInfo
    {
		IDisposable GetEditor(IInstanceAdapter controllerPageAdapter);
	}
}
