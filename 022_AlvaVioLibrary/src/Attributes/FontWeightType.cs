/*
 * Font weights as numeric values: Normal 400, Medium 500 and Bold 700.
 */
namespace AlvaVio.Library.Attributes
{
    public enum FontWeightType
    {
        Normal = 400,
        Medium = 500,
        Bold = 700,
    }
}
