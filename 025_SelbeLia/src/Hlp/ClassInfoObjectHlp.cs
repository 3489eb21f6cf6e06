/*
 * Presents a ClassInfoObject to the UI. Its name and class ID are captured once at construction,
 * while its picture is fetched again on every Image read and can be converted into a WPF
 * BitmapSource. The image path runs from the object's COM stream through a .NET Stream into a GDI+
 * Bitmap, then through a GDI handle into a BitmapSource.
 */
using System;
using System.Runtime.InteropServices;
using SelbeLiaLib;
using AlvaVio.Library.Interop;
using AlvaVio.Library;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

namespace SelbeLia.Hlp
{
    public class ClassInfoObjectHlp
    {
        Guid _clsid;
        ClassInfoObject _infoObject;
        string _name;

        public ClassInfoObjectHlp(ClassInfoObject infoObject)
        {
            _infoObject = infoObject;
            _name = infoObject.Name;
            // Parsed once here, so a later change to the info object's clsid is not reflected in
            // CLSID.
            _clsid = new Guid(infoObject.clsid);
        }

        public string Name => _name;

        public Guid CLSID => _clsid;

        public Bitmap Image
        {
            get
            {
                try
                {
                    // Builds a new Bitmap from the object's COM image stream on each read; nothing
                    // is cached.
                    Bitmap result = new Bitmap((Stream)COM.ComStream2Stream((UCOMIStream)_infoObject.GetImageStream(false)));
                    // Pure white pixels become transparent, so the background shows through
                    // wherever the image is drawn.
                    result.MakeTransparent(Color.FromArgb(255, 255, 255));
                    return result;
                }
                catch (Exception ex)
                {
                    // Any failure in reading or decoding the stream is logged and turned into a
                    // null result rather than thrown.
                    TimedTrace.WriteException(ex);
                    return null;
                }
            }
        }
        /// <summary>
        /// Gives null when Image is null.
        /// </summary>
        public BitmapSource ImageSource
        {
            get
            {
                Bitmap image = this.Image;
                return image == null ? null : BitmapToBitmapSource(image);
            }
        }

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// GetHbitmap creates a GDI handle that is released once the copy is made.
        /// </summary>
        public static BitmapSource BitmapToBitmapSource(Bitmap source)
        {
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                       hBitmap,
                       IntPtr.Zero,
                       System.Windows.Int32Rect.Empty,
                       BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }
    }
}
