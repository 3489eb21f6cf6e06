/*
 * Mirrors a native document-info struct with a type, a BSTR key and name, and two 4-byte integers.
 * Field order and Pack=4 must match the native layout.
 */
using System.Runtime.InteropServices;
namespace SelbeLiaLib
{
  [StructLayout(LayoutKind.Sequential, Pack=4)]
  public struct MS_DOC_INFO
  {
      [ComAliasName("SelbeLiaLib.EDocType")]
      public EDocType dtType;
      [MarshalAs(UnmanagedType.BStr)]
      public string bstrDocKey;
      [MarshalAs(UnmanagedType.BStr)]
      public string bstrDocName;
      public int bDocExists;
      public int lCallType;
  }
}
