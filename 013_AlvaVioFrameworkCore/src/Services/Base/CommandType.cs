namespace AlvaVio.Framework.Core.Services.Base
{
    /// <summary>
    /// Типы элементов меню
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// Простая команда
        /// </summary>
        Single,
        /// <summary>
        /// Группирующее меню - для вложенных команд
        /// </summary>
        Group,
        /// <summary>
        /// Команды - меню добавления
        /// </summary>
        Menu,
        /// <summary>
        /// Разделитеть в меню
        /// </summary>
        Separator
    }
}
