using SelbeLia.View.Model.DataModel;
using System;

namespace SelbeLia.View.Generators.Html5.Bridge
{
 /// <summary>
 /// Аргументы события обработки ресурса (файла).
 /// </summary>
 public class ModelBridgeResourceEventArgs : EventArgs
 {
  private Resource res;

  public ModelBridgeResourceEventArgs(Resource res)
  {
   this.res = res;
  }

  /// <summary>
  /// Обрабатываемый ресурс.
  /// </summary>
  public Resource Resource
  {
   get
   {
    return res;
   }
  }

  /// <summary>
  /// Признак того, что ресурс обработан.
  /// </summary>
  public bool IsProcessed { get; set; }

  /// <summary>
  /// Относительный путь к файлу ресурса.
  /// </summary>
  public string RelativePath { get; set; }
 }
}
