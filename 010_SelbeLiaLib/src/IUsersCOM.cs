using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace SelbeLiaLib
{
	/// <summary>
	/// The users of a computer, as IPostsCOM gives its posts: their names, and each user's id, post,
	/// worktime and password hash.
	/// </summary>
	[ComImport]
	[Guid("00B1D922-2F33-46B6-9DD1-75DDCF35E83A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComConversionLoss]
	public interface IUsersCOM
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
		IEnumerator GetEnumerator();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetUser([In, MarshalAs(UnmanagedType.BStr)] string bstrName, out int plID, out int pnPostID, [MarshalAs(UnmanagedType.BStr)] out string pbstrWorktime, [MarshalAs(UnmanagedType.BStr)] out string pbstrPassword);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetUserByID([In] int nID);
	}
}
