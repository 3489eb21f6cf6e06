/*
 * A label element that declares no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
public class ClockElement : LabelElement{public ClockElement(){}}
}
