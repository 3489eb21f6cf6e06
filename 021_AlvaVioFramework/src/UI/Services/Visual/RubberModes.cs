/*
 * Three values, On, Ctrl and Off; On is the zero default.
 */
namespace AlvaVio.Framework.UI.Services.Visual
{
    public enum RubberModes
    {
        On,
        Ctrl, 
        Off
    }
}
