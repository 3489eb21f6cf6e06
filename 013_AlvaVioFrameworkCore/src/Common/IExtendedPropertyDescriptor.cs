namespace AlvaVio.Framework.Core.Common
{
    /// <summary>
    /// Дескриптор свойства, расширяющий стандартный (условные свойства, значения типов данных)
    /// </summary>
    public interface IExtendedPropertyDescriptor
    {
    }
}
