namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Аргументы для обработчика события изменения комбинации горячих клавиш.
	/// </summary>
	public class HotKeyChangedArgs : System.EventArgs
	{
		/// <summary>
		/// The hot key passed to the event; it may be null.
		/// </summary>
		private HotKey _hotKey;

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="hk"></param>
		public HotKeyChangedArgs(HotKey hk)
		{
			_hotKey = hk;
		}
		/// <summary>
		/// Текущее сочетание горячих клавиш.
		/// </summary>
		public HotKey HotKey { get { return _hotKey; } }

	}

}
