/*
 * Loads WPF images from application pack URIs, either as a XAML markup extension or through a
 * value converter, and keeps every loaded BitmapImage in one static cache keyed by the full URI.
 * Both routes end in Img.Convert. It completes a relative path into a pack URI and returns the
 * cached image when there is one. Otherwise it builds, caches and returns a new image, and any
 * failure is traced and yields null.
 */
using System.Collections.Generic;
using System.Windows.Data;
using System;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows;


namespace AlvaVio.Library.Resources
{
    public class Img : MarkupExtension
    {
        public string Source { get; set; }

        public static BitmapImage Convert(string source)
        {
            try
            {
                if (string.IsNullOrEmpty(source))
                    return null;
                if (!source.StartsWith("pack://application:,,,"))
                    source = "pack://application:,,," + source;
                if (Cache.ContainsKey(source))
                {
                    return Cache[source];
                }

                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.Default;
                image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                image.UriSource = new Uri(source, UriKind.Absolute);
                image.EndInit();
                Cache.Add(source, image);
                return image;
            }
            catch (Exception exc)
            {
                // Failures such as a malformed URI end here. Nothing is cached for them, so the
                // next call with the same path tries again.
                TimedTrace.WriteException(exc);
                return null;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source != null)
                return Convert(Source);
            else
                return default(object);
        }

        static Dictionary<string, BitmapImage> Cache = new Dictionary<string, BitmapImage>();
        public Img(string source)
        {
            Source = source;
        }
    }

    public class ImgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Ignores the bound value; the image path comes from ConverterParameter.
            return Img.Convert(parameter != null ? parameter.ToString() : null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
