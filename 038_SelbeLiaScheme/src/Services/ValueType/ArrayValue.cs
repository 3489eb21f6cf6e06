using System.Collections.Generic;
using System.ComponentModel;

namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// Текущее значение элемента массива в онлайн-сеансе: элемент последней размерности хранит значение,
    /// элемент другой размерности - элементы следующей (Childs).
    /// </summary>
    public class ArrayValue : INotifyPropertyChanged
    {
        private readonly ArrayPresenter _array;
        private object _value;

        /// <summary>
        /// rawValue - значение от узла: массив (object[]) дает вложенные элементы.
        /// </summary>
        public ArrayValue(ArrayPresenter array, object rawValue)
        {
            _array = array;
            var items = rawValue as object[];
            if (items == null)
                _value = rawValue;
            else
                foreach (var item in items)
                    Childs.Add(new ArrayValue(array, item));
        }

        public List<ArrayValue> Childs { get; } = new List<ArrayValue>();

        /// <summary>
        /// Значение элемента; изменение (ввод пользователя) меняет значение массива.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
                _array.OnArrayValueChanged();
            }
        }

        /// <summary>
        /// Добавляет значение в словарь записи под следующим ключом (с 1), как таблица Lua; элемент с вложенными
        /// добавляет словарь их значений. Текст переводится по типу элементов elementDef.
        /// </summary>
        public void AddValueToWriteDict(Dictionary<int, object> dict, ValueTypeDef elementDef)
        {
            if (Childs.Count == 0)
            {
                dict.Add(dict.Count + 1, _value is string && elementDef != null ? elementDef.StringToValue((string)_value) : _value);
                return;
            }
            var childs = new Dictionary<int, object>();
            dict.Add(dict.Count + 1, childs);
            foreach (var child in Childs)
                child.AddValueToWriteDict(childs, elementDef);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
