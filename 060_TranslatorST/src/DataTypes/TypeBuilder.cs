/*
 * Resolves a named type lazily, creating it once and caching it. With no specification, the name
 * is taken as a reference to a POU and wrapped as a type. With a specification, the type is
 * created while the parser state tracks the element being resolved. The new type is then named,
 * registered in the current namespace, and dropped from the pending names. Every IType,
 * IDeclaration and equality member forwards to the resolved type, so the first such call triggers
 * resolution.
 */
using System;
using System.Collections.Generic;
using TranslatorST.DataTypes.Specification;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using TranslatorST.Parser;

namespace TranslatorST.DataTypes
{
    [Serializable]
    public class TypeBuilder : ITypeBuilder, IType
    {
        /// <summary>
        /// Caches the resolved type. Once set, it is returned without creating the type again.
        /// </summary>
        private IType _type;
        /// <summary>
        /// Set while the specification is being created, so that a re-entrant call is caught as a
        /// recursive definition.
        /// </summary>
        private bool _gettingDataType;

        /// <summary>
        /// Not serialized, so it is null after deserialization; the null checks in CreateType allow
        /// for that.
        /// </summary>
        [NonSerialized]
        internal BaseParser.ParserStateClass ParserState;

        internal TypeBuilder()
        {
        }

        /// <summary>
        /// Reading this property resolves the type on first use.
        /// </summary>
        private IType Type => _type ?? CreateType();

        public ISpecInit SpecInit { get; set; }

        #region ISpecInit

        public IType CreateType()
        {
            if (_type != null)
            {
                return _type;
            }

            if (SpecInit == null)
            {

                return
                    _type =
                    new PouAsType(new PouName(new List<string> { this.Name }, ParserState));
            }


            if (_gettingDataType)
            {
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.RecursionInDefinition", Name);
            }


            _gettingDataType = true;
            try
            {
                // Popped in the finally block, so the stack of resolving elements stays balanced
                // even when Create throws.
                ParserState?.PushCurrentResolvingElement(Name,
                    Errors.ST.Common.Declaration.Type + " " + Name);
                _type = SpecInit.Create();
            }
            finally
            {
                ParserState?.PopCurrentResolvingElement();
            }

            // The created type takes the builder's name.
            _type.SetName(Name);

            if (ParserState != null)
            {
                // Registered only if the name is absent, so an existing entry is left unchanged.
                if (!ParserState.CurrentNamespace.DefiniteTypes.ContainsKey(Name))
                {
                    ParserState.CurrentNamespace.DefiniteTypes.Add(Name, (DataType) _type);
                }

                ParserState.DefiniteTypeNames.Remove(Name);
            }

            return _type;
        }

        public string Name { get; set; }

        #endregion


        #region IType 

        ITypePrinter IType.TypePrinter => Type.TypePrinter;

        bool IType.IsDerivedFrom(IType type)
        {
            return Type.IsDerivedFrom(type);
        }

        bool IType.IsAssignableFrom(IType type)
        {
            return Type.IsAssignableFrom(type);
        }

        Value IType.CheckValue(Value value)
        {
            return Type.CheckValue(value);
        }

        Value IType.DefaultValue => Type.DefaultValue;

        public bool IsOveritedDefaultValue => Type.IsOveritedDefaultValue;

        /// <summary>
        /// The resolved type's default value and name cannot be changed through the builder.
        /// </summary>
        void IType.SetDefaultValue(Value defaultValue)
        {
            throw new NotSupportedException();
        }

        void IType.SetName(string name)
        {
            throw new NotSupportedException();
        }

        uint IType.TypeHash => Type.TypeHash;

        public DataType CreateChild() => Type.CreateChild();

        public int SizeOf => Type.SizeOf;

        public bool IsIntegral => Type.IsIntegral;

        public bool IsReal => Type.IsReal;

        public bool IsSigned => Type.IsSigned;

        T IType.As<T>()
        {
            // Returns the resolved type when it is a T; otherwise asks the resolved type for its
            // own conversion.
            return Type as T ?? Type.As<T>();
        }

        bool IType.Is<T>()
        {
            return Type is T || Type.Is<T>();
        }

        #endregion


        #region IDeclaration 

        void IDeclaration.CheckDeclare()
        {
            Type.CheckDeclare();
        }

        string IDeclaration.Declare()
        {
            return Type.Declare();
        }
        #endregion

        public object Tag
        {
            get { return Type.Tag; }
            set { Type.Tag = value; }
        }

        #region ISpecInit

        IType ISpecInit.Create()
        {
            return CreateType();
        }


        KeyValuePair<IType, Value> ISpecInit.TryGetTypeAndInit()
        {
            // Only a builder with a specification can answer this; otherwise it throws.
            if (SpecInit != null)
            {
                return SpecInit.TryGetTypeAndInit();
            }

            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Returns the name without resolving the type.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #region Equals

        bool IEquatable<IType>.Equals(IType type)
        {
            return Equals(type);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Any non-null object other than this builder is compared by the resolved type, which
            // forces resolution. GetHashCode uses the same resolved type, so the two stay
            // consistent.
            return obj != null && Type.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }
        #endregion
    }
}
