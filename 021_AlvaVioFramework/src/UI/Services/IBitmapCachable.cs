/*
 * Contract with LazyLoadContent and SaveInCache methods, a settable IsLoading flag, an Id, a
 * same-typed parent, a BitmapFrame setter and an ItemInstance.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows.Media.Imaging;

namespace AlvaVio.Framework.UI.Services
{
    public interface IBitmapCachable
    {
        bool IsLoading { get; set; }
        void LazyLoadContent();
        void SaveInCache();
        string Id { get; }
        IBitmapCachable GetParent();
        void SetBitmap(BitmapFrame frame);
        ItemInstance Inst { get; }
    }
}
