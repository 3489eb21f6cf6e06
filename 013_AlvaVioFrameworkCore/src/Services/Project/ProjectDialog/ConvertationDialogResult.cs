namespace AlvaVio.Framework.Core.Services.Project.ProjectDialog
{
	/// <summary>
	/// Представляет результат работы диалога конвертации параметров.
	/// </summary>
	public struct ConvertationDialogResult
	{
		/// <summary>
		/// Нажатая кнопка.
		/// </summary>
		public ConvertationDialogOption ResultButton { get; }

		/// <summary>
		/// Состояние флага резервной копии.
		/// </summary>
		public bool IsMakeReserveCopyChecked { get; }

		/// <summary>
		/// Состояние флага "очистить историю изменений проекта".
		/// </summary>
		public bool IsClearHistoryChecked { get; }

		/// <summary>
		/// Private, so instances come only from the factory methods;
		/// default(ConvertationDialogResult) still gives None with both flags false.
		/// </summary>
		private ConvertationDialogResult(
			ConvertationDialogOption resultButton = ConvertationDialogOption.None,
			bool isMakeReserveCopyChecked = false,
			bool isClearHistoryChecked = false)
		{
			ResultButton = resultButton;
			IsMakeReserveCopyChecked = isMakeReserveCopyChecked;
			IsClearHistoryChecked = isClearHistoryChecked;
		}

		/// <summary>
		/// Создает результат диалога для UI тестов.
		/// </summary>
		/// <returns>Результат диалога конвертации для UI тестов.</returns>
		public static ConvertationDialogResult CreateForTests() => CreateDefault();

		/// <summary>
		/// Создает результат диалога по умолчанию.
		/// </summary>
		/// <returns> Результат диалога по умолчанию. </returns>
		public static ConvertationDialogResult CreateDefault() =>
			Create(ConvertationDialogOption.Convert, isMakeReserveCopyChecked: false, isClearHistoryChecked: false);

        /// <summary>
        /// Создает результат диалога для автоконвертации.
        /// </summary>
        /// <returns> Результат автоконвертации. </returns>
        public static ConvertationDialogResult CreateAutoconvert() =>
            Create(ConvertationDialogOption.Convert, true, false);

        /// <summary>
        /// Создает результат диалога конвертации.
        /// </summary>
        /// <param name="resultButton">Нажатая кнопка.</param>
        /// <param name="isMakeReserveCopyChecked">Признак выполнения резервного копирования (флаг резервной копии).</param>
        /// <param name="isClearHistoryChecked">Признак очистки настроек версионирования (флаг очистки истории изменений проекта).</param>
        /// <returns>Результат диалога конвертации.</returns>
        public static ConvertationDialogResult Create(ConvertationDialogOption resultButton, bool isMakeReserveCopyChecked, bool isClearHistoryChecked)
		{
			return new ConvertationDialogResult(resultButton, isMakeReserveCopyChecked, isClearHistoryChecked);
		}
	}
}
