/*
 * Holds one color that views can bind to either as a Color or as editable text, and raises change
 * notifications for both views of the value whenever either is set.
 */
using AlvaVio.Library.Helpers;
using System.ComponentModel;
using System.Windows.Media;
namespace AlvaVio.Framework.ProjectEditorStarter
{
    public class GrStop : INotifyPropertyChanged
    {
        private Color _color;

        public Color Color
        {
            get { return _color; }
            // ColorText is notified too because its text is derived from _color.
            set { _color = value; OnPropertyChanged("Color"); OnPropertyChanged("ColorText"); }
        }

        public string ColorText
        {
            get
            {
                return SelectSolidColorWindow.ConvertColorToString(_color, false);
            }
            set
            {
                // Null or empty text is ignored, so the color stays as it was and no event is
                // raised.
                if (!string.IsNullOrEmpty(value))
                {
                    _color = ColorHelper.StringToColor(value);
                    OnPropertyChanged("Color");
                    OnPropertyChanged("ColorText");
                }
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        // Create the OnPropertyChanged method to raise the event
        private void OnPropertyChanged(string s)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(s));
            }
        }

    }
}
