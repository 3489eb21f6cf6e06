/*
 * Restricts frame-like elements: every parameter is supported, but connections are refused for
 * DataSource, compared case-insensitively.
 */
using BelvaLia.Interpreters.Core.Elements;
namespace SelbeLia.View.Generators.Html5.Bridge
{
 public class FrameElementRestrictor: IElementRestrictor<FrameElement>
 {
  public bool IsSupported(string parameterName)
  {
   return true;
  }

  public bool IsConnectionsSupported(string parameterName)
  {
   if (string.Compare(parameterName, nameof(FrameElement.DataSource), true) == 0)
   {
    return false;
   }
   return true;
  }
 }
}
