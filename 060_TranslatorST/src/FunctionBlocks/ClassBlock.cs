/*
 * Represents a class-style function block that also carries a list of program declarations.
 * Parameters exposes only its in-out parameters, as a map from transliterated names to type name
 * and retain flag. CheckValue validates a structured initial value key by key: it looks in the
 * input parameters first, then the in-out parameters, then a fixed table of internal fields, and
 * rejects any other key. Programs narrows the stored declarations down to the Program objects they
 * wrap. Printing is delegated to the class-block printer from the translation settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.NameSpace;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Statement;
using TranslatorST.Var;
using AlvaVio.Library.LanguageService;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    public class ClassBlock : FunctionBlock
    {
        public ClassBlock() { }

        public ClassBlock(string name, Statement.Statement fucntionBlockBody, ParserStateClass parserState, List<IDeclarationDecorator> programDeclarations)
            : base(name, fucntionBlockBody, parserState)
        {
            ProgramDeclarations = programDeclarations;
        }

        /// <summary>
        /// Extra keys that CheckValue accepts beyond declared parameters. Their values are wrapped
        /// in a Value of the listed type without calling CheckValue on them.
        /// </summary>
        public static readonly Dictionary<string, DataType> InternalFields = new
            Dictionary<string, DataType>
        {
            ["ObjectId"] = ElementaryType.DINT
        };

        /// <summary>
        /// Rebuilt on every read, from InputOutputParams only. Entries whose type is not a DataType
        /// are skipped. Keys pass through Transliter, so two names that transliterate to the same
        /// string make Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, ParamInfo> Parameters
        { 
            get
            {
                var result = new Dictionary<string, ParamInfo>();
                foreach (var item in InputOutputParams)
                {
                    var dtType = item.Value.Type as DataType;
                    if (dtType == null) continue;
                    var fullName = dtType.FullTypeName;
                    var k = Transliter.TransliteIdent(item.Key);
                    var v = new ParamInfo
                    {
                        Type = fullName,
                        Retain = item.Value.Retain == RetainEnum.RETAIN
                    };
                    result.Add(k, v);
                }
                return result;
            }
        }

        [JsonIgnore]
        public List<IDeclarationDecorator> ProgramDeclarations { get; }

        /// <summary>
        /// A null declaration list gives an empty sequence. Items that are not
        /// FBDeclarationDecorator, or whose Declaration is not a Program, are dropped by the as
        /// cast, the ?. access and OfType.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<Program> Programs
        {
            get {
                if (ProgramDeclarations != null)
                    return ProgramDeclarations
                        .Select(decl => decl as FBDeclarationDecorator)
                        .Select(fbdecl => fbdecl?.Declaration)
                        .OfType<Program>();
                return new List<Program>();
            }
        }
        
        public class ParamInfo
        {
            public string Type;
            public bool Retain;
        }

        [JsonIgnore]
        public override IStaticFunctionBlockPrinter FunctionBlockPrinter {
            get {
                return Settings.GetTranslationSettings.ClassBlockPrinter;
            }
        }
        /// <summary>
        /// A null value gives a Value holding an empty dictionary. A non-dictionary Obj throws
        /// IllegalValueOfType. A key present in both inputs and in-outs is checked as an input,
        /// because of the continue. Keys naming output parameters reach the internal-field lookup
        /// and throw unless listed there.
        /// </summary>
        public override Value CheckValue(Value value)
        {
            var result = new Dictionary<string, Value>();
            if (value != null)
            {
                var dict = value.Obj as Dictionary<string, Value>;
                if (dict == null)
                    throw new IllegalValueOfType(this, value, null, null);

                foreach (var item in dict)
                {
                    var key = item.Key;
                    if (InputParams.ContainsKey(key))
                    {
                        result.Add(key, InputParams[key].CheckOp().CheckValue(item.Value));
                        continue;
                    }

                    if (InputOutputParams.ContainsKey(key))
                    {
                        result.Add(key, InputOutputParams[key].CheckOp().CheckValue(item.Value));
                        continue;
                    }

                    DataType internalType;
                    if (!InternalFields.TryGetValue(key, out internalType))
                    {
                        throw new IllegalValueOfType(this, value, null, null);
                    }

                    // A key listed with a null type passes the check but is left out of the
                    // result.
                    if (internalType != null)
                    {
                        result.Add(key, new Value(internalType, item.Value));
                    }
                }
            }
            
            return new Value(this, result);
        }
    }
}
