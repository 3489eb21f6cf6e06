using System;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	// The event interfaces of the library's source interfaces: a managed caller subscribes with +=
	// and the interface's event provider advises a sink helper on the object's connection point.

	[ComVisible(false)]
	[ComEventInterface(typeof(_IObjPaletteEvents), typeof(_IObjPaletteEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _IObjPaletteEvents_Event
	{
		event _IObjPaletteEvents_SelectObjectEventHandler SelectObject;

		event _IObjPaletteEvents_UnselectObjectEventHandler UnselectObject;

		event _IObjPaletteEvents_DisplayHelpEventHandler DisplayHelp;
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(_IGroupDataTransferEvents), typeof(_IGroupDataTransferEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _IGroupDataTransferEvents_Event
	{
		event _IGroupDataTransferEvents_OnConnectEventHandler OnConnect;

		event _IGroupDataTransferEvents_OnDisconnectEventHandler OnDisconnect;

		event _IGroupDataTransferEvents_OnSendErrorEventHandler OnSendError;

		event _IGroupDataTransferEvents_OnGeneralErrorEventHandler OnGeneralError;

		event _IGroupDataTransferEvents_OnSendSuccessEventHandler OnSendSuccess;

		event _IGroupDataTransferEvents_OnDataReceivedEventHandler OnDataReceived;
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(_IPinDataEvents), typeof(_IPinDataEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _IPinDataEvents_Event
	{
		event _IPinDataEvents_PinDataChangedEventHandler PinDataChanged;
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(_IPoutControlEvents), typeof(_IPoutControlEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _IPoutControlEvents_Event
	{
		event _IPoutControlEvents_ControlEventEventHandler ControlEvent;
	}

	/// <summary>
	/// The printer manager's source interface declares no events; its sink helper and event
	/// provider only hold the connection.
	/// </summary>
	[ComImport]
	[Guid("CBCBD186-D4FF-4402-A0CE-844B0F59D84B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IPrinterManagerEvents
	{
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(_IPrinterManagerEvents), typeof(_IPrinterManagerEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _IPrinterManagerEvents_Event
	{
	}
}
