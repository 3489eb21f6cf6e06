/*
 * A text shape that adds a Checked flag and an indicator colour string.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class CheckableShapeElement : TextShapeElement
    {
        public bool Checked { get; set; }
        public string IndicatorColor { get; set; }
    }
}
