using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop.WinAPI
{
    /// <summary>
    /// ISpecifyPropertyPages answer for a list of .NET property page types: their GUIDs (CLSIDs)
    /// in task memory that the caller frees.
    /// </summary>
    public class SpecifyPropertyPages : ISpecifyPropertyPages
    {
        private readonly Type[] _pages;

        public SpecifyPropertyPages(Type[] pages)
        {
            _pages = pages ?? new Type[0];
        }

        public void GetPages(out CAUUID pPages)
        {
            int size = Marshal.SizeOf(typeof(Guid));
            pPages = new CAUUID { cElems = _pages.Length, pElems = Marshal.AllocCoTaskMem(size * _pages.Length) };
            for (int i = 0; i < _pages.Length; i++)
                Marshal.StructureToPtr(_pages[i].GUID, IntPtr.Add(pPages.pElems, i * size), false);
        }
    }
}
