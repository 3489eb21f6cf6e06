using System;
using System.IO;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;

namespace SelbeLia.Interop
{
    /// <summary>
    /// Saves a COM control's persisted state (IPersistStreamInit) to bytes and loads it back,
    /// through an OLE stream in global memory (Windows only; a managed block is saved by its
    /// persist worker instead).
    /// </summary>
    public static class SaveLoadUtils
    {
        [DllImport("ole32.dll")]
        private static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out UCOMIStream ppstm);

        public static byte[] SaveControl(object control)
        {
            var stream = CreateStream();
            try
            {
                ((IPersistStreamInit)control).Save(stream, true);
                stream.Seek(0, 0, IntPtr.Zero);
                return COM.ComStream2Stream(stream).ToArray();
            }
            finally
            {
                Marshal.ReleaseComObject(stream);
            }
        }

        public static void LoadControl(Stream data, object control)
        {
            var stream = CreateStream();
            try
            {
                var bytes = new byte[data.Length - data.Position];
                data.Read(bytes, 0, bytes.Length);
                stream.Write(bytes, bytes.Length, IntPtr.Zero);
                stream.Seek(0, 0, IntPtr.Zero);
                ((IPersistStreamInit)control).Load(stream);
            }
            finally
            {
                Marshal.ReleaseComObject(stream);
            }
        }

        private static UCOMIStream CreateStream()
        {
            UCOMIStream stream;
            Marshal.ThrowExceptionForHR(CreateStreamOnHGlobal(IntPtr.Zero, true, out stream));
            return stream;
        }
    }
}
