/*
 * Item service that subscribes to nothing on attach and whose rebuild and dispose steps do no
 * work. Its two handlers only filter incoming link and child-property events and then return.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using System;
using System.ComponentModel;

namespace AlvaVio.Framework.Designer.UI.Services
{
  [DisplayName("Сервис 2D дерева")]
  [ServiceDefinition(typeof (QuadServiceConfig))]
  public class QuadService : ItemService, IDisposable, INotifyPropertyChanged
  {
    protected override void OnInstanceAttached()
    {
    }

    private void ItemInstance_ItemLinkChanged(
      ItemInstance sender,
      NotifyItemLinkChangedEventEventArgs e)
    {
      // Only ownership links are handled; any other link type returns at once.
      if (e.LinkType != CommonLinks.Own)
        return;
      // Picks the link's forward end when the direction is Forward, otherwise the other item.
      ItemInstance source = e.Direction == LinkDirection.Forward ? e.Item : e.OtherItem;
      ItemInstance itemInstance = this.ItemInstance;
    }

    private void ItemInstance_ChildItemPropertyChanged(
      ItemInstance sender,
      NotifyItemPropertyChangedEventEventArgs e)
    {
      // Returns for a missing item, an item not parented to this instance, a missing property
      // type, or a change to the layout X or Y property.
      if (e.Item == null || e.Item.Parent != this.ItemInstance || (e.PropertyType == null || e.PropertyType.TypeName == "Designer.Layout.X") || e.PropertyType.TypeName == "Designer.Layout.Y")
        return;
    }

    private void RebuildQuad()
    {
    }

    public void Dispose()
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged(string name)
    {
      if (this.PropertyChanged == null)
        return;
      this.PropertyChanged(this, new PropertyChangedEventArgs(name));
    }
  }
}
