/*
 * Wraps a LinkType with a selection flag for list binding; setting IsSelected raises
 * PropertyChanged and, when Win is set, asks that LinksWindow to refresh through UpdateList(true).
 */
using AlvaVio.Framework.Core.DataModel.Types;
using System.ComponentModel;

namespace AlvaVio.Framework.UI.Windows
{
    public class LinkTypeInfo : INotifyPropertyChanged
    {
        public LinksWindow Win;

        public LinkType LinkType { get; set; }
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Every assignment notifies and refreshes, even when the value does not change.
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
                if (Win != null)
                    Win.UpdateList(true);
            }
        }

        public LinkTypeInfo(LinkType lt)
        {
            LinkType = lt;
        }

		public event PropertyChangedEventHandler PropertyChanged;
		void NotifyPropertyChanged(string prop)
		{
			// The null check avoids invoking the event when nothing is subscribed.
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
		}
	}
}
