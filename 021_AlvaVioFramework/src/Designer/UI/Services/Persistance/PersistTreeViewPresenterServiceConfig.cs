/*
 * XML form of the tree view presenter config: the condition settings of PersistConditionsConfig
 * plus a filter panel type name and a simple-mode switch.
 */
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Library.Persistence;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("TreeViewPresenterService")]
  public class PersistTreeViewPresenterServiceConfig : PersistConditionsConfig
  {
    [XmlAttribute]
    [DisplayName("Тип панели фильтров")]
    public string FilterPanelType { get; set; }

    [XmlAttribute]
    [DisplayName("Использовать простой режим работы")]
    public bool UseSimpleMode { get; set; }

    public override void RestoreObject(object obj, object context)
    {
      base.RestoreObject(obj, context);

      // Both values are copied after the base restore; FilterPanelType stays a plain string and is
      // null when the attribute is absent.
      TreeViewPresenterServiceConfig conf = (TreeViewPresenterServiceConfig)obj;
      conf.FilterPanelType = FilterPanelType;
      conf.UseSimpleMode = UseSimpleMode;
    }
  }
}
