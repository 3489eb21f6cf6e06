/*
 * Defines a function block kind whose values are checked against its input parameters, its in-out
 * parameters and a fixed table of internal alarm fields. CheckValue takes a value that wraps a
 * name-to-value dictionary, checks every entry, and wraps the checked entries in a new value owned
 * by this block. Printing is handed to the alarm printer held in the translation settings.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Statement;

namespace TranslatorST.FunctionBlocks
{
    public class AlarmBlock : FunctionBlock
    {
        /// <summary>
        /// Entries whose type is null, such as EN and ENO, are accepted as keys by CheckValue but
        /// are left out of its result.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly Dictionary<string, DataType> InternalFields = new Dictionary<string, DataType>
        {
            {"ItemId",      ElementaryType.DINT},
            {"EventType",   ElementaryType.STRING},
            {"Path",        ElementaryType.STRING},
            {"EN",          null},
            {"ENO",         null},
            {
                "SourceId",   ElementaryType.DINT
            },
            {"SourcePath",  ElementaryType.STRING},
            {"Value",       ElementaryType.ANY}
        };
        public AlarmBlock()
        { }
        
        public AlarmBlock(string name, Statement.Statement fucntionBlockBody, ParserStateClass parserState) : base(name, fucntionBlockBody, parserState)
        {
        }

        public override IStaticFunctionBlockPrinter FunctionBlockPrinter
        {
            // Read from the current translation settings on every access, so a change to those
            // settings takes effect without rebuilding the block.
            get { return Settings.GetTranslationSettings.AlarmBlockPrinter; }
        }

        /// <summary>
        /// A null value gives an empty field dictionary wrapped for this block. Each key is looked
        /// up in the input parameters first, then the in-out parameters, then InternalFields. An
        /// unknown key, or a value that does not wrap a dictionary, throws IllegalValueOfType.
        /// </summary>
        public override Value CheckValue(Value value)
        {
            Dictionary<string, Value> resultValues = new Dictionary<string, Value>();
            if (value != null)
            {
                var subValue = value.Obj as Dictionary<string, Value>;
                if (subValue == null)
                    throw new IllegalValueOfType(this, value);
                foreach (var pair in subValue)
                {
                    if (InputParams.ContainsKey(pair.Key))
                        resultValues.Add(pair.Key, InputParams[pair.Key].CheckOp().CheckValue(pair.Value));
                    else if (InputOutputParams.ContainsKey(pair.Key))
                        resultValues.Add(pair.Key, InputOutputParams[pair.Key].CheckOp().CheckValue(pair.Value));
                    else
                    {
                        DataType fieldType;
                        if (!InternalFields.TryGetValue(pair.Key, out fieldType))
                            throw new IllegalValueOfType(this, value);
                        // EN and ENO reach this point with a null type and are dropped rather than
                        // rejected.
                        if (fieldType != null)
                            resultValues.Add(pair.Key, new Value(fieldType, pair.Value));
                    }
                }
            }
            return new Value(this, resultValues);
        }
    }
}
