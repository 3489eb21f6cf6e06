// Stand-in for WPF's image types (System.Windows.Media, System.Windows.Media.Imaging), which Mono does not have:
// only what 021's ItemAppearanceService names in its fields and in SaveIcon, which the config store's saver calls
// for every type, so that the class loads. There is no codec behind it: icon bytes are not decoded here (the
// decoder refuses, and SaveIcon traces the error).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }

    public class ImageSourceConverter : TypeConverter
    {
    }

    public abstract class Geometry
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions
    {
        None = 0,
        PreservePixelFormat = 1
    }

    public enum BitmapCacheOption
    {
        Default = 0,
        OnDemand = 0,
        OnLoad = 1,
        None = 2
    }

    public enum PngInterlaceOption
    {
        Default = 0,
        On = 1,
        Off = 2
    }

    public abstract class BitmapFrame : BitmapSource
    {
        public abstract BitmapDecoder Decoder { get; }
    }

    public abstract class BitmapDecoder
    {
        public abstract ReadOnlyCollection<BitmapFrame> Frames { get; }
    }

    public abstract class BitmapEncoder
    {
        public IList<BitmapFrame> Frames { get; } = new List<BitmapFrame>();

        public void Save(Stream stream)
        {
            throw new NotSupportedException("No image codec under Mono");
        }
    }

    public sealed class PngBitmapDecoder : BitmapDecoder
    {
        public PngBitmapDecoder(Stream bitmapStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            throw new NotSupportedException("No image codec under Mono");
        }

        public override ReadOnlyCollection<BitmapFrame> Frames => null;
    }

    public sealed class PngBitmapEncoder : BitmapEncoder
    {
        public PngInterlaceOption Interlace { get; set; }
    }
}
