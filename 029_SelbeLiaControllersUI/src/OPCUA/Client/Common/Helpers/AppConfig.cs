namespace SelbeLia.Controllers.UI.OPCUA.Client.Common.Helpers
{
    /// <summary>
    /// Класс констант OPC UA.
    /// </summary>
    public class AppConfig
    {
        
        #region Константы

        /// <summary>
        /// Имя раздела в файле конфигурации.
        /// </summary>
        public const string ConfigurationSection = "Opc.Ua.ProjectEditorClient";
        /// <summary>
        /// Имя сессии по умолчанию.
        /// </summary>
        public const string DefaultSessionName = "Session 1";
        /// <summary>
        /// Имя приложения по умолчанию.
        /// </summary>
        public const string DefaultApplicationName = "MasterSCAD4D";
        /// <summary>
        /// Конфигурация для сервера.
        /// </summary>
        public const string DtConnection = "DtConnection";

        #endregion
    }
}
