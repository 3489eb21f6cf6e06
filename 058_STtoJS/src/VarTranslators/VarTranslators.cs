/*
 * A single ISavers instance that creates the JavaScript translator for each variable and caches
 * it. All Get methods except the parameter proxy one share the LocalSavers cache keyed by
 * variable, so the first request fixes the translator kind and later requests get that same object
 * whatever method they use. ResetSavers empties the cache. The RetainEnum arguments are not used.
 * The nested VarTranslatorWrapper adds a scope prefix based on the variable's access and on a
 * static visibility mode.
 */
using System.Collections.Generic;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;

namespace STtoJS.VarTranslators
{
    public class VarTranslators : ISavers
    {
        /// <summary>
        /// Returns false for StandartFB, AlarmBlock and ExternalFB, and true for any other block,
        /// including null.
        /// </summary>
        public static bool AddPrefixToFBVar(FunctionBlock functionBlock)
        {
            if (functionBlock is StandartFB || functionBlock is AlarmBlock || functionBlock is ExternalFB)
                return false;
            return true;
        }

        private readonly Dictionary<IVar, IVarTranslator> LocalSavers = new Dictionary<IVar, IVarTranslator>();

        private VarTranslators()
        {

        }

        /// <summary>
        /// The static constructor creates the one instance, and the private constructor prevents
        /// others.
        /// </summary>
        static VarTranslators()
	    {
		    GetVarTranslators = new VarTranslators();
	    }
	    
	    public static VarTranslators GetVarTranslators {get;private set;}

        public void ResetSavers()
        {
            LocalSavers.Clear();
        }
        
        public IVarTranslator GetSaver(IVar var, RetainEnum retainEnum)
        {
            if (LocalSavers.ContainsKey(var))
            {
                return LocalSavers[var];
            }
            // Plain and located variables get a VarTranslator inside a prefixing wrapper.
            var newSaver = new VarTranslatorWrapper(new VarTranslator(var), var);
            LocalSavers.Add(var, newSaver);
            return newSaver;
        }
        
        public IVarTranslator GetLocatedSaver(LocatedVar var, RetainEnum retainEnum)
        {
            if (LocalSavers.ContainsKey(var))
            {
                return LocalSavers[var];
            }

            var newSaver = new VarTranslatorWrapper(new VarTranslator(var), var);
            LocalSavers.Add(var, newSaver);
            return newSaver;
        }
     
        /// <summary>
        /// A variable already in the cache is returned as it is, even if another method created it,
        /// and edgeEnum is then not used.
        /// </summary>
        public IVarTranslator GetEdgeSaver(IVar var, EdgeVar.EdgeEnum edgeEnum,  RetainEnum retainEnum)
        {
            if (LocalSavers.ContainsKey(var))
            {
                return LocalSavers[var];
            }

            var newSaver = new VarTranslatorWrapper(new EdgeSaver(var, edgeEnum), var);
            LocalSavers.Add(var, newSaver);
            return newSaver;
        }
        
        public IVarTranslator GetOutputVarSaver(VarOfFunctionBlock var)
        {
            if (LocalSavers.ContainsKey(var))
            {
                return LocalSavers[var];
            }

            // Output savers are cached without a wrapper, so they add only the prefix they build
            // themselves.
            var newSaver = new OutputVarSaver(var);
            LocalSavers.Add(var, newSaver);
            return newSaver;
        }

		/// <summary>
		/// Not cached: every call returns a new proxy translator.
		/// </summary>
		public IVarTranslator GetParameterVarProxyTranslator(ParameterVarProxy parameterVarProxy)
		{
			return new ParameterVarProxyTranslator(parameterVarProxy);
		}

        /// <summary>
        /// Decorates a translator by adding a scope prefix to its read and target text and passes
        /// every other member straight through.
        /// </summary>
        internal class VarTranslatorWrapper : IVarTranslator, IValueSaver
        {
            /// <summary>
            /// Static, so one mode set through SetVisibility applies to every wrapper at once.
            /// </summary>
            private static VisibilityEnum visibility;
            private readonly IVarTranslator _varTranslator;
            private readonly IVar _var;
            /// <summary>
            /// Static switch, on by default; when it is off, VisibilityStr returns an empty string.
            /// </summary>
            private static bool onVisibility = true;

            /// <summary>
            /// FB mode gives "this.", Function and None give an empty string, and any other value
            /// throws ArgumentOutOfRangeException.
            /// </summary>
            private static string VisibilityStr
            {
                get
                {
                    if (!onVisibility)
                        return string.Empty;

                    switch (visibility)
                    {
                        case VisibilityEnum.FB: return "this.";
                        case VisibilityEnum.Function:
						case VisibilityEnum.None: return string.Empty;
                        default: throw new System.ArgumentOutOfRangeException();
                    }
                }
            }

            public static void OnVisibility() { onVisibility = true; }
            public static void OffVisibility() { onVisibility = false; }
            internal enum VisibilityEnum { FB, Function, None }
            public static void SetVisibility(VisibilityEnum visibility) { VarTranslatorWrapper.visibility = visibility; }
            public override string ToString() { return Name(); }

            public VarTranslatorWrapper(IVarTranslator varTranslator, IVar var)
            {
                _var = var;
                _varTranslator = varTranslator;
            }
            
            public string Translate()
            {
                return Translate(_varTranslator.Translate());
            }

            /// <summary>
            /// Global and External variables always get "self.GLOBAL.", FunctionalInput always gets
            /// "this.", and Local and every other access follow VisibilityStr. So global Count
            /// becomes "self.GLOBAL.Count", and a local x becomes "this.x" under FB mode but "x"
            /// under Function mode.
            /// </summary>
            private string Translate(string s)
            {
                string dinamicVisibilityStr = null;
                switch (_var.Access)
                {
                    case AccessEnum.Local:
                        dinamicVisibilityStr = VisibilityStr;
                        break;
                    case AccessEnum.Global:
                    case AccessEnum.External:
                        dinamicVisibilityStr = "self.GLOBAL.";
                        break;
                    case AccessEnum.FunctionalInput:
                        dinamicVisibilityStr = "this.";
                        break;
                    default:
                        dinamicVisibilityStr = VisibilityStr;
                        break;
                }
                return dinamicVisibilityStr + s;
            }

            public string AsTarget()
            {
                return Translate(_varTranslator.AsTarget());
            }

            /// <summary>
            /// The wrapper adds no prefix here, because the inner translator builds its target
            /// through the variable's registered translator.
            /// </summary>
            public string Assign(IExpression expression)
            {
                return _varTranslator.Assign(expression);
            }

            public string Assign(string expression)
            {
                return _varTranslator.Assign(expression);
            }

            public string DeclareProperty()
            {
                return _varTranslator.DeclareProperty();
            }

            public string DeclareField()
            {
                return _varTranslator.DeclareField();
            }

            public string AsFuncParam()
            {
                return _varTranslator.AsFuncParam();
            }

            /// <summary>
            /// Unlike Translate, this ignores access and uses only VisibilityStr, so a global's
            /// Name gets "this." in FB mode.
            /// </summary>
            public string Name()
            {
                return VisibilityStr + _varTranslator.Name();
            }

            public Value Value
            {
                // Every inner translator type in this namespace implements IValueSaver, so the
                // cast holds for the translators this factory creates.
                get { return ((IValueSaver)_varTranslator).Value; }
                set { ((IValueSaver)_varTranslator).Value = value; }
            }
        }
    }
}
