/*
 * Names the visual controls available for a visual function block class: one required default plus
 * optional alternatives. VisualControlChooser.GetControlsTypes reads them with the default placed
 * first.
 */
using System;

namespace FB.VisualFB
{
  /// <summary>
  /// Атрибут для задания визуальных контролов для ВФБ
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class VisualControlsAttribute: Attribute
  {
    private Type _defaultVisualControlType;
    private Type[] _controlsTypes;

    public VisualControlsAttribute(Type defaultVisualControlType)
      : this(defaultVisualControlType, null)
    { }

    public VisualControlsAttribute(Type defaultVisualControlType, params Type[] visualControlsTypes)
    {
      if(defaultVisualControlType == null)
      {
        throw new ArgumentNullException("defaultVisualControlType");
      }

      _defaultVisualControlType = defaultVisualControlType;
      // A null list becomes an empty array, so Controls is never null even when only the default
      // is given.
      _controlsTypes = visualControlsTypes == null ? new Type[0] : visualControlsTypes;
    }
    
    public Type DefaultVisualControlType
    {
      get { return _defaultVisualControlType; }
    }

    public Type[] Controls
    {
      get { return _controlsTypes; }
    }
  }
}
