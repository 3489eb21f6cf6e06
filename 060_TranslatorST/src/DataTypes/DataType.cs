/*
 * Provides the abstract base for translator data types, which link through Parent toward an
 * ElementaryType. Constructors store the name and parent, inherit the parent's default value when
 * none is given, and then resolve ElementaryParent by walking that chain. Equality and hashing use
 * Name alone, so two different instances with the same non-null name compare equal, and both
 * derivation checks and size lookup depend on that. Size and the integral, real and signed flags
 * are computed once, on first read, and then cached. Printing calls arrive through explicit
 * ITypePrinter members and are passed on to protected abstract members that subclasses implement.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library.Helpers;
using Newtonsoft.Json;
using TranslatorST.DataTypes.Specification;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes
{
    [Serializable]
    public abstract class DataType : ITypePrinter, IType, ISpecInit, IDeclaration, IEquatable<IType>
    {
        /// <summary>
        /// False until CheckProperties has filled the four cached fields below; each property
        /// getter checks it before returning a cached value.
        /// </summary>
        protected bool _PropertiesDefined = false;
        protected int _SizeOf;
        protected bool _IsIntegral;
        protected bool _IsReal;
        /// <summary>
        /// Public but excluded from JSON; callers should read IsSigned, which fills the value
        /// lazily.
        /// </summary>
        [JsonIgnore]
        public bool _IsSigned;

        public abstract Value CheckValue(Value value);

        /// <summary>
        /// Формирует строку объявления типа.
        /// </summary>
        /// <returns>Строку, представляющую тип.</returns>
        protected abstract string DeclareType();

        /// <summary>
        /// Возвращает строку явного преобразования типа для вырожения
        /// <paramref name="expression"/> в данный.
        /// </summary>
        /// <param name="expression">Выражение, которое будет приводиться к
        /// текущему типу.</param>
        /// <returns>Строка приведения выражения к типу.</returns>
        protected abstract string CastExpression(IExpression expression);

        protected abstract string TranslatedType();

        /// <summary>
        /// Возвращает трансформированную строку представления вставляемого значения.
        /// Например, используется для дат, где в библиотеку необходимо вставлять дату,
        /// переведённую в количество секунд и т.п.
        /// Другой пример - добавление обрамляющих символов для
        /// STRING, WSTRING, TIME и других типов.
        /// </summary>
        /// <param name="o">Строковое представление вставляемого значения.</param>
        /// <returns>Трансформированная строка значения.</returns>
        protected abstract string TranslateValue(object o);

        public abstract DataType CreateChild();

        protected DataType(string name, DataType parent) : this(name, parent, null)
        {
        }

        /// <summary>
        /// An explicit defaultValue is stored without passing through CheckValue, unlike
        /// SetDefaultValue.
        /// </summary>
        protected DataType(string name, DataType parent, Value defaultValue)
        {
            Name = name;
            Parent = parent;

            // The inherited default is rewrapped with this type, so the child's DefaultValue
            // reports the child type while keeping the parent's underlying Obj.
            if (defaultValue == null && parent != null && parent.DefaultValue != null)
            {
                DefaultValue = new Value(this, parent.DefaultValue.Obj);
            }
            else
            {
                DefaultValue = defaultValue;
            }
            // Must come after Parent is assigned, because GetElementaryParent reads Parent.
            ElementaryParent = GetElementaryParent();

            _PropertiesDefined = false;
        }

        public string Name { get; protected set; }
        public String TranslitedName
        {
            get
            {
                // A null name yields an empty string rather than a transliteration.
                if (Name != null)
                {
                    return AlvaVio.Library.LanguageService.Transliter.TransliteIdent(Name);
                }

                return "";
            }
        }

        public void SetName(string name)
        {
            Name = name;
        }

        [JsonIgnore]
        public DataType Parent { get; protected set; }
        [JsonIgnore]
        public ElementaryType ElementaryParent { get; protected set; }

        /// <summary>
        /// Returns this type, its direct parent, or recurses upward. A non-elementary type needs a
        /// Parent chain that ends in an ElementaryType; a null Parent reached here throws
        /// NullReferenceException.
        /// </summary>
        protected ElementaryType GetElementaryParent()
        {
            if (this is ElementaryType type)
            {
                return type;
            }

            if (Parent is ElementaryType type1)
            {
                return type1;
            }

            return Parent.GetElementaryParent();
        }
        
        [JsonIgnore]
        public Value DefaultValue { get; protected set; }

        public void SetDefaultValue(Value defaultValue)
        {
            // Null is rejected up front; the value is then validated by CheckValue, and its Obj is
            // rewrapped with this type before being stored.
            if (defaultValue == null)
            {
                throw new ArgumentNullException(nameof(defaultValue));
            }

            // Records that the default was set explicitly rather than inherited or passed to the
            // constructor.
            IsOveritedDefaultValue = true;
            DefaultValue = new Value(this, CheckValue(defaultValue).Obj);
        }

        public bool IsOveritedDefaultValue { get; protected set; }

        /// <summary>
        /// Если метод возвращает <c>true</c>, то этот тип и type можно
        /// присвоить друг другу без приведения типа.
        /// </summary>
        public virtual bool IsAssignableFrom(DataType type)
        {
            // In the base class, assignability is the same as derivation: the argument must be
            // this type or one of its ancestors.
            return IsDerivedFrom(type);
        }

        public bool IsAssignableFrom(IType type)
        {
            if (type == null)
            {
                return false;
            }

            // An IType that does not resolve to a DataType is never assignable.
            var localType = type.As<DataType>();
            return localType != null && IsAssignableFrom(localType);
        }

        /// <summary>
        /// Если метод возвращает <c>true</c>, то значение любого сконструированного
        /// типа type можно присвоить переменной данного типа без приведения типа.
        /// </summary>
        public bool IsDerivedFrom(IType type)
        {
            if (type == null)
            {
                return false;
            }

            var localType = type.As<DataType>();
            return localType != null && IsDerivedFrom(localType);
        }

        public virtual bool IsDerivedFrom(DataType type)
        {
            // Equality is by name, so the walk up the chain stops at the first ancestor with the
            // same name. Example: with X -> INT -> ANY_INT, X.IsDerivedFrom(ANY_INT) compares X,
            // then INT, then ANY_INT and returns true.
            if (this == type)
            {
                return true;
            }

            if (Parent == null)
            {
                return false;
            }

            return Parent.IsDerivedFrom(type);
        }

        public virtual uint TypeHash => 0;

        public static bool operator ==(DataType dt1, DataType dt2)
        {
            // The static object.Equals treats two nulls as equal and a single null as unequal, and
            // otherwise calls the overridden Equals.
            return Equals(dt1, dt2);
        }

        public static bool operator !=(DataType dt1, DataType dt2)
        {
            return !(dt1 == dt2);
        }

        bool IEquatable<IType>.Equals(IType type)
        {
            return Equals(type);
        }

        public override bool Equals(object obj)
        {
            if ((object)this == obj)
            {
                return true;
            }
            if (!(obj is IType))
            {
                return false;
            }
            var dt = ((IType)obj).As<DataType>();
            if (dt==null)
            {
                return false;
            }

            // Instances without a name are equal only to themselves, which the reference check
            // above already handles.
            return dt.Name == Name && Name != null;
        }

        public override int GetHashCode()
        {
            // Matches Equals: named types hash by name, and unnamed ones fall back to the
            // reference-based hash.
            if (Name != null)
            {
                return Name.GetHashCode();
            }
            return base.GetHashCode();
        }

        public void CheckDeclare()
        {
        }

        public string Declare()
        {
            // TypePrinter is this object, so the call ends in the subclass's DeclareType.
            return TypePrinter.DeclareType();
        }

        [JsonIgnore]
        public object Tag
        {
            get;
            set;
        }

        [JsonIgnore]
        public ITypePrinter TypePrinter => this;

        public virtual string DisplayShort
        {
            get { return Name; }
        }

        public virtual string FullTypeName
        {
            get
            {
                return Name;
            }
        }

        string ITypePrinter.DeclareType()
        {
            return DeclareType();
        }

        string ITypePrinter.CastExpression(IExpression expression)
        {
            return CastExpression(expression);
        }

        string ITypePrinter.TranslatedType()
        {
            return TranslatedType();
        }

        string ITypePrinter.TranslateValue(object o)
        {
            return TranslateValue(o);
        }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }

        IType ISpecInit.Create()
        {
            return this;
        }

        KeyValuePair<IType, Value> ISpecInit.TryGetTypeAndInit()
        {
            // The value half of the pair may be null when no default was given or inherited.
            return new KeyValuePair<IType, Value>(this, DefaultValue);
        }

        [JsonIgnore]
        public int SizeOf
        {
            get
            {
                if (!_PropertiesDefined)
                {
                    CheckProperties();
                }
                return _SizeOf;
            }
        }

        [JsonIgnore]
        public bool IsIntegral
        {
            get
            {
                if (!_PropertiesDefined)
                {
                    CheckProperties();
                }
                return _IsIntegral;
            }
        }

        [JsonIgnore]
        public bool IsReal
        {
            get
            {
                if (!_PropertiesDefined)
                {
                    CheckProperties();
                }
                return _IsReal;
            }
        }

        [JsonIgnore]
        public bool IsSigned
        {
            get
            {
                if (!_PropertiesDefined)
                {
                    CheckProperties();
                }
                return _IsSigned;
            }
        }

        protected void CheckProperties()
        {
            // These comparisons use name equality, so a separately named type derived from INT
            // matches none of them and falls into the 8-byte branch.
            if (this == ElementaryType.BYTE || this == ElementaryType.SINT || this == ElementaryType.USINT)
            {
                _SizeOf = 1;
            }
            else if (this == ElementaryType.WORD || this == ElementaryType.INT || this == ElementaryType.UINT)
            {
                _SizeOf = 2;
            }
            else if (this == ElementaryType.DWORD || this == ElementaryType.DINT || this == ElementaryType.REAL ||
                     this == ElementaryType.UDINT)
            {
                _SizeOf = 4;
            }
            else
            {
                _SizeOf = 8;
            }

            // Flags are reset before classification, so a type that matches no branch has all
            // three false.
            _IsIntegral = _IsReal = _IsSigned = false;
            // The LINT test comes first. Only that branch sets the signed flag, and the ANY_INT
            // and ANY_BIT branch sets integral alone.
            if (IsDerivedFrom(ElementaryType.LINT))
            {
                _IsSigned = _IsIntegral = true;
            }
            else if (IsDerivedFrom(ElementaryType.ANY_INT) || IsDerivedFrom(ElementaryType.ANY_BIT))
            {
                _IsIntegral = true;
            }
            else if (IsDerivedFrom(ElementaryType.ANY_REAL))
            {
                _IsReal = true;
            }

            // Set last, so a recursive read during classification would run the check again rather
            // than return partial values.
            _PropertiesDefined = true;
        }

        /// <summary>
        /// Virtual, so a subclass can present itself as another type, for example one it wraps;
        /// Equals and IsAssignableFrom resolve their arguments through this method.
        /// </summary>
        public virtual T As<T>() where T : class
        {
            return this as T;
        }

        public virtual bool Is<T>() where T : class
        {
            return this is T;
        }

        public string TypeKind
        {
            // Reports the runtime class name of the concrete subclass, not the ST type name held
            // in Name.
            get { return GetType().Name; }
        }
    }
}
