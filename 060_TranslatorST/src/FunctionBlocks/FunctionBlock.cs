/*
 * Represents a user-defined function block as a type in the ST translator. It holds the block's
 * variables in separate dictionaries by section, plus its body statement, and it acts as its own
 * IType and type printer. The named constructor registers the block in the current namespace's
 * DefiniteFunctionBlocks. If the name is already taken, it stores a semantic error that is thrown
 * later. CheckDeclare then checks every variable section and the body inside a pushed
 * resolving-element scope. Equality and hashing go by Name, printing is delegated to the
 * FunctionBlockPrinter from translation settings, and CheckValue validates a structured value
 * against the input parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.Specification;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using static TranslatorST.Errors.ST.Common;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.SFC;
using TranslatorST.Statement;
using TranslatorST.Var;
using Visibility = TranslatorST.Parser.BaseParser.Visibility;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class FunctionBlock : IType, ISpecInit, IDeclaration, IEquatable<IType>, ITypePrinter, IFunctionBlock
    {
        /// <summary>
        /// Marked NonSerialized, so binary serialization does not carry it. GlobalVars,
        /// CheckDeclare and AsNameSpace all need it set.
        /// </summary>
        [NonSerialized]
        protected ParserStateClass ParserState;
        /// <summary>
        /// Set only by the named constructor when the name is a duplicate. It is thrown at the end
        /// of CheckDeclare rather than at construction.
        /// </summary>
        [NonSerialized]
        protected SemanticErrorMessage SemanticErrorMessage;

        /// <summary>
        /// Creates every variable section empty, so later code never has to null-check them.
        /// InputParams is the only section built as a KeyWithPseudonymsDictionary.
        /// </summary>
        public FunctionBlock()
        {
            InputParams = new KeyWithPseudonymsDictionary<IVar>();
            OutputParams = new IgnoreKeyCaseDictionary<IVar>();
            InputOutputParams = new IgnoreKeyCaseDictionary<IVar>();
            TempVars = new IgnoreKeyCaseDictionary<IVar>();
            IncomplLocatedVars = new IgnoreKeyCaseDictionary<IVar>();
            LocalVars = new IgnoreKeyCaseDictionary<IVar>();
            ExternalVars = new IgnoreKeyCaseDictionary<IVar>();
            Params = new List<IVar>();
        }

        /// <summary>
        /// Calls this() first so the dictionaries exist before registration. On a duplicate name
        /// this instance is not added, and the block registered first stays in the namespace.
        /// </summary>
        public FunctionBlock(string name, Statement.Statement fucntionBlockBody, ParserStateClass parserState)
            : this()
        {
            Name = name;
            FunctionBlockBody = fucntionBlockBody;
            ParserState = parserState;

            if (ParserState.CurrentNamespace.DefiniteFunctionBlocks.ContainsKey(Name))
                SemanticErrorMessage = new SemanticErrorMessage(null, null, "ST.SemanticError.FunctionBlockTypeAlreadyDefined", new string[] { Name });
            else ParserState.CurrentNamespace.DefiniteFunctionBlocks.Add(Name, this);
        }

        #region Description

        public string TypeKind
        {
            // Reports the runtime class name, so a derived class reports its own name.
            get { return GetType().Name; }
        }

        public string Name { get; protected internal set; }

        public string TranslitedName
        {
            get
            {
                // A null Name gives an empty string and is never passed to the transliterator.
                if (Name != null)
                {
                    return AlvaVio.Library.LanguageService.Transliter.TransliteIdent(Name);
                }
                return "";
            }
        }

        [JsonIgnore]
        public IgnoreKeyCaseDictionary<IVar> InputParams { get; protected internal set; }
        [JsonIgnore]
        public IgnoreKeyCaseDictionary<IVar> OutputParams { get; protected internal set; }
        [JsonIgnore]
        public IgnoreKeyCaseDictionary<IVar> InputOutputParams { get; }
        [JsonIgnore]
        public IgnoreKeyCaseDictionary<IVar> TempVars { get; }
        [JsonIgnore]
        public IgnoreKeyCaseDictionary<IVar> IncomplLocatedVars { get; }
        [JsonIgnore]
        public IgnoreKeyCaseDictionary<IVar> LocalVars { get; }
        [JsonIgnore]
        public IgnoreKeyCaseDictionary<IVar> ExternalVars { get; }

        private ParameterManager _parameterManager;
        private NameSpace.NameSpace _asNameSpace;
        [JsonIgnore]
        public List<IVar> Params { get; set; }
        [JsonIgnore]
        public ParameterManager ParameterManager
        {
            // Built on first access over only the input, output and in-out sections, then cached.
            // Temp, local and external variables are not part of it.
            get { return _parameterManager ?? (_parameterManager = new ParameterManager(InputParams, OutputParams, InputOutputParams)); }
        }
        public IEnumerable<IVar> GetAllVars()
        {
            // Union drops duplicates and is evaluated lazily, so the result reflects the
            // dictionaries at enumeration time. Temp and external variables are excluded.
            return
                InputParams.Values
                    .Union(OutputParams.Values)
                    .Union(InputOutputParams.Values)
                    .Union(IncomplLocatedVars.Values)
                    .Union(LocalVars.Values);
        }

        [JsonIgnore]
        public IgnoreKeyCaseDictionary<Var.Var> GlobalVars { get { return ParserState.GlobalVars; } }

        /// <summary>
        /// May be null; CheckDeclare skips the body in that case.
        /// </summary>
        [JsonIgnore]
        public Statement.Statement FunctionBlockBody { get; protected set; }

        #endregion

        #region ISpecInit

        IType ISpecInit.Create()
        {
            // The block is its own type, so no new instance is created.
            return this;
        }

        KeyValuePair<IType, Value> ISpecInit.TryGetTypeAndInit()
        {
            // A function block has no initializer, so the pair carries a null Value.
            return new KeyValuePair<IType, Value>(this, null);
        }

        #endregion

        #region IType

        [JsonIgnore]
        public Value DefaultValue
        {
            get
            {
                // Returns a new empty member dictionary on each access, so callers never share one
                // default.
                return new Value(this, new IgnoreKeyCaseDictionary<Value>());
            }
        }

        [JsonIgnore]
        public bool IsOveritedDefaultValue
        {
            // The default cannot be overridden: this is always false and SetDefaultValue throws.
            get { return false; }
        }

        public void SetDefaultValue(Value defaultValue)
        {
            throw new NotSupportedException();
        }

        public virtual void SetName(string name)
        {
            Name = name;
        }

        public bool IsDerivedFrom(IType type)
        {
            if (type == null)
            {
                return false;
            }

            // Only a function block whose Name matches exactly, with case, counts as derived.
            return type.Is<FunctionBlock>()
                && type.Name == Name;
        }

        public bool IsAssignableFrom(IType type)
        {
            // Assignability equals derivation, so two distinct function block types never convert
            // into each other.
            return IsDerivedFrom(type);
        }

        [JsonIgnore]
        public ITypePrinter TypePrinter
        {
            get { return this; }
        }

        [JsonIgnore]
        public virtual IStaticFunctionBlockPrinter FunctionBlockPrinter
        {
            // Every block shares the printer from global translation settings unless a derived
            // class overrides this.
            get { return Settings.GetTranslationSettings.FunctionBlockPrinter; }
        }

        /// <summary>
        /// These traits are fixed: a function block reports no size or hash and is never numeric.
        /// </summary>
        [JsonIgnore]
        public int SizeOf { get { return 0; } }

        [JsonIgnore]
        public bool IsIntegral { get { return false; } }

        [JsonIgnore]
        public bool IsReal { get { return false; } }

        [JsonIgnore]
        public bool IsSigned { get { return false; } }
        public uint TypeHash { get { return 0; } }

        protected virtual string DisplayFull
        {
            get
            {
                var result = new System.Text.StringBuilder();
                // Lists only the entries in Params, one "Access Name:Type:=Init" per line, between
                // the begin and end lexemes. Variables held only in the section dictionaries are
                // not shown.
                result.Append(FixedLexeme.FunctionBlock + " " + Name);

                foreach (IVar attr in Params)
                {
                    result.AppendLine(attr.Access + " " + attr.Name + ":" + attr.Type + ":=" + attr.Init);
                }

                result.AppendLine(FixedLexeme.EndFunctionBlock.ToString());

                return result.ToString();
            }
        }

        #endregion

        #region ITypePrinter

        string ITypePrinter.FullTypeName
        {
            // Uses the plain Name, not TranslitedName.
            get { return Name; }
        }

        string ITypePrinter.DeclareType()
        {
            // This and the next three members only forward to FunctionBlockPrinter, passing this
            // block.
            return FunctionBlockPrinter.DeclareType(this);
        }

        public string CastExpression(Expression.IExpression expression)
        {
            return FunctionBlockPrinter.CastExpression(this, expression);
        }

        string ITypePrinter.TranslatedType()
        {
            return FunctionBlockPrinter.TranslatedType(this);
        }

        string ITypePrinter.TranslateValue(object o)
        {
            return FunctionBlockPrinter.TranslateValue(this, o);
        }

        #endregion IТypePrinter


        public virtual void CheckDeclare()
        {
            try
            {
                // The pushed kind is Program when this instance is a Program and FunctionBlock
                // otherwise. The finally block pops it even when a check throws, so the push and
                // pop stay balanced.
                ParserState.PushCurrentResolvingElement(Name, this is Program ? Declaration.Program : Declaration.FunctionBlock);
                // Visibility is set before any variable is checked, so every check runs under this
                // block's visibility.
                SetVisibility();
                foreach (IVar var in ExternalVars.Values)
                {
                    var.CheckDeclare();
                }
                foreach (IVar var in IncomplLocatedVars.Values)
                {
                    var.CheckDeclare();
                }
                foreach (IVar var in InputOutputParams.Values)
                {
                    var.CheckDeclare();
                }
                foreach (IVar var in InputParams.Values)
                {
                    var.CheckDeclare();
                }
                foreach (IVar var in LocalVars.Values)
                {
                    var.CheckDeclare();
                }
                foreach (IVar var in OutputParams.Values)
                {
                    var.CheckDeclare();
                }
                foreach (IVar var in TempVars.Values)
                {
                    var.CheckDeclare();
                }
                if (FunctionBlockBody != null)
                {
                    // The body is first bound to this block through Declare and only then checked.
                    FunctionBlockBody.Declare(this);
                    FunctionBlockBody.CheckDeclare();
                }
                // The duplicate-name error is raised last, so exceptions from the variables or the
                // body surface first.
                if (SemanticErrorMessage != null) throw SemanticErrorMessage;
            }
            finally
            {
                ParserState.PopCurrentResolvingElement();
            }
        }

        protected virtual void SetVisibility()
        {
            // Derived classes can override this to choose a different visibility.
            ParserState.SetVisibility(Visibility.FB);
        }

        string IDeclaration.Declare()
        {
            // Goes through TypePrinter, which is this block itself, so the result equals the
            // printer's DeclareType.
            return TypePrinter.DeclareType();
        }

        #region IDeclaration

        [JsonIgnore]
        public object Tag { get; set; }

        /// <summary>
        /// While Tag is null this returns null and caches nothing. Once a namespace is created it
        /// is kept, so later changes to Tag do not affect it.
        /// </summary>
        [JsonIgnore]
        public NameSpace.NameSpace AsNameSpace { get { return _asNameSpace ?? (_asNameSpace = Tag == null ? null : new NameSpace.NameSpace { ParserState = ParserState, ID = Tag }); } }


        [JsonIgnore]                
        public List<SFCStatement> SFCStatements = new List<SFCStatement>();

        /// <summary>
        /// Writing this field directly bypasses the property setter and adds no parameters.
        /// </summary>
        public string _declarationPragma;

        public string DeclarationPragma
        {
            get { return _declarationPragma; }
            set
            {
                _declarationPragma = value;
                // A null value only clears the field and does not remove parameters added earlier.
                if (_declarationPragma == null) return;
                if (_declarationPragma.Contains("HAS_ITEM_ID"))
                {
                    InputParams.Add(StandartFunction.VarItemId.Name, StandartFunction.VarItemId);
                    Params.Add(StandartFunction.VarItemId);
                }
                if (_declarationPragma.Contains("HAS_OBJECT_ID"))
                {
                    InputParams.Add(StandartFunction.VarObjectId.Name, StandartFunction.VarObjectId);
                    Params.Add(StandartFunction.VarObjectId);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always returns null.
        /// </summary>
        public DataType CreateChild() { return null; }

        /// <summary>
        /// Приводит тип к определённому классу. Если приведение невозможно - вернет null.
        /// </summary>
        /// <typeparam name="T">Класс, к которому нужно привести тип</typeparam>
        public virtual T As<T>() where T : class
        {
            return this as T;
        }

        /// <summary>
        /// Проверяет является ли тип определённым классом.
        /// </summary>
        /// <typeparam name="T">Класс, на принадлежность к которому нужно проверить.</typeparam>
        public virtual bool Is<T>() where T : class
        {
            return this is T;
        }

        #endregion


        public virtual Value CheckValue(Value value)
        {
            var curValues = new Dictionary<string, Value>();

            if (value != null)
            {
                // Any object that is not a Dictionary<string, Value> is rejected here, before the
                // try. That error therefore has no member path attached.
                var values = value.Obj as Dictionary<string, Value>;
                if (values == null)
                {
                    throw new IllegalValueOfType(this, value, null, null);
                }

                foreach (var variable in values)
                {
                    try
                    {
                        // Example for block "T" with input "PT": the value {"PT": v, "EN": x}
                        // yields {"PT": checked v}. EN and ENO are accepted in any letter case but
                        // dropped, and a key such as "Q" fails with path "T.Q".
                        if (InputParams.ContainsKey(variable.Key))
                        { 
                            curValues.Add(variable.Key, InputParams[variable.Key].CheckOp().CheckValue(variable.Value));
                        }
                        else if (!string.Equals(variable.Key, "EN", StringComparison.OrdinalIgnoreCase)
                                 && !string.Equals(variable.Key, "ENO", StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IllegalValueOfType(this, value, null, null);
                        }
                    }
                    catch (IllegalValueOfType ex)
                    {
                        // Keeps the failing type and value but replaces the location with this
                        // block's name and key. When blocks are nested, the outermost key
                        // therefore wins.
                        throw new IllegalValueOfType(ex.Type, ex.Value, Name + "." + variable.Key, Tag);
                    }
                }
            }

            // A null input also lands here and yields a value with an empty member dictionary.
            return new Value(this, curValues);
        }

        #region Object

        public static Boolean operator ==(FunctionBlock fb, IType type)
        {
            // Object.Equals gives true for two nulls and false for one null, and otherwise calls
            // Equals on fb.
            return Object.Equals(fb, type);
        }

        public static Boolean operator !=(FunctionBlock fb, IType type)
        {
            return !(fb == type);
        }

        /// <summary>
        /// Two blocks are equal when they share a non-null Name, compared case-sensitively. The
        /// same instance is equal to itself even when its Name is null.
        /// </summary>
        public override Boolean Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            var type = obj as IType;
            if (type == null) return false;
            // Uses As rather than a cast, so any IType whose As override yields a FunctionBlock
            // can compare equal.
            var type2 = type.As<FunctionBlock>();
            if (type2 == null) return false;


            return type2.Name == Name && Name != null;
        }

        Boolean IEquatable<IType>.Equals(IType type)
        {
            return Equals(type);
        }

        public override Int32 GetHashCode()
        {
            // The hash matches Equals by using Name. Because SetName can change Name, renaming a
            // block already stored as a hash key changes its hash.
            if (Name == null) return 0;
            else return Name.GetHashCode();
        }

        public override String ToString()
        {
            // Shows "<null>" for an unnamed block.
            return Name != null ? Name : "<null>";
        }
        #endregion
    }
}
