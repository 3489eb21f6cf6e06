/*
 * Base for layer filters. Subclasses turn incoming pin values into output in the shared
 * _valuesToWrite list, and callers drain that list through GetValuesToWrite. The base AddValue,
 * Flush and Update do nothing. Where the base locks, it locks on the filter instance, the same
 * lock the shown subclasses take.
 */
using System.Collections.Generic;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data.Filters
{
    public class LayerFilterBase
    {
        protected List<PinValue> _valuesToWrite = new List<PinValue>();

        /// <summary>
        /// Вывод отфильтрованного атрибута
        /// </summary>
        protected List<PinValue> ValuesToWrite
        {
            get { return _valuesToWrite; }
        }

        /// <summary>
        /// Добавление данных для фильтрации
        /// </summary>
        public virtual void AddValue(PinValue value)
        {
        }

        /// <summary>
        /// Вывод атрибутов для сохранения 
        /// </summary>
        public PinValue[] GetValuesToWrite(bool clear)
        {
            // Copying and clearing happen under one lock. A value added concurrently by an
            // AddValue that also locks the instance is either in the returned array or left for
            // the next call.
            lock (this)
            {
                var res = _valuesToWrite.ToArray();
                if (clear)
                    _valuesToWrite.Clear();
                return res;
            }
        }
        public virtual List<PinValue> GetHoldingValues()
        {
            // Returns the live output list without taking the lock.
            return _valuesToWrite;
        }

        /// <summary>
        /// Feeds values[startIndex] through the last element into AddValue one at a time; a
        /// startIndex at or past the length adds nothing.
        /// </summary>
        public void Write(PinValue[] values, int startIndex)
        {
            for (int i = startIndex; i < values.Length; i++)
                AddValue(values[i]);
        }

        /// <summary>
        /// Сброс ожидающих данных по времени на данный момент 
        /// </summary>
        public virtual void Flush()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Clear()
        {
            // Clears only already-filtered output; subclasses that buffer values clear their own
            // buffers as well.
            lock (this) _valuesToWrite.Clear();
        }

    }
}
