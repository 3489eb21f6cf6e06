namespace AlvaVio.Framework.ProjectEditor.Settings
{
	/// <summary>
	/// A theme is a pair of paths: the colour palette and the style settings.
	/// </summary>
	public class Theme
	{
		/// <summary>
		/// Путь к цветовой палитре
		/// </summary>
		public string Color
		{
			get;
			set;
		}

		/// <summary>
		/// Путь к стилям настроек
		/// </summary>
		public string Style
		{
			get;
			set;
		}
	}
}
