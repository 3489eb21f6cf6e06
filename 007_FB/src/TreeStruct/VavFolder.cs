using System;
using SelbeLia.Hlp;

namespace FB.TreeStruct
{
  /// <summary>
  /// Папка общего назначения: элемент дерева, в котором размещен объект.
  /// </summary>
  public partial class VavFolder
  {
    /// <summary>
    /// Элемент дерева, в котором размещен объект (устанавливает дерево через IVavFolder.TreeItem).
    /// </summary>
    [NonSerialized]
    protected ITreeItemHlp _hostTreeItem;
  }
}
