using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop.StdComponentCategoriesMgr;
 
namespace SelbeLiaLib {
	/// <summary>
	/// IUnknown-only interface, so scripts that work through IDispatch cannot call it.
	/// </summary>
	[ComImport, Guid("0BB6B749-2334-4B1A-8E2C-0C7B6B2B9C92"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICatidTree
	{
		/// <summary>
		/// Categories form a tree; catidRoot picks the branch whose children are enumerated.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumCategories([In] Guid catidRoot, [MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppCatEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetCategory([In] Guid catidBranch, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [MarshalAs(UnmanagedType.BStr)] out string pbstrHelp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumClassesOfCategory([In] Guid catid, [MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppenumCLSID);
		/// <summary>
		/// bPut is a COM BOOL int: nonzero adds the class to the category, zero removes it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PutClassToCategory([In] Guid clsid, [In] Guid catid, [In] int bPut);
		/// <summary>
		/// Name and help are passed as LPWStr rather than BSTR, unlike GetCategory, which returns
		/// BSTRs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddCategory([In] Guid catidRoot, [In] Guid catidBranch, [In][MarshalAs(UnmanagedType.LPWStr)] string wszName, [In][MarshalAs(UnmanagedType.LPWStr)] string wszHelp);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoveCategory([In] Guid catidBranch);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RefreshObjects();
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumImplCategoriesOfClass([In] Guid clsid, [MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppenumCATD);
		/// <summary>
		/// The class is given as a string while the category is a Guid.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool IsClassOfCategory([In][MarshalAs(UnmanagedType.BStr)] string bstrClass, [In] Guid catid);
	}
 
}
