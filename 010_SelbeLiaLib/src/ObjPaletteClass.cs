/*
 * Imports a creatable COM palette class whose methods run in the native object and whose events
 * come from the _IObjPaletteEvents source interface. The palette works with named objects and
 * categories. It enumerates a category's objects, returns an object's string, icons, help text and
 * the object itself, sets up a cursor, records insertions, manages libraries, and enumerates or
 * sets OPC server lists. Handlers attached to SelectObject, UnselectObject and DisplayHelp receive
 * the native events through the event interface the class implements.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace SelbeLiaLib
{
  [
      ComImport,
      TypeLibType(TypeLibTypeFlags.FCanCreate),
      Guid("033B15CF-1B6F-11D3-BB0C-F2DD9F27B313"),
      ClassInterface(ClassInterfaceType.None),
      ComSourceInterfaces("SelbeLiaLib._IObjPaletteEvents\0\0")
  ]
  public class ObjPaletteClass : IObjPalette, ObjPalette, _IObjPaletteEvents_Event
  {
      /// <summary>
      /// Attaching a handler with += subscribes through the native object's connection point for
      /// the event interface, and detaching with -= unsubscribes.
      /// </summary>
      public virtual extern event _IObjPaletteEvents_SelectObjectEventHandler SelectObject;
      public virtual extern event _IObjPaletteEvents_UnselectObjectEventHandler UnselectObject;
      public virtual extern event _IObjPaletteEvents_DisplayHelpEventHandler DisplayHelp;
      [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
      public virtual extern void InsertionMade();
      [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      public virtual extern object EnumCategoryObjects([In, MarshalAs(UnmanagedType.BStr)] string bstrCatName);
      /// <summary>
      /// The object string and two IDispatch icons come back through out parameters. bstrHelpFile
      /// is both sent and returned, so the caller's string may be replaced by the native value.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
      public virtual extern void GetObjectData([In, MarshalAs(UnmanagedType.BStr)] string bstrObjName, [MarshalAs(UnmanagedType.BStr)] out string pbstrObjString, [MarshalAs(UnmanagedType.IDispatch)] out object ppMainIcon, [MarshalAs(UnmanagedType.IDispatch)] out object ppSelectionIcon, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string bstrHelpFile);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
      [return: MarshalAs(UnmanagedType.BStr)]
      public virtual extern string GetObjectHelp([In, MarshalAs(UnmanagedType.BStr)] string bstrObjName);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      public virtual extern object GetObject([In, MarshalAs(UnmanagedType.BStr)] string bstrObjName);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
      public virtual extern void SetupAndGetCursor([MarshalAs(UnmanagedType.IDispatch)] out object ppNewCursor);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
      public virtual extern void AddOPC([In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID, [In, MarshalAs(UnmanagedType.BStr)] string bstrName);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
      public virtual extern void AddToLibrary([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrTooltip, [In] short sRootType, [In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID);
      /// <summary>
      /// Declared void, so the only outcome visible from .NET is success or a COMException raised
      /// from a failing HRESULT.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
      public virtual extern void IsItemInLibrary([In, MarshalAs(UnmanagedType.BStr)] string bstrLibrary, [In, MarshalAs(UnmanagedType.BStr)] string bstrItem);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      public virtual extern object EnumOPCServers();
      [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
      public virtual extern void SetOPCServers([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkEnum);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
      public virtual extern void CreateLibrary();
      [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
      [return: MarshalAs(UnmanagedType.BStr)]
      public virtual extern string get_LibraryName([In] int nIndex);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(21)]
      [return: MarshalAs(UnmanagedType.IUnknown)]
      public virtual extern object EnumOPCServersForBrowser();
      /// <summary>
      /// Unlike GetObjectData, this returns the two icons as IStream interfaces instead of
      /// IDispatch objects.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(22)]
      public virtual extern void GetObjectIcons([In, MarshalAs(UnmanagedType.BStr)] string bstrObjectName, [MarshalAs(UnmanagedType.Interface)] out IStream ppMainIcon, [MarshalAs(UnmanagedType.Interface)] out IStream ppSelectionIcon);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
      [return: MarshalAs(UnmanagedType.BStr)]
      public virtual extern string GetObjectName();
  }
}
