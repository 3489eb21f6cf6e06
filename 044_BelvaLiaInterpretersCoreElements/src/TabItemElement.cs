/*
 * A panel element that adds only a Title string.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
public class TabItemElement:PanelElement{public TabItemElement(){}public string Title { get; set; }}
}
