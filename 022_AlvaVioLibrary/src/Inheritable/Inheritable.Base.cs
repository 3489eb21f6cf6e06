using System;
using System.ComponentModel;

namespace AlvaVio.Library.Inheritable
{
    /// <summary>
    /// Non-generic base of Inheritable&lt;T&gt;: a value that follows its parent (Inherited) or
    /// holds its own override.
    /// </summary>
    public abstract class Inheritable : INotifyPropertyChanged
    {
        protected bool _inherited;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Inherited
        {
            get { return _inherited; }
            set
            {
                if (_inherited == value)
                    return;
                _inherited = value;
                NotifyPropertyChanged("Inherited");
            }
        }

        public abstract Type Type { get; }

        public abstract object ObjectValue { get; set; }

        /// <summary>
        /// Returns to inheriting the parent value.
        /// </summary>
        public virtual void RestoreDefaults()
        {
            Inherited = true;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
