using AlvaVio.Library;
using System.Security.Cryptography;

namespace SelbeLia.Hlp.Rights
{
    /// <summary>
    /// ВЫПОЛНЕНИЕ ТРЕБОВАНИЙ ДОСТУПА.
    /// </summary>
    /// <remarks>
    /// Интерфейс используется для регистрации 
    /// требований БИ Управление полномочиями
    /// </remarks>
    public interface IFBRights
    {
        /// <summary>
        /// Возвращает массив доступных требований доступа.
        /// </summary>
        /// <returns></returns>
        RightDefinition[] GetRights();
    }
}
