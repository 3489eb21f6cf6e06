/*
 * A text shape that declares no members beyond TextShapeElement's.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
public class ButtonElement:TextShapeElement{public ButtonElement(){}}
}
