namespace AlvaVio.Framework.Core.Services.System
{
	/// <summary>
	/// Общие сервисы приложения (реестр типов, UI, память ...). Родитель сервисов проектов.
	/// </summary>
	public class SystemServices : ServiceHolder
	{
		private static SystemServices _instance;

		/// <summary>
		/// Текущий набор системных сервисов; создается при первом обращении
		/// </summary>
		public static SystemServices Instance
		{
			get { return _instance ?? (_instance = new SystemServices()); }
		}

		/// <summary>
		/// Создает набор системных сервисов, если его еще нет
		/// </summary>
		public static void Init()
		{
			if (_instance == null)
				_instance = new SystemServices();
		}

		/// <summary>
		/// Освобождает системные сервисы
		/// </summary>
		public static void DisposeInstance()
		{
			if (_instance != null)
			{
				_instance.Dispose();
				_instance = null;
			}
		}
	}
}
