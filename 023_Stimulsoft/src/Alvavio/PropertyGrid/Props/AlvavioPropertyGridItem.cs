/*
 * Abstract base for the items a property grid shows: each holds a back-reference to its grid plus
 * visible and connected flags, and raises PropertyChanged so bound views re-read Visible or
 * Connected. Subclasses can override IsVisible, IsConnected and SetConnected to derive state, and
 * InternalDispose to release their own resources.
 */
using System;
using System.ComponentModel;

namespace Alvavio.PropertyGrid.Props
{
    public abstract class AlvavioPropertyGridItem : INotifyPropertyChanged, IDisposable, IComparable<AlvavioPropertyGridItem>
    {
        /// <summary>
        /// Back-reference assigned through the PropertyGrid setter and cleared by Dispose.
        /// </summary>
        private AlvavioPropertyGrid propertyGrid;
         protected  bool _visible = true;
         protected bool _connected;


        /// <summary>
        /// 如果存在相同属性,进行合并
        /// </summary>
        /// <param name="item"></param>
        public abstract void MergeWith(AlvavioPropertyGridItem item);

        public abstract bool Equals(AlvavioPropertyGridItem item);

        
        #region properties
        public AlvavioPropertyGrid PropertyGrid
        {
            get
            {
                return propertyGrid;
            }
            set
            {
                // Assigning the same grid again is a no-op, and no PropertyChanged is raised.
                if (propertyGrid != value)
                {
                 
                
                 propertyGrid = value;

                   
                }
            }
        }



    

        public bool Visible
        {
            get
            {
                return IsVisible();
            }

            set
            {
                // Only stores the flag with no notification, so call UpdateVisibility for bindings
                // to refresh.
                _visible = value;
            }
        }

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

        #endregion



        protected virtual bool IsConnected()
        {
            return _connected;
        }

        protected virtual void SetConnected(bool value)
        {
            _connected = value;
            NotifyPropertyChanged("Connected");
            // Visible is raised too so that an IsVisible override reading the connection state is
            // re-read.
            NotifyPropertyChanged("Visible");
        }

        public virtual void UpdateVisibility()
        {
            NotifyPropertyChanged("Visible");
        }

        protected virtual bool IsVisible()
        {
            return _visible;
        }




        public event PropertyChangedEventHandler PropertyChanged;

        internal void NotifyPropertyChanged(String name)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

        }

        #region IDisposable 成员

        public void Dispose()
        {
            // References and subscribers are dropped before the subclass hook runs, so later
            // notifications reach no old listener.
            propertyGrid = null;
            PropertyChanged = null;
            InternalDispose();
        }

        protected virtual void InternalDispose()
        {
 
        }

        #endregion

        #region IComparable<AlvavioPropertyGridItem> 成员

        /// <summary>
        /// Returns 0 for every pair, so all items rank equal unless a subclass overrides this.
        /// </summary>
        public virtual int CompareTo(AlvavioPropertyGridItem other)
        { return 0; }

        #endregion
    }


}
