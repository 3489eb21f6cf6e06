namespace AlvaVio.Framework.Core.Services
{
    using global::System;

    /// <summary>
    /// Условия загрузки сервиса.
    /// </summary>
    [Flags]
    public enum ServiceLoadConditions
    {
        /// <summary>
        /// Загружать всегда.
        /// </summary>
        Always = 0,

        /// <summary>
        /// Загружать по требованию.
        /// </summary>
        OnDemand = 1,

        /// <summary>
        /// Загружать для отладки (онлайн-сеанса); загружается как Always.
        /// </summary>
        Debug = 2
    }
}
