using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// IUnknown-only interface, yet it carries DispIds; those ids are used only when the interface
	/// is called through IDispatch.
	/// </summary>
	[ComImport, Guid("37C162A2-236C-4747-9F5C-6D78BB2CD522"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICsvDataFileColumn
	{
		[DispId(1610678272)]
		string Name { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }
		/// <summary>
		/// Type comes back as a raw int code rather than an enum.
		/// </summary>
		[DispId(1610678273)]
		int Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
	}
 
}
