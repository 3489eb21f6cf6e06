using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    /// <summary>
    /// OLE property page (olectl.h): the frame gives the page its site and objects, activates it
    /// in a parent window and applies it.
    /// </summary>
    [ComImport]
    [Guid("B196B28D-BAB4-101A-B69C-00AA00341D07")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyPage
    {
        void SetPageSite([MarshalAs(UnmanagedType.Interface)] IPropertyPageSite pPageSite);
        void Activate(IntPtr hWndParent, COMRECT pRect, int bModal);
        void Deactivate();
        void GetPageInfo(out PROPPAGEINFO pPageInfo);
        void SetObjects(uint cObjects, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 0)] object[] ppUnk);
        void Show(uint nCmdShow);
        void Move(COMRECT pRect);
        [PreserveSig]
        int IsPageDirty();
        [PreserveSig]
        int Apply();
        void Help([MarshalAs(UnmanagedType.LPWStr)] string pszHelpDir);
        [PreserveSig]
        int TranslateAccelerator([In] ref MSG pMsg);
    }

    /// <summary>
    /// The frame's side of a property page.
    /// </summary>
    [ComImport]
    [Guid("B196B28C-BAB4-101A-B69C-00AA00341D07")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyPageSite
    {
        void OnStatusChange(uint dwFlags);
        void GetLocaleID(out uint pLocaleID);
        void GetPageContainer([MarshalAs(UnmanagedType.IUnknown)] out object ppUnk);
        void TranslateAccelerator(ref MSG pMsg);
    }

    /// <summary>
    /// An object that names the CLSIDs of its property pages.
    /// </summary>
    [ComImport]
    [Guid("B196B28B-BAB4-101A-B69C-00AA00341D07")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISpecifyPropertyPages
    {
        void GetPages(out CAUUID pPages);
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PROPPAGEINFO
    {
        public uint cb;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pszTitle;
        public SIZE size;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pszDocString;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pszHelpFile;
        public uint dwHelpContext;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SIZE
    {
        public int cx;
        public int cy;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public int pt_x;
        public int pt_y;
    }
}
