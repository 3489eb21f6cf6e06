using System.ComponentModel;

namespace AlvaVio.Framework.UI.Settings
{
    /// <summary>
    /// Общий размер векторных значков (к нему привязываются значки в разметке); задается в
    /// настройках среды.
    /// </summary>
    public class VectorConst : INotifyPropertyChanged
    {
        private static readonly VectorConst _instance = new VectorConst();
        private double _sizeX = 16;
        private double _sizeY = 16;

        public static VectorConst Instance
        {
            get { return _instance; }
        }

        public double SizeX
        {
            get { return _sizeX; }
            set
            {
                _sizeX = value;
                OnPropertyChanged("SizeX");
            }
        }

        public double SizeY
        {
            get { return _sizeY; }
            set
            {
                _sizeY = value;
                OnPropertyChanged("SizeY");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
