/*
 * Connects COM connection-point events to .NET delegates for several event interfaces. For each
 * interface, a sink helper implements the COM event interface and forwards each incoming call to
 * its matching delegate field, if that field is set. An event provider is built from an object
 * that must be an IConnectionPointContainer. On the first add_ call it looks up the connection
 * point, then Advises one new sink helper per added handler and keeps the helpers, with their
 * cookies, in an ArrayList. A remove_ call Unadvises the first helper whose delegate equals the
 * handler; once the last helper is gone it releases the connection point and drops the list, so a
 * later add_ starts again from Init.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

[assembly: AssemblyVersion("30.30.0.0")]
namespace SelbeLiaLib
{
	/// <summary>
	/// Receives the palette's COM events through the connection point and turns each call into a
	/// delegate invocation. ClassInterfaceType.None means no class interface is generated, so COM
	/// sees only the event interface, and FHidden keeps the type out of type-library browsers.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IObjPaletteEvents_SinkHelper : _IObjPaletteEvents
	{
		/// <summary>
		/// Cookie returned by IConnectionPoint.Advise for this helper. The provider passes it back
		/// to Unadvise when the handler is removed, so it must not be changed after registration.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// The provider's add_ methods set exactly one of these delegate fields on each helper. The
		/// other two stay null, so this helper silently ignores those events.
		/// </summary>
		public _IObjPaletteEvents_SelectObjectEventHandler m_SelectObjectDelegate;

		public _IObjPaletteEvents_UnselectObjectEventHandler m_UnselectObjectDelegate;

		public _IObjPaletteEvents_DisplayHelpEventHandler m_DisplayHelpDelegate;

		/// <summary>
		/// Internal, so only this assembly creates helpers. Each one starts with cookie 0 and no
		/// delegates until the provider fills them in after Advise.
		/// </summary>
		internal _IObjPaletteEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_SelectObjectDelegate = null;
			m_UnselectObjectDelegate = null;
			m_DisplayHelpDelegate = null;
		}

		/// <summary>
		/// Called by the COM source. If no select handler is attached to this helper, the call is
		/// dropped without error.
		/// </summary>
		public void SelectObject(string newObjectName)
		{
			if (m_SelectObjectDelegate != null)
			{
				m_SelectObjectDelegate(newObjectName);
			}
		}

		public void UnselectObject()
		{
			if (m_UnselectObjectDelegate != null)
			{
				m_UnselectObjectDelegate();
			}
		}

		/// <summary>
		/// Forwards the string argument unchanged. As with the other forwarders, a null delegate
		/// means the event is ignored.
		/// </summary>
		public void DisplayHelp(string newObjKind)
		{
			if (m_DisplayHelpDelegate != null)
			{
				m_DisplayHelpDelegate(newObjKind);
			}
		}
	}

	internal sealed partial class _IObjPaletteEvents_EventProvider : _IObjPaletteEvents_Event, IDisposable
	{
		/// <summary>
		/// One sink helper per successful add_ call, in the order they were added. It is null
		/// before the first Init and again after the last helper is removed; the remove_ methods
		/// use that null as the "nothing registered" signal.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Set once by the constructor and kept for the provider's lifetime, so Init can look up
		/// the connection point again after a teardown.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Null until Init succeeds, and reset to null when the last helper is removed. The add_
		/// methods test this field to decide whether Init must run.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Asks the container for the connection point of the event interface whose id is given by
		/// the 16 bytes below. If FindConnectionPoint throws, neither field is assigned and the
		/// provider stays uninitialised.
		/// </summary>
		private void Init()
		{
			IConnectionPoint ppCP = null;
			Guid riid = new Guid(new byte[16]
			{
				43,
				29,
				148,
				209,
				140,
				224,
				210,
				17,
				149,
				230,
				0,
				0,
				0,
				0,
				0,
				0
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
			m_ConnectionPoint = ppCP;
			// A fresh, empty list each time Init runs. It replaces the null left by a previous
			// teardown.
			m_aEventSinkHelpers = new ArrayList();
		}

		public void add_SelectObject(_IObjPaletteEvents_SelectObjectEventHandler handler)
		{
			// Locks on the provider itself, so the add_ and remove_ calls on one provider run one
			// at a time and never see a half-updated list.
			Monitor.Enter(this);
			try
			{
				// Lazy setup: the connection point is looked up only when the first handler
				// arrives, or the first one after all handlers were removed.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// A new helper per handler, even when the same handler is added twice. Adding a
				// handler twice therefore makes two registrations, and it runs twice per event.
				_IObjPaletteEvents_SinkHelper sinkHelper = new _IObjPaletteEvents_SinkHelper();
				int pdwCookie = 0;
				// Advise happens before the delegate is stored, so an event that arrives in
				// between finds a null delegate and is skipped. If Advise throws, the helper is
				// never added to the list.
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_SelectObjectDelegate = handler;
				// Keeping the helper lets the remove_ methods find its cookie later.
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public void remove_SelectObject(_IObjPaletteEvents_SelectObjectEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				// A null list means nothing is registered right now, so removing is a no-op.
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				// Captured before any removal. A value of 1 therefore means the list held only the
				// helper about to be removed.
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IObjPaletteEvents_SinkHelper sinkHelper = (_IObjPaletteEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Helpers created for other events have a null select delegate and are
							// skipped. Delegate equality compares target and method, so a
							// separately created delegate for the same method on the same object
							// still matches.
							if (sinkHelper.m_SelectObjectDelegate != null && sinkHelper.m_SelectObjectDelegate.Equals(handler))
							{
								// Only the first match is removed, because of the break below. A
								// handler added twice needs two remove calls.
								m_aEventSinkHelpers.RemoveAt(index);
								// Unadvise uses the cookie saved at add time, so the COM source
								// stops calling this helper.
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// Example: with 3 helpers, count is 3, so the connection point is
								// kept and 2 helpers remain. With 1 helper, count is 1, so the
								// connection point is released and both fields return to null, and
								// the next add_ runs Init again.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							// If no helper matches, the loop ends with no change and no error.
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same steps as add_SelectObject, but the new helper's unselect delegate is the one set.
		/// </summary>
		public void add_UnselectObject(_IObjPaletteEvents_UnselectObjectEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IObjPaletteEvents_SinkHelper sinkHelper = new _IObjPaletteEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_UnselectObjectDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same search as remove_SelectObject, but it matches on the unselect delegate and shares
		/// the same helper list and teardown rule.
		/// </summary>
		public void remove_UnselectObject(_IObjPaletteEvents_UnselectObjectEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IObjPaletteEvents_SinkHelper sinkHelper = (_IObjPaletteEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_UnselectObjectDelegate != null && sinkHelper.m_UnselectObjectDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same steps as add_SelectObject for the help event. All events share one connection point
		/// and one list.
		/// </summary>
		public void add_DisplayHelp(_IObjPaletteEvents_DisplayHelpEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IObjPaletteEvents_SinkHelper sinkHelper = new _IObjPaletteEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_DisplayHelpDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose help delegate equals the handler. It releases the
		/// connection point only if that helper was the last one in the list.
		/// </summary>
		public void remove_DisplayHelp(_IObjPaletteEvents_DisplayHelpEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IObjPaletteEvents_SinkHelper sinkHelper = (_IObjPaletteEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_DisplayHelpDelegate != null && sinkHelper.m_DisplayHelpDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// The argument is cast at once, so an object that is not an IConnectionPointContainer
		/// throws InvalidCastException here. No COM registration happens until the first add_.
		/// </summary>
		public _IObjPaletteEvents_EventProvider(object pContainer)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
		}

		/// <summary>
		/// Runs the class's Finalize logic directly, then tells the GC not to run the finalizer
		/// again for this object.
		/// </summary>
		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Sink for the group data transfer interface, with six events. It follows the same forwarding
	/// rule as the palette sink: a null delegate drops the call.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IGroupDataTransferEvents_SinkHelper : _IGroupDataTransferEvents
	{
		/// <summary>
		/// Advise cookie for this helper, later handed to Unadvise.
		/// </summary>
		public int m_dwCookie;

		public _IGroupDataTransferEvents_OnConnectEventHandler m_OnConnectDelegate;

		public _IGroupDataTransferEvents_OnDisconnectEventHandler m_OnDisconnectDelegate;

		public _IGroupDataTransferEvents_OnSendErrorEventHandler m_OnSendErrorDelegate;

		public _IGroupDataTransferEvents_OnGeneralErrorEventHandler m_OnGeneralErrorDelegate;

		public _IGroupDataTransferEvents_OnSendSuccessEventHandler m_OnSendSuccessDelegate;

		public _IGroupDataTransferEvents_OnDataReceivedEventHandler m_OnDataReceivedDelegate;

		/// <summary>
		/// Starts with cookie 0 and all six delegates null. The provider sets exactly one delegate
		/// after Advise.
		/// </summary>
		internal _IGroupDataTransferEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_OnConnectDelegate = null;
			m_OnDisconnectDelegate = null;
			m_OnSendErrorDelegate = null;
			m_OnGeneralErrorDelegate = null;
			m_OnSendSuccessDelegate = null;
			m_OnDataReceivedDelegate = null;
		}

		/// <summary>
		/// The socket handle from the COM source is passed through unchanged.
		/// </summary>
		public void OnConnect(int socketHandle)
		{
			if (m_OnConnectDelegate != null)
			{
				m_OnConnectDelegate(socketHandle);
			}
		}

		public void OnDisconnect(int socketHandle)
		{
			if (m_OnDisconnectDelegate != null)
			{
				m_OnDisconnectDelegate(socketHandle);
			}
		}

		public void OnSendError(int socketHandle)
		{
			if (m_OnSendErrorDelegate != null)
			{
				m_OnSendErrorDelegate(socketHandle);
			}
		}

		/// <summary>
		/// Both arguments are forwarded as received, with no checking of the status value.
		/// </summary>
		public void OnGeneralError(int socketHandle, int nSockStatus)
		{
			if (m_OnGeneralErrorDelegate != null)
			{
				m_OnGeneralErrorDelegate(socketHandle, nSockStatus);
			}
		}

		/// <summary>
		/// Carries no data, so handlers learn only that the event fired.
		/// </summary>
		public void OnSendSuccess()
		{
			if (m_OnSendSuccessDelegate != null)
			{
				m_OnSendSuccessDelegate();
			}
		}

		/// <summary>
		/// Like OnSendSuccess, this passes no arguments to its handler.
		/// </summary>
		public void OnDataReceived()
		{
			if (m_OnDataReceivedDelegate != null)
			{
				m_OnDataReceivedDelegate();
			}
		}
	}

	internal sealed partial class _IGroupDataTransferEvents_EventProvider : _IGroupDataTransferEvents_Event, IDisposable
	{
		/// <summary>
		/// Helpers for all six group data transfer events share this one list. A remove_ for any
		/// event can trigger the teardown once the list drops to its last entry.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		private IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Null until Init runs, and again after the last helper is removed.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Same lookup as the palette Init, but for the interface id given by these bytes.
		/// </summary>
		private void Init()
		{
			IConnectionPoint ppCP = null;
			Guid riid = new Guid(new byte[16]
			{
				94,
				35,
				116,
				2,
				15,
				77,
				245,
				67,
				162,
				112,
				190,
				205,
				89,
				205,
				247,
				55
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
			m_ConnectionPoint = ppCP;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Lazily runs Init, then Advises a new helper and sets only its connect delegate before
		/// storing it.
		/// </summary>
		public void add_OnConnect(_IGroupDataTransferEvents_OnConnectEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IGroupDataTransferEvents_SinkHelper sinkHelper = new _IGroupDataTransferEvents_SinkHelper();
				int pdwCookie = 0;
				// Advise comes before the delegate is assigned, so an event that arrives first is
				// ignored by the helper's null check.
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnConnectDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first helper whose connect delegate equals the handler. It does nothing if
		/// the list is null or nothing matches.
		/// </summary>
		public void remove_OnConnect(_IGroupDataTransferEvents_OnConnectEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IGroupDataTransferEvents_SinkHelper sinkHelper = (_IGroupDataTransferEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnConnectDelegate != null && sinkHelper.m_OnConnectDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								// count is the size before removal, so a value of 1 means this was
								// the last helper of any event type.
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same pattern as add_OnConnect, storing the handler in the disconnect field.
		/// </summary>
		public void add_OnDisconnect(_IGroupDataTransferEvents_OnDisconnectEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IGroupDataTransferEvents_SinkHelper sinkHelper = new _IGroupDataTransferEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnDisconnectDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Matches only on the disconnect delegate. Helpers for the other five events are skipped
		/// because their disconnect field is null.
		/// </summary>
		public void remove_OnDisconnect(_IGroupDataTransferEvents_OnDisconnectEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IGroupDataTransferEvents_SinkHelper sinkHelper = (_IGroupDataTransferEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnDisconnectDelegate != null && sinkHelper.m_OnDisconnectDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers a new helper for send errors. Adding the same handler twice creates two COM
		/// registrations.
		/// </summary>
		public void add_OnSendError(_IGroupDataTransferEvents_OnSendErrorEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IGroupDataTransferEvents_SinkHelper sinkHelper = new _IGroupDataTransferEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnSendErrorDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unadvises and removes one matching send-error helper per call.
		/// </summary>
		public void remove_OnSendError(_IGroupDataTransferEvents_OnSendErrorEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IGroupDataTransferEvents_SinkHelper sinkHelper = (_IGroupDataTransferEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnSendErrorDelegate != null && sinkHelper.m_OnSendErrorDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Adds a helper whose general-error delegate receives both the socket handle and the
		/// status.
		/// </summary>
		public void add_OnGeneralError(_IGroupDataTransferEvents_OnGeneralErrorEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IGroupDataTransferEvents_SinkHelper sinkHelper = new _IGroupDataTransferEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnGeneralErrorDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Same removal and teardown rule, keyed on the general-error delegate.
		/// </summary>
		public void remove_OnGeneralError(_IGroupDataTransferEvents_OnGeneralErrorEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IGroupDataTransferEvents_SinkHelper sinkHelper = (_IGroupDataTransferEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnGeneralErrorDelegate != null && sinkHelper.m_OnGeneralErrorDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers a helper for the argument-less send-success event.
		/// </summary>
		public void add_OnSendSuccess(_IGroupDataTransferEvents_OnSendSuccessEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IGroupDataTransferEvents_SinkHelper sinkHelper = new _IGroupDataTransferEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnSendSuccessDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the first send-success helper equal to the handler. It releases the connection
		/// point if that helper was the only entry.
		/// </summary>
		public void remove_OnSendSuccess(_IGroupDataTransferEvents_OnSendSuccessEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IGroupDataTransferEvents_SinkHelper sinkHelper = (_IGroupDataTransferEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnSendSuccessDelegate != null && sinkHelper.m_OnSendSuccessDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Registers a helper for the data-received event. The event carries no payload, so
		/// handlers must fetch the data some other way.
		/// </summary>
		public void add_OnDataReceived(_IGroupDataTransferEvents_OnDataReceivedEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IGroupDataTransferEvents_SinkHelper sinkHelper = new _IGroupDataTransferEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnDataReceivedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Keyed on the data-received delegate. A handler that is not registered leaves the state
		/// unchanged.
		/// </summary>
		public void remove_OnDataReceived(_IGroupDataTransferEvents_OnDataReceivedEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IGroupDataTransferEvents_SinkHelper sinkHelper = (_IGroupDataTransferEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_OnDataReceivedDelegate != null && sinkHelper.m_OnDataReceivedDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Throws InvalidCastException here if the object is not an IConnectionPointContainer.
		/// </summary>
		public _IGroupDataTransferEvents_EventProvider(object pContainer)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
		}

		/// <summary>
		/// Runs Finalize directly and then suppresses the GC finalizer for this instance.
		/// </summary>
		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Sink for the printer manager interface. It holds only its Advise cookie and forwards
	/// nothing.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IPrinterManagerEvents_SinkHelper : _IPrinterManagerEvents
	{
		public int m_dwCookie;

		/// <summary>
		/// The cookie starts at 0.
		/// </summary>
		internal _IPrinterManagerEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}

	internal sealed partial class _IPrinterManagerEvents_EventProvider : _IPrinterManagerEvents_Event, IDisposable
	{
		/// <summary>
		/// Holds sink helpers once Init has run; null before that.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		private IConnectionPointContainer m_ConnectionPointContainer;

		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Looks up the printer manager connection point by the interface id in these bytes and
		/// creates an empty helper list.
		/// </summary>
		private void Init()
		{
			IConnectionPoint ppCP = null;
			Guid riid = new Guid(new byte[16]
			{
				134,
				209,
				203,
				203,
				byte.MaxValue,
				212,
				2,
				68,
				160,
				206,
				132,
				75,
				15,
				89,
				216,
				75
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
			m_ConnectionPoint = ppCP;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Casts the argument to IConnectionPointContainer, which throws if the object does not
		/// implement it.
		/// </summary>
		public _IPrinterManagerEvents_EventProvider(object pContainer)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
		}

		/// <summary>
		/// Calls Finalize and then suppresses finalization, as the other providers do.
		/// </summary>
		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Sink for pin data changes. It has one delegate and forwards through it only when that
	/// delegate is set.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IPinDataEvents_SinkHelper : _IPinDataEvents
	{
		public int m_dwCookie;

		public _IPinDataEvents_PinDataChangedEventHandler m_PinDataChangedDelegate;

		internal _IPinDataEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_PinDataChangedDelegate = null;
		}

		/// <summary>
		/// pinArray is passed by ref, so whatever the handler assigns to it is returned to the COM
		/// caller. The time and flag values are passed through unchanged.
		/// </summary>
		public void PinDataChanged(ref object pinArray, _FILETIME pstTime, uint dwPinFlag)
		{
			if (m_PinDataChangedDelegate != null)
			{
				m_PinDataChangedDelegate(ref pinArray, pstTime, dwPinFlag);
			}
		}
	}

	internal sealed partial class _IPinDataEvents_EventProvider : _IPinDataEvents_Event, IDisposable
	{
		/// <summary>
		/// Helpers for PinDataChanged handlers, null before Init and after the last one is removed.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		private IConnectionPointContainer m_ConnectionPointContainer;

		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Finds the pin data connection point from the interface id in these bytes, then starts an
		/// empty helper list.
		/// </summary>
		private void Init()
		{
			IConnectionPoint ppCP = null;
			Guid riid = new Guid(new byte[16]
			{
				39,
				190,
				186,
				5,
				70,
				230,
				211,
				17,
				172,
				53,
				201,
				227,
				192,
				17,
				248,
				11
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
			m_ConnectionPoint = ppCP;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Runs Init on first use, Advises a new helper, then stores the handler and the helper
		/// under the provider's lock.
		/// </summary>
		public void add_PinDataChanged(_IPinDataEvents_PinDataChangedEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IPinDataEvents_SinkHelper sinkHelper = new _IPinDataEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_PinDataChangedDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Unadvises the first helper whose delegate equals the handler. When it was the only
		/// helper, it also releases the connection point so the next add starts again.
		/// </summary>
		public void remove_PinDataChanged(_IPinDataEvents_PinDataChangedEventHandler handler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				checked
				{
					int index = 0;
					if (index < count)
					{
						do
						{
							_IPinDataEvents_SinkHelper sinkHelper = (_IPinDataEvents_SinkHelper)m_aEventSinkHelpers[index];
							if (sinkHelper.m_PinDataChangedDelegate != null && sinkHelper.m_PinDataChangedDelegate.Equals(handler))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
								if (count <= 1)
								{
									Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							index++;
						}
						while (index < count);
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Throws InvalidCastException if the object is not an IConnectionPointContainer. No
		/// connection is made until the first add.
		/// </summary>
		public _IPinDataEvents_EventProvider(object pContainer)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
		}

		/// <summary>
		/// Calls Finalize directly, then removes this object from the GC finalization queue.
		/// </summary>
		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Sink for project events: four parameterless notifications, each forwarded to its delegate if
	/// one is set.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IProjectEvents_SinkHelper : _IProjectEvents
	{
		/// <summary>
		/// Cookie from IConnectionPoint.Advise, needed to Unadvise this sink.
		/// </summary>
		public int m_dwCookie;

		public _IProjectEvents_OnTreeChangeEventHandler m_OnTreeChangeDelegate;

		public _IProjectEvents_OnStartEventHandler m_OnStartDelegate;

		public _IProjectEvents_OnStopEventHandler m_OnStopDelegate;

		public _IProjectEvents_OnReleaseRTEventHandler m_OnReleaseRTDelegate;

		/// <summary>
		/// All four delegates start null, so every event is ignored until one is assigned.
		/// </summary>
		internal _IProjectEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_OnTreeChangeDelegate = null;
			m_OnStartDelegate = null;
			m_OnStopDelegate = null;
			m_OnReleaseRTDelegate = null;
		}

		/// <summary>
		/// Tells the handler only that the event occurred, without any details of what changed.
		/// </summary>
		public void OnTreeChange()
		{
			if (m_OnTreeChangeDelegate != null)
			{
				m_OnTreeChangeDelegate();
			}
		}

		public void OnStart()
		{
			if (m_OnStartDelegate != null)
			{
				m_OnStartDelegate();
			}
		}

		public void OnStop()
		{
			if (m_OnStopDelegate != null)
			{
				m_OnStopDelegate();
			}
		}

		/// <summary>
		/// Like the other project events, it is dropped if no delegate is set.
		/// </summary>
		public void OnReleaseRT()
		{
			if (m_OnReleaseRTDelegate != null)
			{
				m_OnReleaseRTDelegate();
			}
		}
	}
}
