/*
 * Imports a creatable COM class, so new MnemoInfoClass() creates the native object from the CLSID
 * in its Guid attribute. Every member is extern and runs in the native object. Calls reach it
 * through the interfaces the class lists, because ClassInterfaceType.None gives the class no
 * interface of its own. The members describe a window-like item: icon loading, a source rectangle,
 * size and position, owner window, border, close, move and resize permissions, document data,
 * frame and screen IDs, save defaults, XML settings and cloning.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace SelbeLiaLib
{
  [
      ComImport,
      TypeLibType(TypeLibTypeFlags.FCanCreate),
      Guid("4F86136D-E4B7-4513-89CE-7D10BF659D93"),
      ClassInterface(ClassInterfaceType.None)
  ]
  public class MnemoInfoClass : IMnemoInfo, MnemoInfo
  {
      [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
      public virtual extern void LoadIconFromFile([In, MarshalAs(UnmanagedType.BStr)] string bstrFile);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
      public virtual extern void LoadIconFromRes([In] uint nResID);
      /// <summary>
      /// The rectangle travels as four separate ints by value rather than as a struct.
      /// GetSourceWindowRect returns the edges through out parameters in the same left, top, right,
      /// bottom order.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(26)]
      public virtual extern void SetSourceWindowRect([In] int left, [In] int top, [In] int Right, [In] int bottom);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(27)]
      public virtual extern void GetSourceWindowRect(out int pLeft, out int pTop, out int pRight, out int pBottom);
      /// <summary>
      /// The result is marshaled as the MnemoInfo interface pointer rather than as IUnknown or
      /// IDispatch, so callers get it already typed.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(34)]
      [return: MarshalAs(UnmanagedType.Interface)]
      public virtual extern MnemoInfo Clone();

    /// <summary>
    /// dtType and CurrentCallType have only getters, while CallType has both. From .NET the call
    /// type can be assigned, but the other two can only be read.
    /// </summary>
    public virtual extern int dtType
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    public virtual extern int CallType
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern int CurrentCallType
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }

    public virtual extern int Width
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern int Height
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern int PositionLeft
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern int PositionTop
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    /// <summary>
    /// The owner window is carried as a 32-bit int rather than an IntPtr, so a handle passes
    /// through this property only as a 32-bit value.
    /// </summary>
    public virtual extern int OwnerWindow { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

    public virtual extern uint WindowOptions
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    /// <summary>
    /// These bool properties, like every bool on this class, use the COM default of a 2-byte
    /// VARIANT_BOOL, where true is sent as -1.
    /// </summary>
    public virtual extern bool AllowClose
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern bool AllowResize
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern bool ShowBorder
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern bool AllowMove
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    /// <summary>
    /// DocData is exchanged as a VARIANT, so it can carry any automation-compatible value. The
    /// marshaler converts it to and from a .NET object.
    /// </summary>
    public virtual extern object DocData
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.Struct)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In, MarshalAs(UnmanagedType.Struct)]
      set;
    }

    /// <summary>
    /// PositionType is marshaled as the underlying integer of the EPositionType enum.
    /// </summary>
    public virtual extern EPositionType PositionType
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern bool CloseAllWindows
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern int ObjectStateId
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    /// <summary>
    /// The string properties from here on are BSTRs in both directions. A setter hands the native
    /// side a newly allocated BSTR, and a getter's BSTR is converted to a .NET string and freed by
    /// the marshaler.
    /// </summary>
    public virtual extern string FrameID
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In, MarshalAs(UnmanagedType.BStr)]
      set;
    }

    public virtual extern string ScreenID
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In, MarshalAs(UnmanagedType.BStr)]
      set;
    }

    public virtual extern bool IsLoadAtStartup
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern string DefaultFolderForSave
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In, MarshalAs(UnmanagedType.BStr)]
      set;
    }

    public virtual extern string DefaultFileForSave
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In, MarshalAs(UnmanagedType.BStr)]
      set;
    }

    public virtual extern bool IsNotShowInMenu
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In]
      set;
    }

    public virtual extern string SettingsXml
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [param: In, MarshalAs(UnmanagedType.BStr)]
      set;
    }
  }
}
