using System;
using System.ComponentModel;

namespace Stimulsoft.Report.WpfDesign
{
    /// <summary>
    /// Base abstract class for all properties and events.
    /// </summary>
    public abstract class StiItem : INotifyPropertyChanged, IDisposable, IComparable<StiItem>
    {
        #region INotifyPropertyChanged
        /// <summary>
        /// Property grid.
        /// </summary>
        private StiPropertyGrid propertyGrid;
        /// <summary>
        /// Property grid.
        /// </summary>
        public StiPropertyGrid PropertyGrid
        {
            get
            {
                return propertyGrid;
            }
            set
            {
                if (propertyGrid != value)
                {
                    propertyGrid = value;
                }
            }
        }

        /// <summary>
        /// Event is active when property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        internal void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion


        /// <summary>
        /// Gets or sets a value indicates that element is visible when this element is connected with some service.
        /// </summary>
        public bool Visible
        {
            get
            {
                return IsVisible();
            }
            set
            {
                // This only stores the flag and raises no change notification. Call
                // UpdateVisibility afterwards so bindings pick it up; the getter may still return
                // something else if IsVisible is overridden.
                _visible = value;
            }
        }

        /// <summary>
        /// Connected element.
        /// </summary>
        public bool Connected
        {
            get
            {
                return IsConnected();
            }
            set
            {
                SetConnected(value);
            }
        }
        /// <summary>
        /// Connected element.
        /// </summary>
        protected virtual bool IsConnected()
        {
            return _connected;
        }
        /// <summary>
        /// Connected element.
        /// </summary>
        protected virtual void SetConnected(bool value)
        {
            this._connected = value;
            this.NotifyPropertyChanged("Connected");
            // Visible is raised too, so bindings re-read it whenever the connection changes, since
            // subclasses may override IsVisible to depend on it.
            this.NotifyPropertyChanged("Visible");
        }

        /// <summary>
        /// Updates the visibility of item.
        /// </summary>
        public virtual void UpdateVisibility()
        {
            this.NotifyPropertyChanged("Visible");
        }

        #region Methods
        /// <summary>
        /// Is Visible.
        /// </summary>
        protected virtual bool IsVisible()
        {
            return _visible;
        }

        /// <summary>
        /// Refresh a property grid.
        /// </summary>
        public void RefreshPropertyGrid()
        {
            // Does nothing when no grid is assigned, including after Dispose.
            if (this.PropertyGrid != null)
            {
                this.PropertyGrid.RefreshPropertyGrid();
            }
        }

        public abstract void MergeWith(StiItem item);

        /// <summary>
        /// This is a separate overload; object.Equals and GetHashCode keep their default behaviour.
        /// </summary>
        public abstract bool Equals(StiItem item);
        #endregion

        #region IDisposable
        /// <summary>
        /// Disposes a Property component.
        /// </summary>
        public void Dispose()
        {
            // The grid and all handlers are dropped before InternalDispose runs, so overrides can
            // no longer refresh the grid or notify listeners.
            propertyGrid = null;
            PropertyChanged = null;
            InternalDispose();
        }

        protected virtual void InternalDispose()
        {
        }
        #endregion

        #region IComparable
        public virtual int CompareTo(StiItem other)
        {
            // Every pair of items compares as equal unless a subclass overrides this.
            return 0;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Indicates that element is visible when this element is connected with some service.
        /// </summary>
        protected bool _visible = true;

        /// <summary>
        /// Element is connected with services.
        /// </summary>
        protected bool _connected;

        #endregion

        /// <summary>
        /// Create a new instance of Property control.
        /// </summary>
        protected StiItem()
        {
        }
    }
}
