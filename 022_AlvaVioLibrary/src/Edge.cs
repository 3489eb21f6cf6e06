namespace AlvaVio.Library
{
	/// <summary>
	/// Класс, описывающий цифровой сигнал, 
	/// обладающий возможностями определения фронта и среза.
	/// </summary>
	public class Edge
	{
		private bool _newValue;
		private bool _oldValue;

		/// <summary>
		/// Both values start false, so a first SetNewValue(true) reports a leading edge.
		/// </summary>
		public Edge() { }
		public Edge(bool initValue)
		{
			_newValue = initValue;
			_oldValue = initValue;
		}

		/// <summary> Новое значение. </summary>
		public bool NewValue
		{
			get { return _newValue; }
		}

		/// <summary> Старое значение. </summary>
		public bool OldValue
		{
			get { return _oldValue; }
		}

		/// <summary> Возрастающий фронт. </summary>
		public bool LeadingEdge
		{
			get { return (!_oldValue && _newValue); }
		}

		/// <summary> Падающий фронт. </summary>
		public bool FallingEdge
		{
			get { return (_oldValue && !_newValue); }
		}

		/// <summary>
		/// Установка нового значения.
		/// </summary>
		/// <param name="newValue">новое значение</param>
		public void SetNewValue(bool newValue)
		{
			// An edge stays visible only until the next call. Setting the same value twice clears
			// it.
			_oldValue = _newValue;
			_newValue = newValue;
		}
	}
}
