/*
 * Caches one translator per variable and wraps translators so that translated names get the right
 * scope prefix. GetSaver, GetLocatedSaver and GetEdgeSaver wrap a VarTranslator or an EdgeSaver in
 * VarTranslatorWrapper, while output references get an OutputVarSaver. All of these share one
 * dictionary keyed by variable until ResetSavers clears it. The wrapper prefixes global and
 * constant variables with 'GLOBAL.' and other variables with the prefix chosen by a static
 * visibility state. That state is shared by every wrapper.
 */
using System;
using System.Collections.Generic;
using TranslatorST;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;

namespace STtoLua.VarTranslators {
    /// <summary>
    /// Контейнер для набора транслятов переменных
    /// </summary>
    public class VarTranslators : ISavers {
        private VarTranslators() {
        }

        /// <summary>
        /// The static constructor creates the single shared instance, and the private constructor
        /// prevents any others.
        /// </summary>
        static VarTranslators() {
            GetVarTranslators = new VarTranslators();
        }

        public static VarTranslators GetVarTranslators { get; }

        /// <summary>
        /// Keyed by variable instance across all saver kinds, with no retain or edge argument in
        /// the key.
        /// </summary>
        private readonly Dictionary<IVar, IVarTranslator> LocalSavers = new Dictionary<IVar, IVarTranslator>();

        /// <summary>
        /// Clears the cache, so later lookups build new translators.
        /// </summary>
        public void ResetSavers() {
            LocalSavers.Clear();
        }

        /// <inheritdoc />
        public IVarTranslator GetSaver(IVar var, RetainEnum retainEnum) {
            // The first translator cached for a variable is returned from then on; for example,
            // GetEdgeSaver called after GetSaver for the same variable returns the plain wrapper,
            // not an edge saver.
            if (LocalSavers.ContainsKey(var))
                return LocalSavers[var];
            var translator = new VarTranslatorWrapper(new VarTranslator(var), var);
            LocalSavers.Add(var, translator);
            return translator;
        }

        /// <inheritdoc />
        public IVarTranslator GetLocatedSaver(LocatedVar var, RetainEnum retainEnum) {
            if (LocalSavers.ContainsKey(var))
                return LocalSavers[var];
            var translator = new VarTranslatorWrapper(new VarTranslator(var), var);
            LocalSavers.Add(var, translator);
            return translator;
        }

        public IVarTranslator GetEdgeSaver(IVar var, EdgeVar.EdgeEnum edgeEnum, RetainEnum retainEnum) {
            if (LocalSavers.ContainsKey(var))
                return LocalSavers[var];
            // The edge kind is fixed by whichever call first creates this variable's entry.
            var translator = new VarTranslatorWrapper(new EdgeSaver(var, edgeEnum), var);
            LocalSavers.Add(var, translator);
            return translator;
        }

        /// <inheritdoc />
        public IVarTranslator GetOutputVarSaver(VarOfFunctionBlock var) {
            if (LocalSavers.ContainsKey(var))
                return LocalSavers[var];
            // Output savers are cached unwrapped, because they build their own prefixes.
            var translator = new OutputVarSaver(var);
            LocalSavers.Add(var, translator);
            return translator;
        }

        /// <inheritdoc />
        public IVarTranslator GetParameterVarProxyTranslator(ParameterVarProxy parameterVarProxy) {
            // Not cached: each call builds a new proxy translator.
            return new ParameterVarProxyTranslator(parameterVarProxy);
        }

        /// <summary>
        /// Оберка для транслятора переменных. Устанавливает контекст перед транслированием.
        /// </summary>
        internal class VarTranslatorWrapper : IVarTranslator {
            /// <summary>
            /// Inner translator that receives the delegated calls. The variable supplies the access
            /// level that selects the prefix.
            /// </summary>
            private readonly IVarTranslator _varTranslator;
            private readonly IVar _var;

            internal enum VisibilityEnum {
                FB,
                Function,
                None
            }

            /// <summary>
            /// Holds FB, the first enum member, until SetVisibility is called.
            /// </summary>
            private static VisibilityEnum _visibility;

            /// <summary>
            /// Switched off and on by OutputVarSaver around translating a block output, so the
            /// output name is not prefixed with 'self.'.
            /// </summary>
            private static bool onVisibility = true;

            private static string VisibilityStr {
                get {
                    // With visibility off, no prefix is added whatever the current scope; FB scope
                    // adds 'self.' and the other scopes add nothing.
                    if (!onVisibility) return string.Empty;
                    switch (_visibility) {
                        case VisibilityEnum.FB:
                            return "self.";
                        case VisibilityEnum.Function:
                        case VisibilityEnum.None:
                            return string.Empty;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            public static void OnVisibility() {
                onVisibility = true;
            }

            public static void OffVisibility() {
                onVisibility = false;
            }

            public static void SetVisibility(VisibilityEnum visibility) {
                _visibility = visibility;
            }

            public override string ToString() {
                return Name();
            }

            public VarTranslatorWrapper(IVarTranslator varTranslator, IVar var) {
                _var = var;
                _varTranslator = varTranslator;
            }

            public string Translate() {
                return Translate(_varTranslator.Translate());
            }

            /// <summary>
            /// Global and constant variables get 'GLOBAL.' even while visibility is off. For
            /// example, a global x reads as GLOBAL.x and a local y in FB scope reads as self.y.
            /// </summary>
            private string Translate(string s) {
                string var;
                switch (_var.Access) {
                    case AccessEnum.Global:
                    case AccessEnum.Const:
                        var = "GLOBAL.";
                        break;
                    default:
                        var = VisibilityStr;
                        break;
                }
                return var + s;
            }

            public string AsTarget() {
                return Translate(_varTranslator.AsTarget());
            }

            /// <summary>
            /// Assignments and declarations are passed straight to the inner translator, which
            /// builds its own target text.
            /// </summary>
            public string Assign(IExpression expression) {
                return _varTranslator.Assign(expression);
            }

            public string Assign(string expression) {
                return _varTranslator.Assign(expression);
            }

            public string DeclareProperty() {
                return _varTranslator.DeclareProperty();
            }

            public string DeclareField() {
                return _varTranslator.DeclareField();
            }

            public string AsFuncParam() {
                return _varTranslator.AsFuncParam();
            }

            /// <summary>
            /// Name gets only the visibility prefix, never 'GLOBAL.', unlike Translate and
            /// AsTarget.
            /// </summary>
            public string Name() {
                return VisibilityStr + _varTranslator.Name();
            }

            public Value Value { get { return _varTranslator.Value; } set { _varTranslator.Value = value; } }
        }
        /// <summary>
        /// False for standard, alarm and external blocks, in which case OutputVarSaver removes the
        /// first character of the output name.
        /// </summary>
        public static bool AddPrefixToFBVar(FunctionBlock functionBlock)
        {
            return !(
                functionBlock is StandartFB ||
                functionBlock is AlarmBlock ||
                functionBlock is ExternalFB);
        }
    }
}
