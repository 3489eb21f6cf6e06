using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    /// <summary>
    /// COM OLEVERB: a verb an OLE object offers (IEnumOLEVERB).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OLEVERB
    {
        public int lVerb;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpszVerbName;

        public uint fuFlags;
        public uint grfAttribs;
    }
}
