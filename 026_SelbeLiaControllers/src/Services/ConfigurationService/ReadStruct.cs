using static SelbeLia.Controllers.Adapters.AdapterUtils;

namespace SelbeLia.Controllers.Services.ConfigurationService
{
    /// <summary>
    /// Структура для чтения сигналов с оборудования
    /// </summary>
    public struct ReadStruct
    {
        /// <summary>
        /// Утсройство с которого происходит считка
        /// </summary>
        public readonly DataLink Source;
        /// <summary>
        /// Сигнал источник, который считывается
        /// </summary>
        public readonly DataLink Target;

        /// <summary>
        /// Both links are stored as given and cannot change afterwards; a default ReadStruct has
        /// both null.
        /// </summary>
        public ReadStruct(DataLink source, DataLink target)
        {
            // Source is the device being read, Target the signal read from it; swapping arguments
            // silently reverses the roles.
            Source = source;
            Target = target;
        }
    }
}
