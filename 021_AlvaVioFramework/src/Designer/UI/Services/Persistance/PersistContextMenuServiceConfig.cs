using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.UI.Services;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("ContextMenuService")]
  public class PersistContextMenuServiceConfig : PersistServiceBaseConfig
  {
    [XmlAttribute, DefaultValue(MenuSource.VisualAndData)]
    public MenuSource MenuSource { get; set; } = MenuSource.VisualAndData;

    [XmlAttribute, DefaultValue(MenuSource.VisualAndData)]
    public MenuSource EditorMenuSource { get; set; } = MenuSource.VisualAndData;

    [XmlAttribute]
    public bool ShowEditorSelectionMenu { get; set; }

    [XmlAttribute]
    public bool Disable { get; set; }

    [XmlAttribute]
    public bool DisableProjectForSelection { get; set; }

    public override void RestoreObject(object obj, object context)
    {
      base.RestoreObject(obj, context);

      ContextMenuServiceConfig conf = (ContextMenuServiceConfig)obj;
      conf.MenuSource = MenuSource;
      conf.EditorMenuSource = EditorMenuSource;
      conf.ShowEditorSelectionMenu = ShowEditorSelectionMenu;
      conf.Disable = Disable;
      conf.DisableProjectForSelection = DisableProjectForSelection;
    }
  }
}
