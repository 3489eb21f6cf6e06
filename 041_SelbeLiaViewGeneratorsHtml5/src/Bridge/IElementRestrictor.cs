using BelvaLia.Interpreters.Core.Elements;
namespace SelbeLia.View.Generators.Html5.Bridge
{
 /// <summary>
 /// Ограничение параметров и связей элемента типа T.
 /// </summary>
 public interface IElementRestrictor<T> : IConnectionRestrictor where T : IElement
 {
 }

 /// <summary>
 /// Ограничение возможности (например, темы).
 /// </summary>
 public interface IFeatureRestrictor : IRestrictor
 {
 }
}
