using System;
using System.Runtime.InteropServices;
using FB.Persist;
using AlvaVio.Library;
using AlvaVio.Library.Attributes;
using AlvaVio.Library.Interop;
using SelbeLiaLib;
using SelbeLia.Hlp;

namespace FB
{
  /// <summary>
  /// Базовый класс для статических функциональных блоков реального времени.
  /// </summary>
  /// <remarks>
  /// Абстрактное представление функционального блока, отображение FB в
  /// памяти и его пинов является статическим.
  /// </remarks>
	[Serializable]
  [ComVisible(true)]
  [Guid("6a2ffc0c-df81-42e9-9bf6-e9b285a8d9e9")]
  [CatID("05DF9F1F-89F5-4744-B1B1-F318ACE2E5C3")]
	public class StaticFBBase : DynamicFBBase
  {

  #region Overrides

    /// <summary>
    /// Pins come only from the cached configuration for this concrete type; when the cache has no
    /// map, no pins are loaded, and any failure is traced instead of thrown, so block creation goes
    /// on without pins.
    /// </summary>
    protected override void CreatePinMap(bool newObject)
    {
      try
      {
        var g = FBsConfigCache.Instance.GetFBMapByFBID(GetType());
        if (g != null)
        {
          LoadRoot(g);
        }
      }
      catch(Exception e)
      {
        TimedTrace.WriteException(false, e);
      }
    }


    /// <summary>
    /// Exceptions from the cache are traced and null is returned, so callers must accept null
    /// events.
    /// </summary>
    public override PersistEvent[] GetEvents()
    {
      try
      {
        return FBsConfigCache.Instance.GetFBConfig(GetType()).Events;
      }
      catch (Exception e)
      {
        TimedTrace.WriteException(false, e);
      }
      return null;
    }


    /// <summary>
    /// Возвращает определения прав для конкретного класса FB.
    /// Используется поле <see cref="FB.Persist.StaticFBConfigurator.Rights"/> из 
    /// кэшированного конфигуратора.
    /// В случае неудачи вернется результат из базового метода.
    /// </summary>
    /// <returns>
    /// Определения прав
    /// </returns>
    protected override FBRightDefinition[] GetRawRights()
    {
      // Cached rights are used only when the array is non-empty; null, empty or a failed lookup
      // all fall back to the base definitions.
      try
      {
        var rights = FBsConfigCache.Instance.GetFBConfig(GetType()).Rights;
        if (rights != null &&
            rights.Length > 0)
        {
          return rights;
        }
      }
      catch (Exception e)
      {
        TimedTrace.WriteException(false, e);
      }
      return base.GetRawRights();
    }

    
  #endregion

  #region COM

    /// <summary>
    /// Runs at COM registration of each derived type: the component category is registered first,
    /// then the block itself.
    /// </summary>
    [ComRegisterFunction]
    protected static void RegisterFunction(Type t)
    {
      ComCategoryRegistrator.RegisterFunction(t);
      FBsRegistrator.Registering(t);
    }

    /// <summary>
    /// Unregistration mirrors registration in the same order.
    /// </summary>
    [ComUnregisterFunction]
    protected static void UnregisterFunction(Type t)
    {
      ComCategoryRegistrator.UnregisterFunction(t);
      FBsRegistrator.Unregistering(t);
    }

    #endregion
  }
}
