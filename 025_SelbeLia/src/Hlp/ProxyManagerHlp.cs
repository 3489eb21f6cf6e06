/*
 * Wraps a COM proxy-manager object and passes pin, data-transfer and timeout calls through to it.
 * The name-based constructor creates the object from its CLSID, names it, keeps its
 * IFastFBInternal view for Update and attaches the runtime scan manager. The constructor that
 * takes an existing proxy only stores it and does none of these steps. New pin IDs come from the
 * shared runtime scan manager. Connect and disconnect notifications go to the handlers in the two
 * handler lists.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;


using AlvaVio.Library.Linq;
using SelbeLia.Cycles;
using SelbeLia.Interfaces;
using SelbeLia.RT;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
	public class ProxyManagerHlp : IWorker
	{
		private static readonly Guid GuidMSProxyManager = new Guid("81B5B877-5F9F-4D4A-8C4D-A0FC11D81DCC");
		public const int MODE_DISABLE_OUT_DATA = 0x00000001;
		public const int MODE_DISABLE_RECEIVE_DATA = 0x00000002;
		public const int MODE_LINK_ABORT = 0x00000004;
		public const int MODE_PIN_VALUE_CHANGE = 0x00000008;
		public const int MODE_PIN_SET_VALIDITY_ON_DISCONNECT = 0x00000010;
		/// <summary>
		/// ChangeMode ORs one of these two high bits onto the flags, so that the object can tell
		/// adding from removing; for example, adding MODE_LINK_ABORT writes 0x20000004.
		/// </summary>
		private const int MODE_ADD_MODE = 0x20000000;
		private const int MODE_REMOVE_MODE = 0x40000000;

		private readonly IMSProxyManager _proxy;
		private IFastFBInternal _fastFBInternal;

		public static void ChangeMode(IMSProxyManager proxy, uint flags, bool add)
		{
			if (add)
				proxy.Mode = (int) flags | MODE_ADD_MODE;
			else
				proxy.Mode = (int) flags | MODE_REMOVE_MODE;
		}

		public ProxyManagerHlp(string name)
		{
			_proxy = (IMSProxyManager)Activator.CreateInstance(Type.GetTypeFromCLSID(GuidMSProxyManager));
			_proxy.Name = name;
			_fastFBInternal = (IFastFBInternal) _proxy; 
			SetScanManager();
		}

		public ProxyManagerHlp(IMSProxyManager proxy)
		{
			_proxy = proxy;
		}

		public IGroupDataTransferImpl GroupDataTransfer => (IGroupDataTransferImpl) _proxy;

		public void Push(ReceiveValueFlags flags = ReceiveValueFlags.None)
		{
			GroupDataTransfer.Push((int)(uint)flags);
		}

		public void Receive(ReceiveValueFlags flags = ReceiveValueFlags.None)
		{
			((IMSProxyManager)_proxy).ReceiveData((int)flags);
		}


        public ScanManagerHlp ScanManager { get { return RTManager.Instance.ScanManager; } }

		/// <summary>
		/// This property can only be set, and it maps true to 1 and false to 0 for the COM
		/// property.
		/// </summary>
		public bool DirectReceive { set { _proxy.DirectReceive = value ? 1 : 0; } }

        public int PingTimeout
        {
            get
            {
                return _proxy.PingTimeout;
            }
            set
            {
                _proxy.PingTimeout = value;
            }
        }

		public int AddPin (PinTypes pt, int id, int sourceID)
		{
			int index;
			// The pin type is narrowed to short for the COM call, and the new pin's index comes
			// back through the out parameter.
			_proxy.AddPin((short)pt, id, sourceID, out index);
			return index;
		}

		public int CreateNewID() => ScanManager.NewID(); // ID пина прокси (007 VisualFBConnector)

		public RTPinHlp GetPin(int index)
		{
		    return new RTPinHlp(_proxy.GetPin(index));
		}

		public void Connect(ProxyManagerHlp proxyManagerHlp)
		{
			GroupDataTransfer.Connect(proxyManagerHlp.GroupDataTransfer, 1u);
		}

		public bool Update()
		{
			// The call is made with zeros for both arguments, and the method always reports
			// success.
			_fastFBInternal.FastUpdateData(0, 0);
			return true;
		}

		private List<ProxyManagerEventHandler> _connectHandlers = new List<ProxyManagerEventHandler>();
		private List<ProxyManagerEventHandler> _disconnectHandlers = new List<ProxyManagerEventHandler>();

		public RTPinHlp this[int index] => GetPin(index);

		public void SetScanManager()
		{
			_proxy.SetScanManager(RTManager.Instance.ScanManager.ScanManager);
		}

		private void EvOnDisconnect(int bThisSide)
		{
			// Each handler gets this proxy and whether the nonzero flag marks this side, and the
			// handlers run from the array that LockToArray returns rather than from the list
			// itself.
			foreach (ProxyManagerEventHandler item in _disconnectHandlers.LockToArray())
			{
				item(this, bThisSide != 0);
			}
		}

		private void EvOnConnect(int bThisSide)
		{
			foreach (ProxyManagerEventHandler item in _connectHandlers.LockToArray())
			{
				item(this, bThisSide != 0);
			}
		}

	}
}
