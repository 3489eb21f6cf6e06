/*
 * Holds an item and a path inside it, and builds bracketed strings naming that context for
 * display. Setting Item or Path also raises notifications for the derived ContextPath and
 * ContextFullPath, so bound views re-read them. ContextPath puts a short owner chain from
 * GetObjName before the item's display name. ContextFullPath uses the item's FullName instead.
 * Prefix and ForeColor read the service's VisualInstance. Dispose drops event subscribers and the
 * item reference.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Visual;
using SelbeLia.Scheme.Services.ValueType;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.Scheme.Services
{
  [DisplayName("Сервис контекста POU")]
  [ServiceDefinition(typeof(DocumentContextServiceConfig))]

  public class DocumentContextService : VisualService, INotifyPropertyChanged, IDisposable
  {
    #region Свойство Item

    private ItemInstance _item;
    public ItemInstance Item
    {
      get
      {
        return _item;
      }
      set
      {
        // ContextPath and ContextFullPath are computed from Item and have no setters, so their
        // notifications must be raised here for bindings to refresh.
        _item = value;
        NotifyPropertyChanged("Item");
        NotifyPropertyChanged("ContextPath");
        NotifyPropertyChanged("ContextFullPath");
      }
    }

    #endregion

    #region Свойство Path

    private string _path;
    public string Path
    {
      get
      {
        return _path;
      }
      set
      {
        // Path feeds both derived strings too, so the same notifications are raised here as in the
        // Item setter.
        _path = value;
        NotifyPropertyChanged("Path");
        NotifyPropertyChanged("ContextPath");
        NotifyPropertyChanged("ContextFullPath");
      }
    }

    #endregion

    #region Свойство ContextPath

    public string ContextPath
    {
      get
      {
        // With no item the result is empty. Example: display name "Motor" under controller "PLC1",
        // with Path "Speed", gives "[PLC1.Motor.Speed]".
        if ((Item == null))
          return "";

          if (String.IsNullOrEmpty(Path))
            return "[" + GetObjName(Item) + Item.DisplayName + "]";
          else
            return "[" + GetObjName(Item) + Item.DisplayName + "." + Path + "]";
      }
    }

    /// <summary>
    /// Static, so code without a service instance can build the same string. Example: FullName
    /// "A.B" and Path "X" give "[A.B.X]". An empty Path gives "[A.B]".
    /// </summary>
    public static string GetFullContextPath(ItemInstance Item, string Path)
    {
      if ((Item == null))
        return "";

      if (String.IsNullOrEmpty(Path))
        return "[" + Item.FullName + "]";
      else
        return "[" + Item.FullName + "." + Path + "]";
    }

    public string ContextFullPath
    {
      get { return GetFullContextPath(Item, Path); }
    }

    public string Prefix
    {
      get
      {
        // Returns empty when there is no visual, or the visual has no item.
        if (VisualInstance != null && VisualInstance.ItemInstance != null)
          return GetObjName(VisualInstance.ItemInstance);
        else
          return "";
      }
    }
    /// <summary>
    /// Builds a dot-terminated prefix from ancestors. A library name comes first, then a controller
    /// name goes in front. With no controller, a tag's name is used: appended after the library
    /// (library "L", tag "T" gives "L.T.") or on its own ("T.").
    /// </summary>
    private static string GetObjName(ItemInstance inst)
    {
      string prefix = "";
      ItemType libType = TypesManager.Instance.GetItemType("ExternalOrProjectLibrary");
      ItemInstance libInst = (ItemInstance)inst.FindParent(libType, false);

      if ((libInst != null))
        prefix = libInst.DisplayName + "." + prefix;

      ItemType ctrlType = TypesManager.Instance.GetItemType("SelbeLia.System.Controller");
      ItemInstance ctrlInst = (ItemInstance)inst.FindParent(ctrlType, false);

      if ((ctrlInst != null))
        prefix = ctrlInst.DisplayName + "." + prefix;
      else
      {
        ItemType _typeTag = TypesManager.Instance.GetItemType("SelbeLia.ObjectOrTagBase");
        ItemInstance tag = (ItemInstance)inst.FindParent(_typeTag, false);
        if ((tag != null))
          if ((libInst != null))
          {
            // Если объект в библиотеке, то сокращаем имя
            prefix += tag.DisplayName + ".";
          }
          else
          {
            prefix = tag.DisplayName + "." + prefix;
          }
      }
      return prefix;
    }

    #endregion


    #region Свойство ForeColor

    public System.Windows.Media.Brush ForeColor
    {
      get
      {
        // Substring match, so any type name containing either string is drawn blue.
        if (VisualInstance.ItemInstance.ItemType.TypeName.Contains("SelbeLia.Program.Function") ||
            VisualInstance.ItemInstance.ItemType.TypeName.Contains("SelbeLia.Program.Program"))
          return System.Windows.Media.Brushes.Blue;
        else
          return System.Windows.Media.Brushes.Black;
      }
    }
    #endregion

    #region Член PropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region PropertyNotification

    protected void NotifyPropertyChanged(string name)
    {
      if ((PropertyChanged != null))
        PropertyChanged(this, new PropertyChangedEventArgs(name));
    }
    #endregion

    public void Dispose()
    {
      // Clearing the event releases references to every subscriber.
      PropertyChanged = null;
      _item = null;
    }
    }
}
