using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SelbeLiaLib
{
	// The other halves of the event providers: the events of each _I*Events_Event interface go to
	// the provider's add_/remove_ methods, and Finalize (called by Dispose) unadvises every sink
	// still connected and releases the connection point.

	internal sealed partial class _IObjPaletteEvents_EventProvider
	{
		event _IObjPaletteEvents_SelectObjectEventHandler _IObjPaletteEvents_Event.SelectObject
		{
			add { add_SelectObject(value); }
			remove { remove_SelectObject(value); }
		}

		event _IObjPaletteEvents_UnselectObjectEventHandler _IObjPaletteEvents_Event.UnselectObject
		{
			add { add_UnselectObject(value); }
			remove { remove_UnselectObject(value); }
		}

		event _IObjPaletteEvents_DisplayHelpEventHandler _IObjPaletteEvents_Event.DisplayHelp
		{
			add { add_DisplayHelp(value); }
			remove { remove_DisplayHelp(value); }
		}

		private void Finalize()
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
					return;
				foreach (_IObjPaletteEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				if (Marshal.IsComObject(m_ConnectionPoint))
					Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}

	internal sealed partial class _IGroupDataTransferEvents_EventProvider
	{
		event _IGroupDataTransferEvents_OnConnectEventHandler _IGroupDataTransferEvents_Event.OnConnect
		{
			add { add_OnConnect(value); }
			remove { remove_OnConnect(value); }
		}

		event _IGroupDataTransferEvents_OnDisconnectEventHandler _IGroupDataTransferEvents_Event.OnDisconnect
		{
			add { add_OnDisconnect(value); }
			remove { remove_OnDisconnect(value); }
		}

		event _IGroupDataTransferEvents_OnSendErrorEventHandler _IGroupDataTransferEvents_Event.OnSendError
		{
			add { add_OnSendError(value); }
			remove { remove_OnSendError(value); }
		}

		event _IGroupDataTransferEvents_OnGeneralErrorEventHandler _IGroupDataTransferEvents_Event.OnGeneralError
		{
			add { add_OnGeneralError(value); }
			remove { remove_OnGeneralError(value); }
		}

		event _IGroupDataTransferEvents_OnSendSuccessEventHandler _IGroupDataTransferEvents_Event.OnSendSuccess
		{
			add { add_OnSendSuccess(value); }
			remove { remove_OnSendSuccess(value); }
		}

		event _IGroupDataTransferEvents_OnDataReceivedEventHandler _IGroupDataTransferEvents_Event.OnDataReceived
		{
			add { add_OnDataReceived(value); }
			remove { remove_OnDataReceived(value); }
		}

		private void Finalize()
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
					return;
				foreach (_IGroupDataTransferEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				if (Marshal.IsComObject(m_ConnectionPoint))
					Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}

	internal sealed partial class _IPinDataEvents_EventProvider
	{
		event _IPinDataEvents_PinDataChangedEventHandler _IPinDataEvents_Event.PinDataChanged
		{
			add { add_PinDataChanged(value); }
			remove { remove_PinDataChanged(value); }
		}

		private void Finalize()
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
					return;
				foreach (_IPinDataEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				if (Marshal.IsComObject(m_ConnectionPoint))
					Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}

	internal sealed partial class _IPoutControlEvents_EventProvider
	{
		event _IPoutControlEvents_ControlEventEventHandler _IPoutControlEvents_Event.ControlEvent
		{
			add { add_ControlEvent(value); }
			remove { remove_ControlEvent(value); }
		}

		private void Finalize()
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
					return;
				foreach (_IPoutControlEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				if (Marshal.IsComObject(m_ConnectionPoint))
					Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}

	internal sealed partial class _IPrinterManagerEvents_EventProvider
	{
		private void Finalize()
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
					return;
				foreach (_IPrinterManagerEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				if (Marshal.IsComObject(m_ConnectionPoint))
					Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}
}
