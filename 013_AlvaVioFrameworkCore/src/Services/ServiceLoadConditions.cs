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
        OnDemand = 1
    }
}
