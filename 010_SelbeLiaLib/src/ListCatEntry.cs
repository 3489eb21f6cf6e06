/*
 * Mirrors a native property entry with an ID, a BSTR name, a VARIANT value and two one-byte flags.
 * Field order and Pack=8 must match the native layout.
 */
using System.Runtime.InteropServices;
namespace SelbeLiaLib
{
  [StructLayout(LayoutKind.Sequential, Pack=8)]
  public struct ListCatEntry
  {
      public int lPropID;
      [MarshalAs(UnmanagedType.BStr)]
      public string bstrName;
      [MarshalAs(UnmanagedType.Struct)]
      public object varValue;
      public sbyte bInherated;
      public sbyte bTopProp;
  }
}
