using System;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Для информации о событии изменения выбранного объекта.
	/// </summary>
	[ComVisible(true)]
	public class SelectionEventArgs : EventArgs
	{
		private object _selection;

		/// <summary>
		/// Выбранный параметр
		/// </summary>
		public SelectionEventArgs(object N)
		{
			_selection = N;
		}

		/// <summary>
		/// Выбранный параметр
		/// </summary>
		public object Selection
		{
			get { return _selection; }
			set { _selection = value; }
		}
	}
}
