using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlvaVio.Library.Attributes
{
    /// <summary>
    /// Значок свойства (вместо текста заголовка столбца): Name - адрес изображения (pack URI или путь).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IconAttribute : Attribute
    {
        public IconAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Изображение по Name; null, если его не удалось загрузить. freeze делает его неизменяемым,
        /// чтобы его можно было использовать в шаблонах и других потоках.
        /// </summary>
        public ImageSource GetImageSource(bool freeze)
        {
            try
            {
                var image = new BitmapImage(new Uri(Name, UriKind.RelativeOrAbsolute));
                if (freeze && image.CanFreeze)
                    image.Freeze();
                return image;
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e, Name);
                return null;
            }
        }
    }
}
