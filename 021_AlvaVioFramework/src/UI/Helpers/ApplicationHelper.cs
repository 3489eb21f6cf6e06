using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlvaVio.Framework.UI.Helpers
{
	/// <summary>
	/// Helper methods for the application's windows
	/// </summary>
	public class ApplicationHelper
	{
		/// <summary>
		/// Open windows of the application of type T
		/// </summary>
		public static IEnumerable<T> GetWindowsOfType<T>() where T : Window
		{
			if (Application.Current == null)
				return Enumerable.Empty<T>();
			return Application.Current.Windows.OfType<T>();
		}
	}
}
