/*
 * Passes every incoming value straight into the pending-write list, under the instance lock, with
 * no filtering.
 */
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data.Filters
{
    public class DirectLayerFilter : LayerFilterBase
    {
        public override void AddValue(PinValue value)
        {
            lock (this)
            {
                _valuesToWrite.Add(value);
            }
        }
    }
}
