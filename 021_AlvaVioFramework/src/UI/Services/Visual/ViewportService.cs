using System.ComponentModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.UI.Services;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Зона видимости редактора: размеры видимой области и содержимого и смещения прокрутки.
    /// Заполняется прокручивающим элементом редактора (ViewportScrollViewer); изменение смещений
    /// извне прокручивает его.
    /// </summary>
    [DisplayName("Сервис зоны видимости")]
    [Description("Хранит размеры и смещение видимой области редактора")]
    [ServiceDefinition(typeof(ViewportServiceConfig))]
    public class ViewportService : VisualService, INotifyPropertyChanged
    {
        private double _viewportWidth;
        private double _viewportHeight;
        private double _horizontalOffset;
        private double _verticalOffset;
        private double _contentWidth;
        private double _contentHeight;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Изменение любого размера или смещения зоны видимости
        /// </summary>
        public event ViewportEventHandler ViewportChanged;

        public double ViewportWidth
        {
            get { return _viewportWidth; }
            set { Set(ref _viewportWidth, value, nameof(ViewportWidth)); }
        }

        public double ViewportHeight
        {
            get { return _viewportHeight; }
            set { Set(ref _viewportHeight, value, nameof(ViewportHeight)); }
        }

        public double HorizontalOffset
        {
            get { return _horizontalOffset; }
            set { Set(ref _horizontalOffset, value, nameof(HorizontalOffset)); }
        }

        public double VerticalOffset
        {
            get { return _verticalOffset; }
            set { Set(ref _verticalOffset, value, nameof(VerticalOffset)); }
        }

        public double ContentWidth
        {
            get { return _contentWidth; }
            set { Set(ref _contentWidth, value, nameof(ContentWidth)); }
        }

        public double ContentHeight
        {
            get { return _contentHeight; }
            set { Set(ref _contentHeight, value, nameof(ContentHeight)); }
        }

        /// <summary>
        /// Прокручиваемое содержимое редактора
        /// </summary>
        public object Visual { get; set; }

        private void Set(ref double field, double value, string property)
        {
            if (field.Equals(value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
            ViewportChanged?.Invoke(VisualInstance, new ViewportEventArgs(property));
        }
    }
}
