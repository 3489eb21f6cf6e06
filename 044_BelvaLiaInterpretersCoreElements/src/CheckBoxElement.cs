/*
 * A checkable shape that adds nothing to CheckableShapeElement's Checked state and indicator
 * colour.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
public class CheckBoxElement : CheckableShapeElement{public CheckBoxElement(){}}
}
