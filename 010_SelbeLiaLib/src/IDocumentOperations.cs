using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// Opening, previewing, printing, closing and saving a document by its attribute.
	/// </summary>
	[ComImport]
	[Guid("CB92C3F8-262F-4FFF-ABC7-0F535AE2D9A9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDocumentOperations
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDocumentOperationResult Open([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute, [In, MarshalAs(UnmanagedType.BStr)] string bstrFilter, [In, MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDocumentOperationResult Preview([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute, [In, MarshalAs(UnmanagedType.BStr)] string bstrFilter, [In, MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDocumentOperationResult Print([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute, [In, MarshalAs(UnmanagedType.BStr)] string bstrFilter, [In, MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo, [In, MarshalAs(UnmanagedType.BStr)] string bstrOutputFile);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Close([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute, [In, MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDocumentOperationResult Save([In, MarshalAs(UnmanagedType.Interface)] IAttribute pAttribute, [In, MarshalAs(UnmanagedType.BStr)] string bstrFilter, [In, MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo, [In, MarshalAs(UnmanagedType.BStr)] string bstrOutputFile);
	}
}
