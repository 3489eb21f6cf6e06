/*
 * Two values, Inside and Outside; Inside is the default zero value.
 */
namespace AlvaVio.Framework.UI.Adorners
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }
}
