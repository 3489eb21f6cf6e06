/*
 * Defines the exception and record types for errors raised during translation.
 * SemanticErrorMessage builds its text from localized resources, optionally wrapping the error
 * text in a definition template that names where it occurred, and it can prefix the message of a
 * nested error. IllegalValueOfType, IllegalInvocation and FunctionOverloadingError are specialised
 * ways to fill that text. SemanticError is the record counterpart, and its source excerpt is set
 * directly through STCode.
 */
using AlvaVio.Library.LanguageService;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Errors
{
    public class TranslateTimeError : TranslatorException
    {
        /// <summary>
        /// The message is the declaration's string form, a colon, then the text; a declaration
        /// printing as "P1" with text "bad" gives "P1:bad".
        /// </summary>
        public TranslateTimeError(object declaration, string mes) : base(declaration + ":" + mes)
        {
        }
    }

    internal class SemanticError : ParserError
    {
        public string STCode { get; set; }

        public override string GetSTCode => STCode;

        public SemanticError()
        {
        }
    }

    public class IllegalValueOfType: SemanticErrorMessage
    {
        public IType Type => _type;

        public Value Value => _value;

        private readonly IType _type;
        private readonly Value _value;

        /// <summary>
        /// When defName is given, "{0}" is passed as the definition key with defName as its
        /// argument; otherwise no definition part is added. The value and type strings follow as
        /// the error arguments in that order, and tag is kept in Tag.
        /// </summary>
        public IllegalValueOfType(IType type, Value value, string defName = null, object tag = null)
            : base(defName == null ? null : "{0}", defName, "ST.SemanticError.IlegalValueOfType", tag, value.ToString(), type.ToString())
        {
            _type = type;
            _value = value;
        }
    }

    public class SemanticErrorMessage : TranslatorException
    {
        /// <summary>
        /// Uses the InnerException property declared below, not the one on the base Exception. A
        /// caller that sets it after construction therefore gets "inner IN outer" text.
        /// </summary>
        public override string Message
        {
            get
            {
                if (InnerException != null) return InnerException.Message + " IN " + base.Message;
                return base.Message;
            }
        }

        public TranslatorException InnerException { get; set; }

        protected SemanticErrorMessage()
        {
        }

        /// <summary>
        /// With def null, the message is just the localized error template filled with keys.
        /// Otherwise the localized definition template is filled with defName, the error template
        /// is filled with keys, and both results fill the shared Definition:Error template.
        /// </summary>
        public SemanticErrorMessage(string def, string defName, string error, params string[] keys)
        {
            if (def == null)
            {
                _message = string.Format(GetLocalizedError(error), keys);
                return;
            }

            try
            {
                _message = string.Format(GetLocalizedError("ST.Common.Definition:Error"),
                                         string.Format(GetLocalizedError(def), defName),
                                         string.Format(GetLocalizedError(error), keys));     
            }
            catch
            {
                // If any formatting step throws, the localized pieces, defName and keys are
                // concatenated in order instead of being formatted.
                _message = GetLocalizedError("ST.Common.Definition:Error")
                           + GetLocalizedError(def)
                           + defName
                           + GetLocalizedError(error)
                           + keys;
            }
            
        }

        public SemanticErrorMessage(string resourceName, params string[] args)
            : this(null, null, resourceName, args)
        {
        }

        public SemanticErrorMessage(string def, string resourceName, string[] args)
            : this(def, null, resourceName, args)
        {
        }

        /// <summary>
        /// Builds the text the same way as the four-argument constructor, but stores tag in Tag
        /// first.
        /// </summary>
        public SemanticErrorMessage(string def, string defName, string error, object tag, params string[] keys)
        {
            Tag = tag;

            if (def == null)
            {
                _message = string.Format(GetLocalizedError(error), keys);
                return;
            }

            try
            {
                _message = string.Format(GetLocalizedError("ST.Common.Definition:Error"),
                    string.Format(GetLocalizedError(def), defName),
                    string.Format(GetLocalizedError(error), keys));
            }
            catch
            {
                _message = GetLocalizedError("ST.Common.Definition:Error")
                           + GetLocalizedError(def)
                           + defName
                           + GetLocalizedError(error)
                           + keys;
            }
        }

        /// <summary>
        /// Конструктор для ошибки, связанной с неверной типизацией операнда операции
        /// </summary>
        public SemanticErrorMessage(IType t1, IType t2, FixedLexeme op)
            : this("ST.SemanticError.IncorrectTypeOfOperandAtOperation", null, "{0} {1} {2}", t1.ToString(), op.FixedWord, t2.ToString())
        {
        }
    }

    internal class IllegalInvocation : SemanticErrorMessage
    {
        public IllegalInvocation(string name) : this(name, null, false)
        {
        }

        /// <summary>
        /// isFB true selects the function-block resources, false selects the function resources and
        /// null selects the generic ones. isFormal then picks the formal or informal message within
        /// each pair, so the one-argument constructor gives the generic informal message.
        /// </summary>
        public IllegalInvocation(string name, bool? isFB, bool isFormal)
        {
            switch (isFB)
            {
                case true:
                    _message = isFormal ? string.Format(GetLocalizedError("ST.SemanticError.IllegalFBFormalInvocation"), name) :
                                          string.Format(GetLocalizedError("ST.SemanticError.IllegalFBinformalInvocation"), name);
                    break;
                case false:
                    _message = isFormal ? string.Format(GetLocalizedError("ST.SemanticError.IllegalFunctionFormalInvocation"), name) :
                                          string.Format(GetLocalizedError("ST.SemanticError.IllegalFunctionInformalInvocation"), name);
                    break;
                default:
                    _message = isFormal ? string.Format(GetLocalizedError("ST.SemanticError.IllegalFormalInvocation"), name) :
                                          string.Format(GetLocalizedError("ST.SemanticError.IllegalInformalInvocation"), name);
                    break;
            }   
        }
    }

    internal class FunctionOverloadingError : IllegalInvocation
    {
        /// <summary>
        /// Always takes the function branch of IllegalInvocation, with isFB false.
        /// </summary>
        public FunctionOverloadingError(string functionName, bool isFormal) : base(functionName, false, isFormal)
        {
        }
    }
}
