using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using System;

namespace SelbeLia.View.Generators.Html5.Bridge
{
 /// <summary>
 /// Maps element types to restrictors; types with no entry are treated as fully supported.
 /// </summary>
 public static class RestrictionFactory
 {
  /// <summary>
  /// Проверить, поддерживается ли данное свойство в целевой ПТК.
  /// </summary>
  /// <param name="element">Проверяемый элемент.</param>
  /// <param name="parameterName">Проверяемое свойство.</param>
  /// <returns>true, если свойство поддерживается, и false в противном случае.</returns>
  public static bool IsSupported(IRenderable element, string parameterName)
  {
   IRestrictor restrictor = GetRestrictor(element.GetType());
   if (restrictor == null)
   {
    return true;
   }
   return restrictor.IsSupported(parameterName);
  }
  /// <summary>
  /// Проверка поддержки возможности.
  /// </summary>
  public static bool IsFeatureSupported(Type feature)
  {
   IRestrictor restrictor = GetRestrictor(feature);
   if (restrictor == null)
   {
    return true;
   }
   // Features have no parameter name, so an empty string is passed to the restrictor.
   return restrictor.IsSupported(string.Empty);
  }

  /// <summary>
  /// Проверить, поддерживаются ли подключения для данного свойства.
  /// </summary>
  public static bool IsConnectionsSupported(IRenderable element, string parameterName)
  {
   // A restrictor that does not also implement IConnectionRestrictor is treated as allowing all
   // connections.
   IConnectionRestrictor restrictor = GetRestrictor(element.GetType()) as IConnectionRestrictor;
   if (restrictor == null)
   {
    return true;
   }
   return restrictor.IsConnectionsSupported(parameterName);
  }

  #region private

  private static IRestrictor GetRestrictor(Type type)
  {
   // The type must match exactly, so subclasses of these elements get no restrictor, and a new
   // restrictor instance is created on every call.
   if (type == typeof(RadioButtonElement))
    return new RadioButtonRestrictor();
   // Message indicators share the frame rules, so their DataSource property cannot take a
   // connection either.
   if (type == typeof(FrameElement)
    || type == typeof(MessageIndicatorElement)
    )
    return new FrameElementRestrictor();
   return null;
  }
  #endregion
 }
}
