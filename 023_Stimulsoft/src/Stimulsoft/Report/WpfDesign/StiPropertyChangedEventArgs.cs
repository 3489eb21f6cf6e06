/*
 * Extends PropertyChangedEventArgs with the value before and after a change.
 * StiPropertyGrid.InvokePropertyChanged creates one for each change it reports through its
 * PropertyChanged event.
 */
namespace Stimulsoft.Report.WpfDesign
{
    public class StiPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        #region Properties
        private object oldValue;
        public object OldValue
        {
            get 
            {
                return oldValue;
            }
        }

        private object newValue;
        public object NewValue
        {
            get
            {
                return newValue;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Both values are stored exactly as given and can only be read afterwards.
        /// </summary>
        public StiPropertyChangedEventArgs(string propertyName, object oldValue, object newValue) : 
            base(propertyName)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
        #endregion
    }
}
