namespace SelbeLia.View.Generators.Html5.Bridge.Restrictions
{
 /// <summary>
 /// Для такого параметра в белом списке стоит false. Тем не менее тема поддерживается средствами браузера.
 /// </summary>
 public class ThemeRestrictor : IFeatureRestrictor
 {
  /// <summary>
  /// Reports the theme feature as unsupported in every case.
  /// </summary>
  public bool IsSupported(string parameterName)
  {
   return false;
  }
 }
}
