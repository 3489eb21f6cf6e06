/*
 * Holds server names parsed from one string and cycles through them for fallback, with Current
 * naming the active entry.
 */
using System;
using System.Collections.Generic;

namespace AlvaVio.Library
{
	public class ServerNamesEntry : IServerEntry
	{
		private int _currentIndex;
		private readonly string _source;
		private readonly List<string> _names = new List<string>();

		public ServerNamesEntry(string names)
		{
			_source	= names ?? string.Empty;
			
			// Consecutive separators yield empty pieces, which are dropped, so "a, b;;c" gives a,
			// b, c. Null or blank input gives an empty list, and Current then returns
			// string.Empty.
			string[] array = _source.Split(new char[] { ',', ';', ' ' });
			
			foreach (string name in array)
			{
				if (!string.IsNullOrEmpty(name))
				{
					_names.Add(name);
				}
			}
		}
		
		#region IServerEntry Members
		public string Current => _names.Count == 0 ? string.Empty : _names[_currentIndex];

        public string Source => _source;

        public string[] Names => _names.ToArray();

        /// <summary>
        /// Переход к следующей сущности сервера, если используются резервные
        /// </summary>
        public void Next()
		{
			if (_names.Count > 0)
			{
				// The index wraps round, so with three names index 2 moves back to 0.
				_currentIndex = (_currentIndex + 1) % _names.Count;
			}
		}
		#endregion
	}
}
