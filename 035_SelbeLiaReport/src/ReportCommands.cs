namespace SelbeLia.Report
{
    /// <summary>
    /// Описание команд.
    /// </summary>
    public class ReportCommands
    {
        /// <summary>
        /// Команда предварительного просмотра отчета.
        /// </summary>
        public const string PreviewReportCommand = "PreviewReport";
    }
}
