using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// The Attribute coclass (a document attribute of a tree item); the 025 trend document creates one.
	/// No coclass interface named Attribute is declared: in the parts that import both System and
	/// SelbeLiaLib it would hide System.Attribute.
	/// </summary>
	[ComImport]
	[Guid("772AEE03-EC16-417C-83DB-A08EC442D537")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	public class AttributeClass : IAttribute
	{
		public virtual extern string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		public virtual extern string DisplayName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		public virtual extern int Id
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern int RID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern int DocTypeID
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		public virtual extern EDocType dtType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		public virtual extern short DocType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		public virtual extern string DocClass
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		public virtual extern string DocFile
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		public virtual extern string EditorName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		public virtual extern string DirForRTDocuments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		public virtual extern string DocumentOperationsService
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		public virtual extern object TreeItem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		public virtual extern object MnemoInfo
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.IDispatch)]
			set;
		}

		public virtual extern MnemoInfo CurrentCallInfo
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		public virtual extern object Document
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		public virtual extern object DocumentStream
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		public virtual extern object ProxyManager
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		public virtual extern int IndexInCycle
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		public virtual extern void OpenDocument([In] int bCreateScript, [In] int bNew, [In] int lCallType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		public virtual extern void GotoOtherDoc([In][MarshalAs(UnmanagedType.BStr)] string bstrItem, [In][MarshalAs(UnmanagedType.BStr)] string bstrDocName, [In] int lCallType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(16)]
		public virtual extern void GetDefaultSize(out int pcx, out int pcy);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(18)]
		public virtual extern void ChangeVersion([In] int nDelta);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		public virtual extern void Print([In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(23)]
		public virtual extern void Preview([In] int bClose, [In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(26)]
		public virtual extern void SaveRTCopy([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In][MarshalAs(UnmanagedType.BStr)] string bstrParam);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(28)]
		public virtual extern void Export([In][MarshalAs(UnmanagedType.BStr)] string bstrTargetPath);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(30)]
		public virtual extern void ReportMessage([In][MarshalAs(UnmanagedType.BStr)] string bstrMessage, [In] bool bSevere, [In][MarshalAs(UnmanagedType.Error)] int hr, [In] bool bShowMessageBox);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(31)]
		public virtual extern void OpenDocumentEx([In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(32)]
		public virtual extern void GotoOtherDocEx([In][MarshalAs(UnmanagedType.BStr)] string bstrItem, [In][MarshalAs(UnmanagedType.BStr)] string bstrDocName, [In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(33)]
		public virtual extern void ApplyChange([In][MarshalAs(UnmanagedType.BStr)] string bstrCaption);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(35)]
		public virtual extern void Rename([In][MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] bool bCreateScript);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(36)]
		public virtual extern void GotoBackDocument([In] int nDirection, [In] bool bCloseSelf);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(37)]
		public virtual extern void OnDocumentPinSpaceChanged();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(38)]
		public virtual extern void OpenSavedDocuments();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(42)]
		public virtual extern void GetDocumentInfo(out bool pbOpend, out bool pbAsWindow, out int pnX, out int pnY, out int pnWidth, out int pnHeight, [ComAliasName("stdole.OLE_HANDLE")] out int phWnd);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(45)]
		public virtual extern void ReinstallDocument([In][MarshalAs(UnmanagedType.IUnknown)] object pDocFB);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(46)]
		public virtual extern void ResetCompressedImage();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(47)]
		public virtual extern void OpenHidden();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(48)]
		public virtual extern void SaveRTCopyEx([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In][MarshalAs(UnmanagedType.BStr)] string bstrParam, [In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(49)]
		public virtual extern void Close([In][MarshalAs(UnmanagedType.Interface)] MnemoInfo pInfo);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(50)]
		public virtual extern void OpenHiddenAndToRuntime();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(51)]
		public virtual extern void SaveRTCopyMnemo([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName, [In][MarshalAs(UnmanagedType.BStr)] string bstrParam);
	
	}
}
