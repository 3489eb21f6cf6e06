using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// Представление массива переменной: размерности и тип элементов из строки типа
    /// "ARRAY [1..3, 0..1] OF INT" и начальные значения элементов из строки "[1, 2, 3(0)]".
    /// </summary>
    public partial class ArrayPresenter : INotifyPropertyChanged, IDisposable
    {
        private static readonly Regex ArrayTypeRegex = new Regex(@"^\s*ARRAY\s*\[(?<dims>[^\]]*)\]\s*OF\s+(?<type>.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly ValueTypeService _service;
        private string _valueTypeString;
        private object _initialValue;

        /// <summary>
        /// Размерность массива: начальный индекс и длина; звездочка (длина не задана) дает длину 0.
        /// </summary>
        public class ArrayDimension
        {
            public int StartIndex { get; set; }
            public int Length { get; set; }

            /// <summary>
            /// Длина не задана (звездочка).
            /// </summary>
            public bool IsDynamic { get; set; }
        }

        /// <summary>
        /// Элемент массива с начальным значением (текст литерала).
        /// </summary>
        public class ArrayElement
        {
            /// <summary>
            /// Индексы элемента в ST: "[1]", "[1,0]".
            /// </summary>
            public string Name { get; set; }

            public string InitialValue { get; set; }
        }

        public ArrayPresenter(ValueTypeService service)
        {
            _service = service;
        }

        public static bool IsArrayType(string valueTypeString)
        {
            return valueTypeString != null && ArrayTypeRegex.IsMatch(valueTypeString);
        }

        public List<ArrayDimension> ArrayDimensions { get; } = new List<ArrayDimension>();

        /// <summary>
        /// Элементы по порядку, от первого индекса каждой размерности.
        /// </summary>
        public ObservableCollection<ArrayElement> ArrayValuesIdx { get; } = new ObservableCollection<ArrayElement>();

        /// <summary>
        /// Тип элементов.
        /// </summary>
        public string ArrayType { get; private set; }

        public string ValueTypeString
        {
            get { return _valueTypeString; }
            set
            {
                _valueTypeString = value;
                ArrayDimensions.Clear();
                ArrayType = null;
                var match = value == null ? null : ArrayTypeRegex.Match(value);
                if (match != null && match.Success)
                {
                    ArrayType = match.Groups["type"].Value;
                    foreach (var dim in match.Groups["dims"].Value.Split(','))
                    {
                        var bounds = dim.Split(new[] { ".." }, StringSplitOptions.None);
                        long start, end;
                        if (bounds.Length == 2 && long.TryParse(bounds[0].Trim(), out start) && long.TryParse(bounds[1].Trim(), out end))
                            ArrayDimensions.Add(new ArrayDimension { StartIndex = (int)start, Length = (int)(end - start + 1) });
                        else
                            ArrayDimensions.Add(new ArrayDimension { StartIndex = 0, Length = 0, IsDynamic = dim.Trim() == "*" });
                    }
                }
                FillElements();
                NotifyPropertyChanged(nameof(ValueTypeString));
            }
        }

        public object InitialValue
        {
            get { return _initialValue; }
            set
            {
                _initialValue = value;
                FillElements();
                NotifyPropertyChanged(nameof(InitialValue));
            }
        }

        public ValueTypeDef GetArrayElementDef()
        {
            return _service.ValueTypeDef.GetArrayElementDef();
        }

        /// <summary>
        /// Начальное значение массива собирается из начальных значений элементов.
        /// </summary>
        public void ArrayDefaultsToInitialValues()
        {
            _initialValue = "[" + string.Join(", ", ArrayValuesIdx.Select(e => e.InitialValue ?? "")) + "]";
            NotifyPropertyChanged(nameof(InitialValue));
        }

        private void FillElements()
        {
            int count = ArrayDimensions.Count == 0 ? 0 : ArrayDimensions.Aggregate(1, (n, d) => n * Math.Max(d.Length, 0));
            var values = SplitValues(_initialValue as string);
            ArrayValuesIdx.Clear();
            for (int i = 0; i < count; i++)
                ArrayValuesIdx.Add(new ArrayElement { Name = ElementName(i), InitialValue = i < values.Count ? values[i] : null });
        }

        /// <summary>
        /// Индексы i-го элемента; последняя размерность меняется быстрее.
        /// </summary>
        private string ElementName(int i)
        {
            var indexes = new int[ArrayDimensions.Count];
            for (int d = ArrayDimensions.Count - 1; d >= 0; d--)
            {
                int length = Math.Max(ArrayDimensions[d].Length, 1);
                indexes[d] = ArrayDimensions[d].StartIndex + i % length;
                i /= length;
            }
            return "[" + string.Join(",", indexes) + "]";
        }

        /// <summary>
        /// "[a, b, 3(c)]" gives a, b, c, c, c; commas inside brackets, braces or quotes do not split.
        /// </summary>
        private static List<string> SplitValues(string text)
        {
            var result = new List<string>();
            if (string.IsNullOrWhiteSpace(text))
                return result;
            text = text.Trim();
            if (text.StartsWith("[") && text.EndsWith("]"))
                text = text.Substring(1, text.Length - 2);
            int depth = 0, start = 0;
            bool quoted = false;
            var parts = new List<string>();
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ',';
                if (c == '\'' || c == '"') quoted = !quoted;
                else if (!quoted && (c == '[' || c == '(' || c == '{')) depth++;
                else if (!quoted && (c == ']' || c == ')' || c == '}')) depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    parts.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            foreach (var part in parts)
            {
                var repeat = Regex.Match(part, @"^(\d+)\((.*)\)$", RegexOptions.Singleline);
                if (repeat.Success)
                    result.AddRange(Enumerable.Repeat(repeat.Groups[2].Value.Trim(), int.Parse(repeat.Groups[1].Value)));
                else
                    result.Add(part);
            }
            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public void Dispose()
        {
            PropertyChanged = null;
        }
    }
}
