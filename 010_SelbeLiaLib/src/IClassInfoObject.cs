using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	[ComImport, Guid("099D740A-9BBC-4FE0-B3D0-57A17D85FA68"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IClassInfoObject
	{
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		string clsid
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// bActive selects one of two images; the stream is returned as a COM interface the caller
		/// releases.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IStream GetImageStream([In] bool bActive);
	}
 
}
