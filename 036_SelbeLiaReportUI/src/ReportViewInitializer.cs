namespace SelbeLia.Report.UI
{
    /// <summary>
    /// Инициализатор представления отчетов: дизайнер и окно просмотра открываются с настройками движка отчетов.
    /// </summary>
    public static class ReportViewInitializer
    {
        /// <summary>
        /// Проверка состояния инициализации.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        public static void Initialize()
        {
            if (IsInitialized)
                return;

            if (!ReportInitializer.IsInitialized)
                ReportInitializer.Initialize();

            IsInitialized = true;
        }
    }
}
