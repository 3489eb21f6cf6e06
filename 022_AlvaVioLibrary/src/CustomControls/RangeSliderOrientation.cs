/*
 * Four Russian-named range slider orientations: vertical, horizontal, inverted horizontal and
 * inverted vertical.
 */
namespace AlvaVio.Library.CustomControls
{
    public enum RangeSliderOrientation
    {
        Вертикальный,
        Горизонтальный,
        ГоризонтальныйИнверсный,
        ВертикальныйИнверсный
    }
}
