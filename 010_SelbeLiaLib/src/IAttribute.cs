using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// Dual interface: the same methods are reachable through the vtable and through IDispatch by
	/// the DispId values below, so DispIds must not be renumbered.
	/// </summary>
	[ComImport, Guid("20A1332A-D4C8-11D2-95C0-000000000000"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IAttribute
	{
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string DisplayName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		int Id
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int RID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		int DocTypeID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		EDocType dtType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		short DocType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		string DocClass
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string DocFile
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string EditorName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		string DirForRTDocuments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		string DocumentOperationsService
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		object TreeItem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		object MnemoInfo
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.IDispatch)]
			set;
		}

		MnemoInfo CurrentCallInfo
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		object Document
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		object DocumentStream
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		object ProxyManager
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		int IndexInCycle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The int flag parameters are COM BOOL values, where any nonzero value counts as true.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		void OpenDocument([In] int bCreateScript, [In] int bNew, [In] int lCallType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		void GotoOtherDoc([In][MarshalAs(UnmanagedType.BStr)] string bstrItem, [In][MarshalAs(UnmanagedType.BStr)] string bstrDocName, [In] int lCallType);
		/// <summary>
		/// Both sizes come back through out parameters rather than a return value, so the caller
		/// gets them in one call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(16)]
		void GetDefaultSize(out int pcx, out int pcy);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(18)]
		void ChangeVersion([In] int nDelta);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		void Print([In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(23)]
		void Preview([In] int bClose, [In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(26)]
		void SaveRTCopy([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In][MarshalAs(UnmanagedType.BStr)] string bstrParam);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(28)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string bstrTargetPath);
		/// <summary>
		/// The hr argument is marshalled as an HRESULT error code, so a failure code from another
		/// COM call can be passed straight through.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(30)]
		void ReportMessage([In][MarshalAs(UnmanagedType.BStr)] string bstrMessage, [In] bool bSevere, [In][MarshalAs(UnmanagedType.Error)] int hr, [In] bool bShowMessageBox);
		/// <summary>
		/// The Ex variants take a MnemoInfo interface where the plain variants take integer or
		/// string arguments.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(31)]
		void OpenDocumentEx([In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(32)]
		void GotoOtherDocEx([In][MarshalAs(UnmanagedType.BStr)] string bstrItem, [In][MarshalAs(UnmanagedType.BStr)] string bstrDocName, [In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(33)]
		void ApplyChange([In][MarshalAs(UnmanagedType.BStr)] string bstrCaption);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(35)]
		void Rename([In][MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] bool bCreateScript);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(36)]
		void GotoBackDocument([In] int nDirection, [In] bool bCloseSelf);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(37)]
		void OnDocumentPinSpaceChanged();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(38)]
		void OpenSavedDocuments();
		/// <summary>
		/// phWnd is an OLE_HANDLE, a 32-bit int here, so a 64-bit window handle cannot be passed
		/// through this parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(42)]
		void GetDocumentInfo(out bool pbOpend, out bool pbAsWindow, out int pnX, out int pnY, out int pnWidth, out int pnHeight, [ComAliasName("stdole.OLE_HANDLE")] out int phWnd);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(45)]
		void ReinstallDocument([In][MarshalAs(UnmanagedType.IUnknown)] object pDocFB);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(46)]
		void ResetCompressedImage();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(47)]
		void OpenHidden();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(48)]
		void SaveRTCopyEx([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In][MarshalAs(UnmanagedType.BStr)] string bstrParam, [In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(49)]
		void Close([In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(50)]
		void OpenHiddenAndToRuntime();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(51)]
		void SaveRTCopyMnemo([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In][MarshalAs(UnmanagedType.BStr)] string bstrParam);
	}
 
}
