/*
 * Computes totals for one cache layer across every pin in the memory cache each time it is read:
 * block count, value count and the combined interval. DataCacheStatistics.GetProperties wraps one
 * instance per analog layer, and ToString shows points/blocks.
 */
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Archive.Data.Cache;

namespace SelbeLia.Archive.Data.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class LayerPropertyDescriptor
    {
        private readonly MemoryCache _cache;
        private readonly int _layer;

        public LayerPropertyDescriptor(MemoryCache cache, int layer)
        {
            _cache = cache;
            _layer = layer;
        }

        [DisplayName("Кол-во блоков")]
        public int RegionsCount
        {
            get
            {
                int result = 0;
                foreach (PinCache pin in _cache.Items)
                    if (Layer < pin.CountLayers)
                    result += pin.GetLayer(Layer).RegionsCount;
                return result;
            }
        }

        [DisplayName("Кол-во значений")]
        public int PointsCount
        {
            get
            {
                int result = 0;
                foreach (PinCache pin in _cache.Items)
                    if (Layer < pin.CountLayers)
                    result += pin.GetLayer(Layer).PointsCount;
                return result;
            }
        }

        [DisplayName("Диапазон")]
        public AlvaVio.Library.Types.Interval Interval
        {
            get
            {
                // Starts from EmptyInterval and includes each non-empty layer interval. With no
                // data on this layer the result stays empty.
                AlvaVio.Library.Types.Interval result = AlvaVio.Library.Types.Interval.EmptyInterval;
                foreach (PinCache pin in _cache.Items)
                    if (Layer < pin.CountLayers)
                {
                    AlvaVio.Library.Types.Interval curr = pin.GetLayer(Layer).RegionsInterval;
                    if (!curr.IsEmptyInterval)
                        result.Include(curr);
                }
                return result;
            }
        }

        [DisplayName("Слой")]
        public int Layer
        {
            get { return _layer; }
        }

        public override string ToString()
        {
            return string.Format("{0}/{1}", PointsCount, RegionsCount);
        }
    }
}
