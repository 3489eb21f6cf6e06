/*
 * A frame element that declares no members of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
public class MessageIndicatorElement:FrameElement{public MessageIndicatorElement(){}}
}
