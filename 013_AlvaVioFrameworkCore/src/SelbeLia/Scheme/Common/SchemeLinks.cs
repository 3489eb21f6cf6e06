/*
 * Looks up link types by name through TypesManager and caches each one in a static field on first
 * access. The first getter call subscribes to the manager's Unload event. On unload the handler
 * resets the flag and unsubscribes, then uses reflection to null every static non-public field
 * whose type is assignable to TypeBase, so later accesses look the types up again.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using System;
using System.Reflection;

namespace SelbeLia.Scheme.Common
{
  public class SchemeLinks
  {
    private static bool _inited = false;

    /// <summary>
    /// The flag keeps the Unload handler from being added again on every getter call.
    /// </summary>
    private static void Init()
    {
      if (!_inited)
      {
        _inited = true;
        TypesManager.Instance.Unload += Instance_Unload;
      }
    }

    private static void Instance_Unload(object sender, EventArgs e)
    {
      _inited = false;
      TypesManager.Instance.Unload -= Instance_Unload;

      // Reflection saves listing each cache field here, so a newly added cached field of a
      // TypeBase-assignable type is reset too. _inited is a bool and is not touched by this loop.
      foreach (var fi in typeof(SchemeLinks).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
      {
        if (typeof(TypeBase).IsAssignableFrom(fi.FieldType))
          fi.SetValue(null, null);
      }
    }

    private static LinkType _inLink;

    public static LinkType InLink
    {
      get
      {
        Init();
        // A null lookup result is not cached: the field stays null and the next access asks
        // TypesManager again.
        if (_inLink == null)
          _inLink = TypesManager.Instance.GetLinkType("Scheme.InLink");
        return _inLink;
      }
    }

    private static LinkType _outLink;

    public static LinkType OutLink
    {
      get
      {
        Init();
        if (_outLink == null)
          _outLink = TypesManager.Instance.GetLinkType("Scheme.OutLink");
        return _outLink;
      }
    }

    private static LinkType _linkHasType;

    public static LinkType LinkHasType
    {
      get
      {
        Init();
        if (_linkHasType == null)
          _linkHasType = TypesManager.Instance.GetLinkType("SelbeLia.HasType");
        return _linkHasType;
      }
    }

    private static LinkType _readValue;

    public static LinkType ReadValue
    {
      get
      {
        Init();
        if (_readValue == null)
          _readValue = TypesManager.Instance.GetLinkType("SelbeLia.ReadValue");
        return _readValue;
      }
    }

    private static LinkType _writeValue;

    public static LinkType WriteValue
    {
      get
      {
        Init();
        if (_writeValue == null)
          _writeValue = TypesManager.Instance.GetLinkType("SelbeLia.WriteValue");
        return _writeValue;
      }
    }

    private static LinkType _hasScale;

    public static LinkType HasScale
    {
      get
      {
        Init();
        if (_hasScale == null)
          _hasScale = TypesManager.Instance.GetLinkType("SelbeLia.HasScale");
        return _hasScale;
      }
    }

    private static LinkType _hasArchiveTemplate;

    public static LinkType HasArchiveTemplate
    {
      get
      {
        Init();
        if (_hasArchiveTemplate == null)
          _hasArchiveTemplate = TypesManager.Instance.GetLinkType("SelbeLia.HasArchiveTemplate");
        return _hasArchiveTemplate;
      }
    }

  }
}
