using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
 
namespace SelbeLiaLib {
	/// <summary>
	/// Redeclares the standard COM IBindCtx under its well-known IID so that it can be used inside
	/// this namespace.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000E-0000-0000-C000-000000000046")]
	public interface IBindCtx
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RegisterObjectBound([In][MarshalAs(UnmanagedType.IUnknown)] object pUnk);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RevokeObjectBound([In][MarshalAs(UnmanagedType.IUnknown)] object pUnk);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ReleaseBoundObjects();
		/// <summary>
		/// The Remote methods take tagBIND_OPTS2; its cbStruct field should give the structure size
		/// the caller supplies.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoteSetBindOptions([In] ref tagBIND_OPTS2 pbindopts);
		/// <summary>
		/// In/Out: the structure goes in and comes back filled.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoteGetBindOptions([In][Out] ref tagBIND_OPTS2 pbindopts);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetRunningObjectTable([MarshalAs(UnmanagedType.Interface)] out IRunningObjectTable pprot);
		/// <summary>
		/// Registers pUnk under a string key; a later registration with the same key replaces the
		/// earlier one.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RegisterObjectParam([In][MarshalAs(UnmanagedType.LPWStr)] string pszKey, [In][MarshalAs(UnmanagedType.IUnknown)] object pUnk);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetObjectParam([In][MarshalAs(UnmanagedType.LPWStr)] string pszKey, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnk);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumObjectParam([MarshalAs(UnmanagedType.Interface)] out IEnumString ppenum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RevokeObjectParam([In][MarshalAs(UnmanagedType.LPWStr)] string pszKey);
	}
 
}
