/*
 * Radio button restrictor that accepts every parameter and every connection, so RestrictionFactory
 * checks always pass.
 */
using BelvaLia.Interpreters.Core.Elements;
namespace SelbeLia.View.Generators.Html5.Bridge
{
 public class RadioButtonRestrictor : IElementRestrictor<RadioButtonElement>
 {
  public bool IsSupported(string parameterName)
  {
   return true;
  }

  public bool IsConnectionsSupported(string parameterName)
  {
   return true;
  }
 }
}
