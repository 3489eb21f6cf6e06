/*
 * Provides case-insensitive tables of function blocks, types, global variables, programs,
 * functions and nested namespaces, plus the parsed units linked into them. GetPou looks a name up
 * locally first. If no declaration of the requested kind is found, it asks the resolver, which can
 * copy a whole parsed unit's declarations into the tables or create a nested namespace keyed by
 * the resolver's tag. ExtendNameSpace and ExtendParser merge other contents into the tables, and
 * ExtendParser records clashes as semantic errors in ParserState. Translate walks linked parsers
 * and nested namespaces with shared sets, so each linked parser goes to the code generator once
 * per run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using AlvaVio.Library.LanguageService;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using static TranslatorST.Errors.ST;
using TranslatorST.FunctionBlocks;
using TranslatorST.Parser;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Var;

namespace TranslatorST.NameSpace
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [Serializable]
    public class NameSpace
    {
        /// <summary>
        /// Not serialized. Equals, GetHashCode and ToString all depend on it.
        /// </summary>
        [NonSerialized] private object _iD;

        /// <summary>
        ///     Поле для проверки POU на коллизию
        /// </summary>
        [NonSerialized] internal ParserStateClass ParserState;

        /// <summary>
        ///     Множество связей с распарсенными 
        /// </summary>
        private List<ParserInternalForm> _linkedParsers;

        /// <summary>
        /// When unset, the Resolver property falls back to the parser state's resolver.
        /// </summary>
        private IResolver _resolver;

        public readonly IgnoreKeyCaseDictionary<FunctionBlock> DefiniteFunctionBlocks = new IgnoreKeyCaseDictionary<FunctionBlock>();
        public IgnoreKeyCaseDictionary<DataType> DefiniteTypes = new IgnoreKeyCaseDictionary<DataType>();
        public IgnoreKeyCaseDictionary<Var.Var> GlobalVars = new IgnoreKeyCaseDictionary<Var.Var>();

        public readonly IgnoreKeyCaseDictionary<Program> DefinitePrograms = new IgnoreKeyCaseDictionary<Program>();
        public readonly IgnoreKeyCaseDictionary<Function> DefiniteFunctions = new IgnoreKeyCaseDictionary<Function>();
        public readonly IgnoreKeyCaseDictionary<NameSpace> DefiniteNameSpaces = new IgnoreKeyCaseDictionary<NameSpace>();

        /// <summary>
        ///     Идентификатор NameSpace. Если POU состоит из одного модуля, то NameSpace будет равен null
        /// </summary>
        public object ID
        {
            get { return _iD; }
            set { _iD = value; }
        }

        /// <summary>
        ///     Связи с распарсенными POU. Используется при связывании.
        /// </summary>
        public List<ParserInternalForm> LinkedParsers
        {
            // Created on first access, so callers never see null.
            get { return _linkedParsers ?? (_linkedParsers = new List<ParserInternalForm>()); }
        }

        /// <summary>
        ///     Расширить пространство имен другим
        /// </summary>
        /// <param name="nameSpace">Расширитель пространства имен</param>
        public void ExtendNameSpace(NameSpace nameSpace)
        {
            // Merging keeps the first entry: keys already present are kept without any error.
            // Nested namespaces sharing a key are merged recursively rather than replaced.
            foreach (ParserInternalForm linkedParser in nameSpace.LinkedParsers)
                if (!LinkedParsers.Contains(linkedParser))
                    LinkedParsers.Add(linkedParser);

            foreach (var definiteFunctionBlock in nameSpace.DefiniteFunctionBlocks)
                if (!DefiniteFunctionBlocks.ContainsKey(definiteFunctionBlock.Key))
                    DefiniteFunctionBlocks.Add(definiteFunctionBlock.Key, definiteFunctionBlock.Value);

            foreach (var definiteFunction in nameSpace.DefiniteFunctions)
                if (!DefiniteFunctions.ContainsKey(definiteFunction.Key))
                    DefiniteFunctions.Add(definiteFunction.Key, definiteFunction.Value);

            foreach (var definiteProgram in nameSpace.DefinitePrograms)
                if (!DefinitePrograms.ContainsKey(definiteProgram.Key))
                    DefinitePrograms.Add(definiteProgram.Key, definiteProgram.Value);

            foreach (var definiteType in nameSpace.DefiniteTypes)
                if (!DefiniteTypes.ContainsKey(definiteType.Key))
                    DefiniteTypes.Add(definiteType.Key, definiteType.Value);

            foreach (var globalVar in nameSpace.GlobalVars)
                if (!GlobalVars.ContainsKey(globalVar.Key))
                    GlobalVars.Add(globalVar.Key, globalVar.Value);

            foreach (var foundedNameSpace in nameSpace.DefiniteNameSpaces)
                if (!DefiniteNameSpaces.ContainsKey(foundedNameSpace.Key))
                    DefiniteNameSpaces.Add(foundedNameSpace.Key, foundedNameSpace.Value);
                else
                    DefiniteNameSpaces[foundedNameSpace.Key].ExtendNameSpace(foundedNameSpace.Value);
        }

        /// <summary>
        ///     Расширение пространства имен другим парсером
        /// </summary>
        /// <param name="parser">Расширитель пространства имен</param>
        public void ExtendParser(ParserInternalForm parser)
        {
            // A null parser is ignored. A key already bound to the same object is skipped
            // silently, so extending twice with the same parser adds nothing and reports nothing.
            // A key bound to a different object is reported and the existing entry is kept.
            if (parser == null) return;

            foreach (var definiteFunctionBlock in parser.DefiniteFunctionBlocks)
                if (DefiniteFunctionBlocks.ContainsKey(definiteFunctionBlock.Key))
                {
                    // Если FB уже существует и они хоть и равны, но не одинаковы - ошибка
                    if (definiteFunctionBlock.Value != DefiniteFunctionBlocks[definiteFunctionBlock.Key])
                        ReportError(Common.FunctionBlock, definiteFunctionBlock.Key);
                }
                else DefiniteFunctionBlocks.Add(definiteFunctionBlock.Key, definiteFunctionBlock.Value);

            foreach (var definiteFunction in parser.DefiniteFunctions)
                if (DefiniteFunctions.ContainsKey(definiteFunction.Key))
                {
                    // Если функция уже существует и они равны, но не одинаковы - ошибка
                    if (!ReferenceEquals(definiteFunction.Value, DefiniteFunctions[definiteFunction.Key]))
                        ReportError(Common.Function, definiteFunction.Key);
                }
                else DefiniteFunctions.Add(definiteFunction.Key, definiteFunction.Value);

            foreach (var definiteProgram in parser.DefinitePrograms)
                if (DefinitePrograms.ContainsKey(definiteProgram.Key))
                {
                    // Если програма уже существует и они равны, но не одинаковы - ошибка
                    if (definiteProgram.Value != DefinitePrograms[definiteProgram.Key])
                        ReportError(Common.Program, definiteProgram.Key);
                }
                else DefinitePrograms.Add(definiteProgram.Key, definiteProgram.Value);

            foreach (var definiteType in parser.DefiniteTypes)
                if (DefiniteTypes.ContainsKey(definiteType.Key))
                {
                    // Если тип уже существует и они равны, но не одинаковы - ошибка
                    if (definiteType.Value != DefiniteTypes[definiteType.Key])
                        ReportError(Common.Type, definiteType.Key);
                }
                else DefiniteTypes.Add(definiteType.Key, definiteType.Value);

            foreach (var globalVar in parser.GlobalVars)
                if (GlobalVars.ContainsKey(globalVar.Key))
                {
                    // Если переменная уже существует и они равны, но не одинаковы - ошибка
                    if (!ReferenceEquals(globalVar.Value, GlobalVars[globalVar.Key]))
                        ReportError(Common.GlobalVar, globalVar.Key);
                }
                else GlobalVars.Add(globalVar.Key, globalVar.Value);
        }

        /// <summary>
        /// Builds the message from the localized "ST.LinkingError.AlreadyDefined" template, filled
        /// with the kind and the name, for example "Function Foo".
        /// </summary>
        private void ReportError(string what, string name)
        {
            ReportError(
                new SemanticError
                {
                    ErrorMessage = string.Format(LanguageService.GetString("ST.LinkingError.AlreadyDefined"), what + " " + name)
                });
        }

        private void ReportError(SemanticError se)
        {
            // With no ParserState the error is dropped silently.
            if (ParserState != null) ParserState.ParserErrors.Add(se);
        }

        public IResolver Resolver
        {
            // An explicitly set resolver wins. Otherwise the parser state's resolver is used, and
            // the result is null when neither exists.
            get => _resolver ?? ParserState?.Resolver;
            internal set => _resolver = value;
        }

        /// <summary>
        /// Attempts get Pou declaration by given name
        /// </summary>
        /// <typeparam name="TPreferable">Either exact declaration item type or NameSpace</typeparam>
        /// <param name="name">Pou (Structure, global var etc) name</param>
        /// <returns></returns>
        /// <exception cref="SemanticErrorMessage">Resolving error</exception>
        public object GetPou<TPreferable>(string name, bool isNamespace = false) where TPreferable : class
        {
            //Attempts get local pou first
            var localVariants = GetLocalDeclaration(name);

            // If nothing found or only NameSpace, get remote.
            if (localVariants.OfType<TPreferable>().Count() == 0) localVariants = Resolve<TPreferable>(name, isNamespace);

            // Any ParserInternalForm marked IsNotReusable in the candidates makes the lookup
            // ambiguous. Then more than one candidate of the requested kind is ambiguous, and
            // exactly one is returned. With none of that kind, several other candidates are
            // ambiguous, while one or zero gives that candidate or null. If a name is found
            // locally only as a NameSpace while a FunctionBlock is wanted, the local list is
            // replaced wholesale by the resolver's results.
            var remoteVariants = localVariants.OfType<TPreferable>().ToList();

            foreach (ParserInternalForm f in localVariants.OfType<ParserInternalForm>())
                if (f.IsNotReusable) throw new SemanticErrorMessage("ST.LinkingError.AmbigityPOU");

            if (remoteVariants.Count > 1)
                throw new SemanticErrorMessage("ST.LinkingError.AmbigityPOU", name);

            if (remoteVariants.Count == 1)
                return remoteVariants[0];

            if (localVariants.Count > 1)
                throw new SemanticErrorMessage("ST.LinkingError.AmbigityPOU", name);

            return localVariants.FirstOrDefault();
        }

        /// <summary>
        /// Returns an empty list when there is no resolver or it finds nothing. A parsed unit is
        /// used unless a NameSpace is requested. In that case the unit is linked, all its
        /// declarations are copied in without overwriting, and the ones matching the name are
        /// collected. Otherwise, or when nothing matched, an existing nested namespace of that name
        /// is returned, or a new one keyed by the resolver tag is created and cached.
        /// </summary>
        private List<object> Resolve<TPreferable>(string pouName, bool isNamespace = false)
        {
            var remoteVariants = new List<object>();

            if (Resolver == null) return remoteVariants;

            object resolverTag;
            var resolvResult = Resolver.Resolve(ID, pouName, isNamespace, out resolverTag);

            if (resolvResult == null) return remoteVariants;

            if (resolvResult is ParserInternalForm && typeof(TPreferable) != typeof(NameSpace))
            {
                var parser = (ParserInternalForm)resolvResult;
                if (!LinkedParsers.Contains(parser))
                    LinkedParsers.Add(parser);

                foreach (var definiteFunctionBlock in parser.DefiniteFunctionBlocks)
                {
                    if (!DefiniteFunctionBlocks.ContainsKey(definiteFunctionBlock.Key))
                        DefiniteFunctionBlocks.Add(definiteFunctionBlock.Key, definiteFunctionBlock.Value);

                    // Function blocks and programs match with the "_ID_" suffix rule of
                    // EqualsPOUName. Functions, types and global variables need an exact
                    // case-insensitive match.
                    if (EqualsPOUName(pouName, definiteFunctionBlock.Key))
                        remoteVariants.Add(definiteFunctionBlock.Value);
                }

                foreach (var definiteFunction in parser.DefiniteFunctions)
                {
                    if (!DefiniteFunctions.ContainsKey(definiteFunction.Key))
                        DefiniteFunctions.Add(definiteFunction.Key, definiteFunction.Value);

                    if (string.Equals(definiteFunction.Key, pouName, StringComparison.OrdinalIgnoreCase))
                        remoteVariants.Add(definiteFunction.Value);
                }

                foreach (var definiteProgram in parser.DefinitePrograms)
                {
                    if (!DefinitePrograms.ContainsKey(definiteProgram.Key))
                        DefinitePrograms.Add(definiteProgram.Key, definiteProgram.Value);

                    if (EqualsPOUName(pouName, definiteProgram.Key))
                        remoteVariants.Add(definiteProgram.Value);
                }

                foreach (var definiteType in parser.DefiniteTypes)
                {
                    if (!DefiniteTypes.ContainsKey(definiteType.Key))
                        DefiniteTypes.Add(definiteType.Key, definiteType.Value);

                    if (string.Equals(definiteType.Key, pouName, StringComparison.OrdinalIgnoreCase))
                        remoteVariants.Add(definiteType.Value);
                }

                foreach (var globalVar in parser.GlobalVars)
                {
                    if (!GlobalVars.ContainsKey(globalVar.Key))
                        GlobalVars.Add(globalVar.Key, globalVar.Value);

                    if (string.Equals(globalVar.Key, pouName, StringComparison.OrdinalIgnoreCase))
                        remoteVariants.Add(globalVar.Value);
                }

                // Every matched declaration is stamped with the tag the resolver returned, so
                // later steps can tell where it came from.
                foreach (var declaration in remoteVariants.OfType<IDeclaration>())
                    declaration.Tag = resolverTag;

                if (remoteVariants.Count > 0)
                    return remoteVariants;
            }

            if (DefiniteNameSpaces.ContainsKey(pouName))
            {
                remoteVariants.Add(DefiniteNameSpaces[pouName]);
                return remoteVariants;
            }

            if (resolverTag != null)
            {
                // The new namespace shares this namespace's resolver and uses the tag as its ID.
                // Because it is stored in DefiniteNameSpaces, a later lookup of the same name
                // returns this object instead of creating another.
                var nameSpace = new NameSpace { ID = resolverTag, Resolver = Resolver };
                DefiniteNameSpaces.Add(pouName, nameSpace);
                remoteVariants.Add(nameSpace);
                return remoteVariants;
            }

            return remoteVariants;
        }

        /// <summary>
        ///     Проверка на коллизию имен. 
        /// </summary>
        /// <param name="pouName">Имя POU по которому сформирован ключ</param>
        /// <param name="definedPouName">Имя существующего POU по которому определен ключ</param>
        /// <returns></returns>
        private static bool EqualsPOUName(string pouName, string definedPouName)
        {
            // Example: "Motor" against "Motor_ID_7" finds "_ID_" at index 5, which equals the
            // length of "Motor", and the first 5 characters match ignoring case, so the result is
            // true. "Mot" gives false, because 5 is not 3. With no "_ID_", the index is -1, which
            // never equals a length.
            if (string.Equals(definedPouName, pouName, StringComparison.OrdinalIgnoreCase))
                return true;
            const string delimeters = "_ID_";
            var index = definedPouName.IndexOf(delimeters, StringComparison.Ordinal);
            return index == pouName.Length && string.Compare(definedPouName, 0, pouName, 0, index, true) == 0;
        }

        private List<object> GetLocalDeclaration(string name)
        {
            // Runs the five lookups in a fixed order: function, program, type or function block,
            // global variable, namespace. GetPou falls back to the first non-null result, so this
            // order decides the winner. The program and type lookups can throw when a POU refers
            // to itself.
            return new Func<string, object>[]
                {
                    GetLocalFunction,
                    GetLocalProgram,
                    GetLocalType,
                    GetGlobalVar,
                    GetLocalNameSpace
                }.Select(func => new { func, decl = func(name) })
                 .Where(a => a.decl != null)
                 .Select(a => a.decl)
                 .ToList();
        }

        private IFunction GetLocalFunction(string name)
        {
            // Only the function and type lookups register the name as a proxy in the parser state.
            AddNameProxy(name);
            Function function;
            DefiniteFunctions.TryGetValue(name, out function);
            return function;
        }

        private Program GetLocalProgram(string name)
        {
            Program program;
            // Реализуем запрет таского POU рекурсивно объявлять себя.
            if (DefinitePrograms.TryGetValue(name, out program) && string.Equals(CurrentDeclarationName, name, StringComparison.OrdinalIgnoreCase))
                throw new SemanticErrorMessage("ST.SemanticError.PouCanNotIncludeItself", name);
            return program;
        }

        private Var.Var GetGlobalVar(string name)
        {
            Var.Var globalVar;
            GlobalVars.TryGetValue(name, out globalVar);
            return globalVar;
        }

        private IType GetLocalType(string name)
        {
            AddNameProxy(name);
            DataType type;
            // A type with the same name takes precedence over a function block, so the
            // self-inclusion check runs only when no type matched.
            if (DefiniteTypes.TryGetValue(name, out type))
                return type;
            FunctionBlock fb;
            // Реализуем запрет таского POU рекурсивно объявлять себя.
            if (DefiniteFunctionBlocks.TryGetValue(name, out fb) && string.Equals(CurrentDeclarationName, name, StringComparison.OrdinalIgnoreCase))
                throw new SemanticErrorMessage("ST.SemanticError.PouCanNotIncludeItself", name);
            return fb;
        }

        protected NameSpace GetLocalNameSpace(string pou)
        {
            NameSpace nameSpace;
            DefiniteNameSpaces.TryGetValue(pou, out nameSpace);
            return nameSpace;
        }

        /// <summary>
        /// Empty when there is no parser state, so the self-inclusion checks never fire without
        /// one.
        /// </summary>
        protected string CurrentDeclarationName => ParserState == null ? string.Empty : ParserState.CurrentDeclarationName;

        private void AddNameProxy(string name)
        {
            if (ParserState != null)
                ParserState.AddNameProxy(name);
        }

        /// <summary>
        ///     Трансляция по заданному спиську пространсв имен. Вначале транслируются пространства имен, которые указаны в массиве.
        /// </summary>
        /// <param name="namespaces">Массив имен пространств имен</param>
        public void Translate(string[] namespaces)
        {
            // The two sets are shared by every nested Translate call, so a parser reached through
            // several paths is translated once.
            HashSet<ParserInternalForm> translatedPOUs = new HashSet<ParserInternalForm>();
            HashSet<NameSpace> translatedNameSpaces = new HashSet<NameSpace>();

            //Если namespace-ы, которые указаны в массиве, отсутствуют
            if (!DefiniteNameSpaces.Keys.Intersect(namespaces).Any())
            {
                Translate(translatedPOUs, translatedNameSpaces); //Транслируем без учета массива
                return;
            }

            // Linked parsers are translated first, then the listed namespaces in array order, then
            // the remaining nested namespaces, and finally the namespaces of each function block,
            // program and function.
            foreach (var linkedParser in LinkedParsers)
            {
                if (translatedPOUs.Add(linkedParser))
                    Settings.GetTranslationSettings.CurrentCodeGenerator.Translate(linkedParser);
            }
            //Вначале транслируем namespace-ы, которые указаны в массиве
            foreach (var space in namespaces)
            {
                if (DefiniteNameSpaces.ContainsKey(space))
                {
                    DefiniteNameSpaces[space].Translate(translatedPOUs, translatedNameSpaces);
                }
            }

            //Потом все остальные, которых нет в массиве
            foreach (var space in DefiniteNameSpaces.Keys.Except(namespaces))
            {
                DefiniteNameSpaces[space].Translate(translatedPOUs, translatedNameSpaces);
            }
            // Do not forget inner NameSpaces
            foreach (var fb in DefiniteFunctionBlocks.Values)
                fb.AsNameSpace?.Translate(translatedPOUs, translatedNameSpaces);

            foreach (var program in DefinitePrograms.Values)
                program.AsNameSpace?.Translate(translatedPOUs, translatedNameSpaces);

            foreach (var function in DefiniteFunctions.Values)
                function.AsNameSpace?.Translate(translatedPOUs, translatedNameSpaces);
        }

        public void Translate(HashSet<ParserInternalForm> translatedPOUs, HashSet<NameSpace> translatedNameSpaces)
        {
            foreach (ParserInternalForm linkedParser in LinkedParsers)
            {
                // HashSet.Add returns false for a parser already seen, which skips a second code
                // generation.
                if (translatedPOUs.Add(linkedParser))
                    Settings.GetTranslationSettings.CurrentCodeGenerator.Translate(linkedParser);
            }
            // Do not forget inner NameSpaces
            foreach (var nameSpace in DefiniteNameSpaces.Values)
                nameSpace.Translate(translatedPOUs, translatedNameSpaces);

            foreach (FunctionBlock fb in DefiniteFunctionBlocks.Values)
                fb.AsNameSpace?.Translate(translatedPOUs, translatedNameSpaces);

            foreach (var program in DefinitePrograms.Values)
            {
                var programAsNameSpace = program.AsNameSpace;
                // Program namespaces are recorded in translatedNameSpaces, so each is walked at
                // most once per run.
                if (programAsNameSpace != null && translatedNameSpaces.Add(programAsNameSpace))
                    programAsNameSpace.Translate(translatedPOUs, translatedNameSpaces);
            }

            foreach (var function in DefiniteFunctions.Values)
                function.AsNameSpace?.Translate(translatedPOUs, translatedNameSpaces);
        }

        /// <summary>
        /// Returns null for anything other than a NameSpace, Function or FunctionBlock, including
        /// null input.
        /// </summary>
        public static NameSpace AsNameSpace(object o)
        {
            switch (o)
            {
                case NameSpace alreadyNameSpace:
                    return alreadyNameSpace;

                case Function function:
                    return function.AsNameSpace;

                case FunctionBlock fb:
                    return fb.AsNameSpace;
            }
            return null;
        }

        #region Equality memebers
        public override bool Equals(Object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(NameSpace)) return false;
            return Equals((NameSpace)obj);
        }
        public bool Equals(NameSpace other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Two namespaces without an ID are equal only when they are the same object.
            // GetHashCode falls back to the reference hash in that case, which keeps the two
            // methods consistent.
            if (ID == null || other.ID == null)
                return false;
            return Equals(other.ID, ID);
        }
        public override int GetHashCode() 
        {
            return ID == null ? base.GetHashCode() : ID.GetHashCode();
        }
        #endregion

        public override string ToString()
        {
            return ID == null ? "<null>" : ID.ToString();
        }
    }
}
