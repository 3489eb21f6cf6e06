using System.Collections.ObjectModel;

namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// Текущие значения массива в онлайн-сеансе.
    /// </summary>
    public partial class ArrayPresenter
    {
        /// <summary>
        /// Элементы первой размерности с текущими значениями.
        /// </summary>
        public ObservableCollection<ArrayValue> ArrayValues { get; } = new ObservableCollection<ArrayValue>();

        /// <summary>
        /// Текущее значение массива, как его передал узел (вложенные массивы - следующие размерности).
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Разбирает значение узла на элементы.
        /// </summary>
        public void ParseArrayValues(object rawValue)
        {
            Value = rawValue;
            ArrayValues.Clear();
            var items = rawValue as object[];
            if (items != null)
                foreach (var item in items)
                    ArrayValues.Add(new ArrayValue(this, item));
            NotifyPropertyChanged(nameof(Value));
        }

        internal void OnArrayValueChanged()
        {
            NotifyPropertyChanged(nameof(Value));
        }
    }
}
