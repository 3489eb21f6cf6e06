/*
 * A case-insensitive dictionary whose keys can carry alias lists, plus decorators that wrap a type
 * or function declaration together with its start and end source regions. A lookup that misses the
 * real keys falls back to the alias lists and resolves to the key that owns the alias. A
 * decorator's CheckDeclare runs the wrapped declaration's own check and records any
 * SemanticErrorMessage it throws as a SemanticError in ParserState, at the start region. For that
 * reason ParserState must be assigned before checking. Declare writes its output through the
 * global translation settings and returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;

namespace TranslatorST.Auxiliary
{
    /// <summary>
    /// Aliases are matched with List.Contains, which compares strings exactly, so an alias must be
    /// given in the same case to be found.
    /// </summary>
    [Serializable]
    public class KeyWithPseudonymsDictionary<T> : IgnoreKeyCaseDictionary<T>
    {
        public KeyWithPseudonymsDictionary()
        {
        }
        public KeyWithPseudonymsDictionary(Dictionary<string, T> dic) : base(dic)
        {
        }
        public KeyWithPseudonymsDictionary(Dictionary<string, T> dic, Dictionary<string, List<string>> pseudonyms) : base(dic)
        {
            // Goes through the merging setter, so the aliases are added into the initially empty
            // field rather than replacing it.
            Pseudonyms = pseudonyms;
        }
        /// <summary>
        /// Readonly, so assigning Pseudonyms never swaps this map; the setter merges into it
        /// instead.
        /// </summary>
        private readonly Dictionary<string, List<string>> _pseudonyms = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> Pseudonyms
        {
            get
            {
                return _pseudonyms;
            }
            // For a key already present, only aliases not yet in its list are appended: existing
            // [a, b] merged with [b, c] becomes [a, b, c]. A new key stores the caller's list
            // object itself, so later changes to that list show here.
            set
            {
                foreach (var kv in value)
                {
                    List<string> list;
                    if (_pseudonyms.TryGetValue(kv.Key, out list))
                    {
                        var missing = kv.Value.Except(list).ToList();
                        list.AddRange(missing);
                    }
                    else
                    {
                        _pseudonyms.Add(kv.Key, kv.Value);
                    }
                }
            }
        }

        /// <summary>
        /// When BaseContainsKeyInternal does not accept the name, FixKey adjusts it by ref and can
        /// map an alias to its owning key; the adjusted key is what gets returned.
        /// </summary>
        public override string FindKey(string key)
        {
            if (!BaseContainsKeyInternal(ref key))
                FixKey(ref key);
            return key ?? _pseudonyms.FirstOrDefault(pair => pair.Value.Contains(key)).Key;
        }

        protected override void FixKey(ref string key)
        {
            // The incoming name is saved because base.FixKey can overwrite key. If key comes back
            // null, the saved name is searched among the aliases, and the first key whose list
            // holds it wins.
            string key2 = key;
            base.FixKey(ref key);
            if (key == null)
            {
                foreach (var kv in _pseudonyms)
                {
                    if (kv.Value.Contains(key2))
                    {
                        key = kv.Key;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Returns true for a real key per the base check, or for an exact alias match. An alias
        /// hit does not rewrite key to its owning key here.
        /// </summary>
        protected override bool ContainsKeyInternal(ref string key)
        {
            if (base.ContainsKeyInternal(ref key))
                return true;

            foreach (var pseudonyms in _pseudonyms)
            {
                if (pseudonyms.Value.Contains(key))
                    return true;
            }
            return false;
        }
    }

    [Serializable]
    public abstract class DeclarationDecorator : IDeclarationDecorator, IDeclaration
    {
        /// <summary>
        /// Not serialized, so after deserialization it stays null until assigned; the subclasses'
        /// CheckDeclare needs it to report errors.
        /// </summary>
        [NonSerialized]
        protected internal BaseParser.ParserStateClass ParserState;

        public Region StartDeclarationLine { get; set; }

        public Region EndDeclarationLine { get; set; }

        public abstract IDeclaration Declaration { get; set; }

        /// <summary>
        /// Tag is unsupported: both reading and writing throw NotSupportedException.
        /// </summary>
        public object Tag
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public abstract void CheckDeclare();

        public abstract string Declare();

        public abstract string Name { get; }

        public override string ToString()
        {
            return Declaration.ToString();
        }
    }

    [Serializable]
    public class TypeDeclarationDecorator : DeclarationDecorator
    {
        private IType _typeDeclaration;

        public override IDeclaration Declaration
        {
            get { return _typeDeclaration; }
            // The cast makes assigning any IDeclaration that is not an IType fail with
            // InvalidCastException.
            set { _typeDeclaration = (IType)value; }
        }

        public override void CheckDeclare()
        {
            try
            {
                _typeDeclaration.CheckDeclare();
            }
            catch (SemanticErrorMessage exception)
            {
                ParserState.AddError(new TranslatorST.Errors.SemanticError { ErrorMessage = exception.Message, Region = StartDeclarationLine, STCode = _typeDeclaration.Name });
            }
        }

        public override string Declare()
        {
            // The type's declaration text is appended straight to the current code generator's
            // file structure, so callers get nothing to place inline.
            Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append(_typeDeclaration.Declare());
            return String.Empty;
        }

        public override string Name
        {
            get { return _typeDeclaration.Name; }
        }
    }

    [Serializable]
    public class FuncDeclarationDecorator : DeclarationDecorator
    {
        public Function Function { get; set; }
        public override IDeclaration Declaration
        {
            get { return Function; }
            // The cast makes assigning any IDeclaration that is not a Function fail with
            // InvalidCastException.
            set { Function = (Function)value; }
        }

        public override void CheckDeclare()
        {
            try
            {
                Function.CheckDeclare();
            }
            catch (SemanticErrorMessage exception)
            {
                ParserState.AddError(new TranslatorST.Errors.SemanticError { ErrorMessage = exception.Message, Region = StartDeclarationLine, STCode = Function.Name });
            }
        }

        public override string Declare()
        {
            // The function printer receives the line numbers of the declaration's start and end
            // regions.
            Settings.GetTranslationSettings.FunctionPrinter.DeclareFunction(Function,
                                                                            StartDeclarationLine.Line,
                                                                            EndDeclarationLine.Line);
            return String.Empty;
        }

        public override string Name
        {
            get { return Function.Name; }
        }
    }
}
