namespace AlvaVio.Framework.Core.Services.Project.ProjectDialog
{
	/// <summary>
	/// Представляет результат работы диалога переноса проектов.
	/// </summary>
	public struct MoveProjectsDialogResult
	{
		/// <summary>
		/// Нажатая кнопка.
		/// </summary>
		public MoveProjectsDialogOption Decision { get; }

		/// <summary>
		/// Создает результат диалога.
		/// </summary>
		/// <param name="decision">Нажатая кнопка пользователем.</param>
		public MoveProjectsDialogResult(MoveProjectsDialogOption decision)
		{
			Decision = decision;
		}

		/// <summary>
		/// Создает результат диалога для UI тестов.
		/// </summary>
		/// <returns>Результат диалога для UI тестов.</returns>
		public static MoveProjectsDialogResult CreateForTests() => new MoveProjectsDialogResult(MoveProjectsDialogOption.DontMove);
	}
}
