using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// Dual interface that builds a controller configuration from a project object.
	/// </summary>
	[ComImport, Guid("F76B8E32-4DA0-49EE-B88A-510AD598739A"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IControllerConfig
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void CreateFromProject([In][MarshalAs(UnmanagedType.IUnknown)] object pUnkProject, [In] uint dwFlags);
		/// <summary>
		/// Read-write property; both accessors share DispId 2, as COM properties do.
		/// </summary>
		[DispId(2)]
		IMSController Controller { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] [DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall)][param: In][param: MarshalAs(UnmanagedType.Interface)] [DispId(2)] set; }
		/// <summary>
		/// dwFlags is passed through unchanged as an unsigned 32-bit value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void SaveAsXML([In][MarshalAs(UnmanagedType.BStr)] string bstrFile, [In] uint dwFlags);
	}
 
}
