using System;

namespace AlvaVio.Library.Property.Inheritance
{
    /// <summary>
    /// Проверка права текущего пользователя на действие (например, изменение настроек).
    /// </summary>
    public interface ICheckPermisiion
    {
        bool CheckPermission(string context, Guid right);
    }
}
