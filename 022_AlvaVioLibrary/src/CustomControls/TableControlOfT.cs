using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Таблица, представления и группировки которой ищутся в ресурсах по ключу её собственного типа T.
    /// </summary>
    public class TableControl<T> : TableControl where T : TableControl<T>
    {
        public override ViewBase GetView(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(T), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(T), res)) as CollectionViewSource;
        }
    }
}
