using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace SelbeLiaLib
{
  /// <summary>
  /// This is a creatable coclass, so new creates the COM object registered under this CLSID. The
  /// members forward through its interfaces.
  /// </summary>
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
      /// The edges are passed as separate ints in left, top, right, bottom order, and
      /// GetSourceWindowRect returns them in the same order.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(26)]
      public virtual extern void SetSourceWindowRect([In] int left, [In] int top, [In] int Right, [In] int bottom);
      [MethodImpl(MethodImplOptions.InternalCall), DispId(27)]
      public virtual extern void GetSourceWindowRect(out int pLeft, out int pTop, out int pRight, out int pBottom);
      /// <summary>
      /// Returns a new MnemoInfo object from the runtime, typed as the interface.
      /// </summary>
      [MethodImpl(MethodImplOptions.InternalCall), DispId(34)]
      [return: MarshalAs(UnmanagedType.Interface)]
      public virtual extern MnemoInfo Clone();
  }
}
