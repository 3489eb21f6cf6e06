using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using SelbeLia.View.Model.Helpers;

namespace AlvaVio.Framework.UI.Services.Visual.ItemAppearance
{
    /// <summary>
    /// Сервис ресурса (изображение, SVG, видео, звук): содержимое ресурса хранится в свойстве DefaultResourceProperty.
    /// </summary>
    [ServiceDefinition(typeof(ResourceServiceConfig))]
    [DisplayName("Сервис ресурса")]
    public class ResourceService : ItemService, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Свойство с содержимым ресурса
        /// </summary>
        public static PropertyType DefaultResourceProperty
        {
            get { return CommonProperties.BLOBData; }
        }

        public byte[] Value
        {
            get { return ItemInstance.GetPropertyValue(DefaultResourceProperty) as byte[]; }
        }

        /// <summary>
        /// Изображение ресурса для редактора; у SVG и не-изображений null
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                var value = Value;
                if (value == null || !(ResourceHelper.IsPng(value) || ResourceHelper.IsGif(value)))
                    return null;
                return BitmapFrame.Create(new MemoryStream(value), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// Текст документа SVG для генератора: UTF-8 без метки порядка байтов
        /// </summary>
        public byte[] GetSVGBytes(byte[] value)
        {
            if (value.Length >= 3 && value[0] == 0xEF && value[1] == 0xBB && value[2] == 0xBF)
            {
                var result = new byte[value.Length - 3];
                Array.Copy(value, 3, result, 0, result.Length);
                return result;
            }
            return value;
        }

        /// <summary>
        /// Изображение SVG изменилось (изменены параметры окна, на которых оно построено)
        /// </summary>
        public void UpdateSVG()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageSource)));
        }

        /// <summary>
        /// Цвет #RRGGBB или #AARRGGBB в матрицу перекраски SVG (feColorMatrix): каналы заменяются на цвет, прозрачность умножается
        /// </summary>
        public static string RgbToMatrix(string color)
        {
            var hex = color.Trim().TrimStart('#');
            if (hex.Length != 6 && hex.Length != 8)
                return color;
            uint argb;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                return color;
            double a = hex.Length == 8 ? ((argb >> 24) & 0xFF) / 255.0 : 1.0;
            double r = ((argb >> 16) & 0xFF) / 255.0;
            double g = ((argb >> 8) & 0xFF) / 255.0;
            double b = (argb & 0xFF) / 255.0;
            return string.Format(CultureInfo.InvariantCulture, "0 0 0 0 {0:0.###} 0 0 0 0 {1:0.###} 0 0 0 0 {2:0.###} 0 0 0 {3:0.###} 0", r, g, b, a);
        }
    }
}
