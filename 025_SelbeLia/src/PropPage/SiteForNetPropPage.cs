/*
 * Serves as the site given to a hosted property page. Status changes are reduced to a dirty flag
 * and passed to the delegate given to the constructor. Design mode is read from the SelbeLiaHlp
 * singleton, and the other site members throw NotImplementedException.
 */
using System;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.PropPage
{
	public class SiteForNetPropPage : IPropertyPageSite, IRTObject
	{
		private const uint PropPageStatusDirty = 1;

		private readonly Action<bool> _setDirtyDelegate;

		public SiteForNetPropPage(Action<bool> setDirtyDelegate)
		{
			_setDirtyDelegate = setDirtyDelegate;
		}

		public void OnStatusChange(uint dwFlags)
		{
			// Only the low bit matters: flags 5 give true, flags 4 give false.
			_setDirtyDelegate((dwFlags & PropPageStatusDirty) != 0);
		}

		public void GetLocaleID(out uint pLocaleID) => throw new NotImplementedException();
		public void GetPageContainer([MarshalAs(UnmanagedType.IUnknown)] out object ppUnk) => throw new NotImplementedException();
		public void TranslateAccelerator(ref MSG pMsg) => throw new NotImplementedException();
		
		public void get_DesignMode(out int pbDesignMode)
		{
			// With no helper instance, design mode is reported as -1.
			if (!SelbeLiaHlp.HasInstance)
			{
				pbDesignMode = -1;
				return;
			}
			pbDesignMode = SelbeLiaHlp.Instance.DesignMode ? -1 : 0;
		}

		public void put_DesignMode(int bDesignMode) => throw new NotImplementedException();
	}
}
