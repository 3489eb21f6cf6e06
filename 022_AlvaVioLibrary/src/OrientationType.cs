/*
 * Serializable Vertical and Horizontal orientations, shown with Russian display names through
 * LocalizedEnumConverter.
 */
using AlvaVio.Library.Attributes;

namespace AlvaVio.Library
{
    [System.Serializable]
    [System.ComponentModel.TypeConverter(typeof(LocalizedEnumConverter<OrientationType>))]
    public enum OrientationType
    {
        [MyDisplayName("Вертикальная")]
        Vertical,
        [MyDisplayName("Горизонтальная")]
        Horizontal,
    }
}
