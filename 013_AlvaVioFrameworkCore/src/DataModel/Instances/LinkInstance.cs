using System;
using AlvaVio.Framework.Core.DataModel.Types;
using System.Linq;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
  public class LinkInstance : IEquatable<LinkInstance>
  {
    /// <summary>
    /// Тип связи
    /// </summary>
    public LinkType LinkType;

    /// <summary>
    /// Элемент-источник
    /// </summary>
    public ItemInstance Source;

    /// <summary>
    /// Элемент-приемник
    /// </summary>
    public ItemInstance Target;

    /// <summary>
    /// Виртуальный элемент (связь для типа связи LinkType доступна через транзитивные связи, но не доступна напрямую)
    /// </summary>
    public ItemInstance VirtualItem;

    /// <summary>
    /// Направление связи к виртуальному элементу
    /// (не равно LinkType.VirtualItemDirection, так как виртуальный элемент может быть как источником,
    /// так и приемником)
    /// </summary>
    private LinkDirection DirectionToVirtualItem;


    public LinkInstance()
    {

    }

    /// <summary>
    /// Конструктор LinkInstance.
    /// </summary>
    /// <param name="linkType">Тип связи.</param>
    /// <param name="item">Элемент-источник.</param>
    /// <param name="otherItem">Элемент приемник.</param>
    /// <param name="direction">Прямая или обратная связь элемента <paramref name="item"/>, <paramref name="otherItem"/>.</param>
    public LinkInstance(LinkType linkType, ItemInstance item, ItemInstance otherItem, LinkDirection direction)
    {
      LinkType = linkType;

      // Forward keeps item as the source; any other direction makes otherItem the source and item
      // the target.
      Source = direction == LinkDirection.Forward ? item : otherItem;
      Target = direction == LinkDirection.Forward ? otherItem : item;

      // The virtual item is looked up only when the link type's virtual direction matches this
      // link's direction; otherwise VirtualItem stays null and DisplayName uses the plain
      // template.
      if (linkType.VirtualItemDirection == direction)
      {
        // Takes the first item reachable from otherItem through its own links that is not item
        // itself; for a self-link this can still return otherItem. Yields null when no such link
        // exists.
        VirtualItem = otherItem.LinksExceptOwn
          .Select(transLink => transLink.GetOtherItem(otherItem))
          .FirstOrDefault(virtualItem => virtualItem != item); // Если это поставить в начало, то будет быстрее, но будет иначе работать в случае связей на себя.
        DirectionToVirtualItem = direction;
      }
    }

    /// <summary>
    /// Имя связи.
    /// </summary>
    public string DisplayName
    {
      get
      {
        // With a virtual item, the template is built from the end facing the virtual item, so a
        // Forward direction uses Source and Backward uses Target.
        if (VirtualItem != null)
          return LinkType.FormatDisplayName(LinkType.DisplayTemplateType.TooltipTemplate,
                                            (DirectionToVirtualItem == LinkDirection.Forward) ? Source : Target,
                                            new[] { VirtualItem },
                                            DirectionToVirtualItem);
        
        return LinkType.FormatDisplayName(LinkType.DisplayTemplateType.TooltipTemplate, Source, Target);
      }
    }

    /// <summary>
    /// Вернуть противоположный элемент в данной связи.
    /// </summary>
    /// <param name="item">Элемент.</param>
    /// <returns>Противоположный элемент.</returns>
    public ItemInstance GetOtherItem(ItemInstance item)
    {
      // Any item that is not Source gets Source back, so passing an item outside this link returns
      // Source, and a self-link returns the same item.
      return (item != Source) ? Source : Target;
    }

    /// <summary>
    /// Тип связи, по которой установлена виртуальная связь
    /// </summary>
    /// <remarks>
    /// В случае, если виртуальная связь инвертированная, эти типы связей будут различаться. 
    /// Например, тип связи - "Является дочерним для", однако виртуальная связь строится по связи типа "Является родителем для"
    /// </remarks>
    public LinkType VirtualItemOtherLinkType
    {
      get
      {
        if (VirtualItem == null)
          return null;

        // Returns the type of the first link from the virtual item that reaches either end of this
        // link; that type can differ from LinkType when the link is inverted.
        return VirtualItem.LinksExceptOwn.FirstOrDefault(transLink => transLink.GetOtherItem(VirtualItem) == Source
                                                                  || transLink.GetOtherItem(VirtualItem) == Target)?.LinkType;
      }
    }

    public bool Equals(LinkInstance other)
    {
      if (other == null)
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }
      // Equality needs the same LinkType reference and the same source and target Ids; direction
      // matters, so A→B differs from B→A.
      return ReferenceEquals(other.LinkType, LinkType) && other.Source.Id == Source.Id && other.Target.Id == Target.Id;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }
      if (ReferenceEquals(this, obj))
      {
        return true;
      }
      if (obj.GetType() != typeof(LinkInstance))
      {
        return false;
      }
      return Equals((LinkInstance)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // The hash uses the item objects rather than their Ids, so two links equal by Id give the
        // same hash only when the item objects themselves hash alike.
        int result = (LinkType != null ? LinkType.GetHashCode() : 0);
        result = (result * 397) ^ (Source != null ? Source.GetHashCode() : 0);
        result = (result * 397) ^ (Target != null ? Target.GetHashCode() : 0);
        return result;
      }
    }

    public override string ToString()
    {
      return string.Format("{0} {1} {2}", Source, LinkType, Target);
    }

    public LinkDirection GetDirection(ItemInstance item)
    {
      // Any item other than Source, including one outside the link, is reported as Backward.
      return (item != Source) ? LinkDirection.Backward : LinkDirection.Forward;
    }
  }
}
