/*
 * Holds an image for a palette item. Setting it raises an "Image" change notification through the
 * owning item, so bindings on that item refresh.
 */
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.UI.Editors.BasePaletteEditor;
using AlvaVio.Library;
namespace SelbeLia.View.UI.Controls
{
  public class PaletteImageLoader
  {
    private readonly BasePaletteItem Owner;
    private ImageSource _image;
    public PaletteImageLoader(BasePaletteItem owner)
    {
      Owner = owner;
    }
    public ImageSource Image
    {
      get
      {
        return _image;
      }
      set
      {
        _image = value;
        // The notification is raised on the owner, because this class has no change event of its
        // own.
        Owner.NotifyPropertyChanged("Image");
      }
    }
    public void LoadFromDisk()
    {
    }
    public void CacheImage()
    {
    }
  }
}
