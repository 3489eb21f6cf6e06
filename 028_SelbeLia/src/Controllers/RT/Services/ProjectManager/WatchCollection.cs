/*
 * A named, observable list of Watch objects. Setting Name raises a change notification, and
 * Dispose disposes every watch and then empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace SelbeLia.Controllers.RT.Services.ProjectManager
{
	public class WatchCollection: ObservableCollection<Watch>, IDisposable
	{
		private String _name;

		public String Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Name"));
			}
		}

		public void Dispose()
		{
			// Iterates over a copied array, so the list itself can change while the watches are
			// disposed.
			foreach (var watch in this.ToArray())
			{
				watch.Dispose();
			}
			this.Clear();
		}

	}
}
