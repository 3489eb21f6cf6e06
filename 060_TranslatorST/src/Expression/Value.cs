/*
 * Represents a literal of some ST type and acts as its own expression translator. Type and Obj can
 * change after construction: AsBool and AsAnyBit retype integer literals in place, and ConstCast
 * narrows integer payloads or records a pending real cast that Translate applies. The static
 * Format helpers render date-times, dates, times of day and durations in ST literal syntax.
 * GetValueStringST uses the date-time helper for DateTime payloads. ConstantValue substitutes a
 * name built from the given constant name for the payload, both in ST text and in translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;
using AlvaVio.Library;

namespace TranslatorST.Expression
{
    /// <summary>
    ///     Значение.
    /// </summary>
    [Serializable]
    public class Value : IConstLexeme, IExpression, IExpressionTranslator
    {
        /// <summary>
        ///     Истинное значение.
        /// </summary>
        public static readonly Value TRUE = new Value(null, true);

        /// <summary>
        ///     Ложное значение.
        /// </summary>
        public static readonly Value FALSE = new Value(null, false);
        private object _obj;
        /// <summary>
        /// Set by ConstCast when a double is cast to a real of at most four bytes. While it is
        /// non-null, Translate emits a cast through that type instead of the plain literal.
        /// </summary>
        protected IType RtConstCastType;

        /// <summary>
        /// Type may be null, as it is for TRUE and FALSE. In that case CheckOp skips validation and
        /// returns null.
        /// </summary>
        public Value(IType typeNameProxy, object value)
        {
            Type = typeNameProxy;
            Obj = value;
            RtConstCastType = null;
        }

        /// <summary>
        ///     Тип значения.
        /// </summary>
        public IType Type { get; set;}

        /// <summary>
        /// Установка нового типа
        /// </summary>
        /// <param name="type">Новый тип.</param>
        internal void SetType(IType type) {
            Type = type;
        }

        /// <summary>
        ///     Само значение.
        /// </summary>
        public object Obj
        {
            get => _obj;
            internal set
            {
                _obj = value;
            }
        }

        /// <summary>
        ///     Трансляция в &#171;дотнетский&#187; эквивалент.
        /// </summary>
        /// <returns>Строка трансляции.</returns>
        public virtual string Translate()
        {
            // Если была операция Value.cast, значит управление передается через данный блок.
            if (RtConstCastType != null)
            {
                // удаление преобразования типа
                var castType = RtConstCastType;
                // While CastExpression runs, any Translate call on this value takes the plain
                // branch instead of re-entering this one. The field is restored afterwards, so
                // every later translation casts again.
                RtConstCastType = null;
                var res = castType.TypePrinter.CastExpression(this);
                RtConstCastType = castType;

                return res;
            }
            // With no pending cast, the type's printer renders the raw payload.
            return Type.TypePrinter.TranslateValue(Obj);
        }

        /// <summary>
        ///     Транслятор выражения.
        /// </summary>
        public IExpressionTranslator ExpressionTranslator => this;

        /// <summary>
        ///     Проверка корректности в IEEE.
        /// </summary>
        /// <returns>Тип владельца данной структуры.</returns>
        public IType CheckOp()
        {
            // A null Type skips validation and is returned as is.
            Type?.CheckValue(this); // если тип указан, то проверить
            return Type;
        }

        public Value AsAnyBit()
        {
            // Retypes this same instance to ANY_BIT, so every holder of the reference sees the
            // change. A null result means the type was not integral.
            if (Type.IsDerivedFrom(ElementaryType.ANY_INT))
            {
                Type = ElementaryType.ANY_BIT;
                return this;
            }
            return null;
        }

        public Value AsBool()
        {
            // Booleans and BOOL-typed values come back unchanged.
            if (Obj is bool || (Type != null && Type.IsDerivedFrom(ElementaryType.BOOL))) return this;
            // Integral payloads or types convert only for 0 and 1: 0 becomes false and 1 becomes
            // true, and this instance is retyped to BOOL. For example, 2 returns null and leaves
            // the value untouched.
            if ((Obj != null && TypeHlp.IsAnalogType(Obj.GetType())) ||
                (Type != null && Type.IsDerivedFrom(ElementaryType.ANY_INT)))
            {
                var intval = ConversionUtils.Convert<long>(Obj);
                if (intval == 0)
                {
                    Type = ElementaryType.BOOL;
                    Obj = false;
                    return this;
                }
                if (intval == 1)
                {
                    Type = ElementaryType.BOOL;
                    Obj = true;
                    return this;
                }
            }
            return null;
        }

        /// <summary>
        ///     Приведение типов, описанное в ST.
        /// </summary>
        /// <param name="type">Тип, заданный в ST.</param>
        /// <returns>Данный объект с новым значением.</returns>
        public IExpression ConstCast(IType type)
        {
            // A long payload is narrowed in place to the target's signedness and byte size;
            // newValue is this same instance, and Type is left unchanged. Example: 300 cast to a
            // one-byte unsigned type becomes 44, since an unchecked cast keeps only the low byte
            // (300 - 256).
            if (type.IsIntegral && Obj is long)
            {
                Value newValue = this;
                if (type.IsSigned)
                    switch (type.SizeOf)
                    {
                        case 1:
                            newValue.Obj = (sbyte) (long) (Obj);
                            break;
                        case 2:
                            newValue.Obj = (short) (long) (Obj);
                            break;
                        case 4:
                            newValue.Obj = (int) (long) (Obj);
                            break;
                        default:
                            // преобразование типов не требуется, поскольку тип long является максимально возможным в dotnet
                            break;
                    }
                else
                    switch (type.SizeOf)
                    {
                        case 1:
                            newValue.Obj = (byte) (long) (Obj);
                            break;
                        case 2:
                            newValue.Obj = (ushort) (long) (Obj);
                            break;
                        case 4:
                            newValue.Obj = (uint) (long) (Obj);
                            break;
                        default:
                            // преобразование типов не требуется, поскольку тип long является максимально возможным в dotnet
                            break;
                    }

                return newValue;
            }

            // A double cast to a real of at most four bytes records the target, so Translate wraps
            // the literal in a cast. Wider reals record nothing.
            if (type.IsReal && Obj is double && type.SizeOf <= 4)
            {
                // если тип Real, то при трансляции приводить тип выражения к требуемому
                this.RtConstCastType = type;
            }
            // Every real target, including the case above, retypes this instance and returns it.
            // Other combinations, such as an integral target with a non-long payload, return it
            // unchanged.
            if (type.IsReal)
            {
                var newValue = this;
                newValue.SetType(type);
                return newValue;
            }
            return this;
        }

        public override string ToString()
        {
            // The ST form includes quotes for strings and the DT# prefix for date-times.
            return GetValueStringST(addQuotOrType: true);
        }

        public virtual string GetValueStringST(bool addQuotOrType = true)
        {
            // Strings are quoted only on request and lists print as [a, b]. Both dictionary kinds
            // print as (k:=v, ...), and a DateTime gets the DT# prefix on request. Nested Values
            // print through their own ToString, so nested strings are always quoted.
            switch (Obj)
            {
                case string exS:
                    return addQuotOrType ? $"\"{exS}\"" : exS;
                case List<Value> exL:
                    return $"[{exL.Aggregate(string.Empty, (res, next) => res + next + (next == exL.Last() ? string.Empty : ", "))}]";
                case Dictionary<string, Value> exD:
                    return $"({exD.Aggregate(string.Empty, (res, next) => res + next.Key + ":=" + next.Value + (next.Key == exD.Last().Key ? string.Empty : ", "))})";
                case Dictionary<string, object> exD:
                    return $"({exD.Aggregate(string.Empty, (res, next) => res + next.Key + ":=" + next.Value + (next.Key == exD.Last().Key ? string.Empty : ", "))})";
                case DateTime exD:
                    return (addQuotOrType?"DT#":"") +FormatSTDateTime(exD);
            }
            // Any other payload, such as numbers or booleans, uses its own ToString.
            return Obj.ToString();
        }

        public static string FormatSTDateTime(DateTime dtVal)
        {
            // With zero seconds and milliseconds the seconds field is dropped. Otherwise seconds
            // print with up to four fraction digits, and the F specifier trims trailing zeros.
            return dtVal.Second == 0 && dtVal.Millisecond == 0
                ? dtVal.ToString(@"yyyy-MM-dd-HH:mm")
                : dtVal.ToString(@"yyyy-MM-dd-HH:mm:ss.FFFF");
        }

        public static string FormatSTDate(DateTime dtVal)
        {
            return dtVal.ToString(@"yyyy-MM-dd");
        }

        public static string FormatSTTimeOfDay(TimeSpan dtVal)
        {
            // A tick is 100 ns, so 600000000 ticks is one minute and 10000000 is one second. Whole
            // minutes print as hh:mm, whole seconds as hh:mm:ss, and anything else with up to four
            // fraction digits. Example: 90 s is 900000000 ticks, not a whole minute, so it prints
            // 00:01:30.
            if (dtVal.Ticks % 600000000L == 0)
                return dtVal.ToString(@"hh\:mm");
            if (dtVal.Ticks % 10000000L == 0)
                return dtVal.ToString(@"hh\:mm\:ss");

            return dtVal.ToString(@"hh\:mm\:ss\.FFFF");
        }

        public static string FormatSTTime(TimeSpan time)
        {
            // Builds a duration such as 1d2h0m5s from the largest non-zero unit downward. Once a
            // unit is printed, every smaller unit down to seconds is printed too, even when zero.
            // Example: 1 day, 2 hours and 5 seconds gives 1d2h0m5s.
            var sb = new StringBuilder();
            TimeSpan leftTicks = time;
            if (leftTicks.TotalDays >= 1.0)
            {
                sb.AppendFormat("{0}d", (int)leftTicks.TotalDays);
                leftTicks -= TimeSpan.FromDays((int)leftTicks.TotalDays);
            }
            if (leftTicks.TotalHours >= 1.0 || sb.Length > 0)
            {
                sb.AppendFormat("{0}h", (int)leftTicks.TotalHours);
                leftTicks -= TimeSpan.FromHours((int)leftTicks.TotalHours);
            }
            if (leftTicks.TotalMinutes >= 1.0 || sb.Length > 0)
            {
                sb.AppendFormat("{0}m", (int)leftTicks.TotalMinutes);
                leftTicks -= TimeSpan.FromMinutes((int)leftTicks.TotalMinutes);
            }
            if (leftTicks.TotalSeconds >= 1.0 || sb.Length > 0)
            {
                sb.AppendFormat("{0}s", (int)leftTicks.TotalSeconds);
                leftTicks -= TimeSpan.FromSeconds((int)leftTicks.TotalSeconds);
            }
            // Milliseconds appear only when at least one is left or nothing else was printed. So a
            // zero duration prints 0ms, and sub-millisecond ticks are dropped by the int
            // truncation.
            if (leftTicks.TotalMilliseconds >= 1.0 || sb.Length == 0)
                sb.AppendFormat("{0}ms", (int)leftTicks.TotalMilliseconds);
            return sb.ToString();
        }
    }

    /// <summary>
    /// A value that, when constructed with a name, prints and translates as "self._" followed by
    /// that name instead of its payload.
    /// </summary>
    public class ConstantValue : Value
    {
        private readonly string _constName;
        public ConstantValue(IType typeNameProxy, object value) : base(typeNameProxy, value)
        {
            // With no name, _constName stays empty, so Translate falls back to the plain value.
            _constName = "";
        }

        public ConstantValue(IType typeNameProxy, object value, string constName) : base(typeNameProxy, value)
        {
            _constName = "self._" + constName;
        }

        public override string GetValueStringST(bool addQuotOrType = true)
        {
            // The ST text is the name, so the stored value is never printed here; the
            // constructor without a name prints nothing.
            return _constName;
        }

        public override string Translate()
        {
            // An empty name defers to the base translation, including any pending real cast.
            if (_constName.Length == 0)
                return base.Translate();
            return _constName;
        }
    }
}
