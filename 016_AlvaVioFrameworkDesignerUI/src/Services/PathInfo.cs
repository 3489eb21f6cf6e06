/*
 * Data types for a connection path: a point with a final flag, a start/end pair of such points,
 * and a bindable path object. The path object raises PropertyChanged whenever its points, validity
 * or endpoints are set.
 */
using System.Windows;
using System.ComponentModel;

namespace AlvaVio.Framework.Designer.UI.Services
{

    /// <summary>
    /// Value type, so copies of a line are independent of the original.
    /// </summary>
    public struct ConnectionLine
    {
        public ConnectionPoint Start;
        public ConnectionPoint End;

        public ConnectionLine(ConnectionPoint start, ConnectionPoint end)
        {
            Start = start;
            End = end;
        }
    }

    public struct ConnectionPoint
    {
        public Point Point;
        /// <summary>
        /// Both constructors start it as false.
        /// </summary>
        public bool IsFinal;

        public ConnectionPoint(Point point)
        {
            Point = point;
            IsFinal = false;
        }

        public ConnectionPoint(double x, double y)
        {
            Point = new Point(x, y);
            IsFinal = false;
        }
    }

    /// <summary>
    /// Derives from DependencyObject but reports changes through INotifyPropertyChanged, not
    /// through dependency properties.
    /// </summary>
    public class PathInfo : DependencyObject, INotifyPropertyChanged
    {
        private ConnectionPointCollection points;
        public ConnectionPointCollection Points
        {
            get { return points; }
            // Every setter notifies, even when the new value equals the old one.
            set { points = value; NotifyPropertyChanged("Points"); }
        }

        private bool isValid;
        public bool IsValid
        {
            get { return isValid; }
            set { isValid = value; NotifyPropertyChanged("IsValid"); }
        }

        /// <summary>
        /// Plain field, so assigning it raises no change notification, unlike the properties.
        /// </summary>
        public int Index;

        private Point? startPoint;
        public Point? StartPoint
        {
            get { return startPoint; }
            set { startPoint = value; NotifyPropertyChanged("StartPoint"); }
        }

        private Point? endPoint;
        public Point? EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; NotifyPropertyChanged("EndPoint"); }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
