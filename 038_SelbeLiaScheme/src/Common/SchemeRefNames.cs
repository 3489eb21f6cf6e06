/*
 * Fixed reference names for scheme items, library sections, channel parts and system parameter
 * types, plus a table that maps each system parameter type name to its ST elementary type. Most
 * values come from nameof, so the string equals the identifier. The exceptions are Algoritm, the
 * En/EnO pair and the internal field and type names, whose strings are set explicitly. Renaming a
 * nameof constant therefore also changes its stored value.
 */
using System.Collections.Generic;
using TranslatorST.DataTypes;

namespace SelbeLia.Scheme.Common
{
    public class SchemeRefNames
    {
        public class Library
        {
            /// <summary>
            /// With nameof, renaming one of these identifiers also changes the string it produces.
            /// </summary>
            public const string UserTypes = nameof(UserTypes);
            public const string Functions = nameof(Functions);
            public const string FunctionBlocks = nameof(FunctionBlocks);
        }

        public const string Parameters = nameof(Parameters);
        public const string Settings = nameof(Settings);
        public const string Declarations = nameof(Declarations);
        /// <summary>
        /// The identifier and its value differ here: Algoritm holds the string "Scheme".
        /// </summary>
        public const string Algoritm = "Scheme";
        public const string Result = nameof(Result);
        /// <summary>
        /// En and EnO are written out literally, so renaming these identifiers leaves their values
        /// as they are.
        /// </summary>
        public const string En = "En";
        public const string EnO = "EnO";
        public const string MainFlow = nameof(MainFlow);
        public const string Actions = nameof(Actions);
        public const string Conditions = nameof(Conditions);
        public const string Flows = nameof(Flows);
        public const string ChannelsSettings = nameof(ChannelsSettings);
        public const string LibraryRoot = nameof(LibraryRoot);
        public const string ProjectLibrary = nameof(ProjectLibrary);
        public const string MainLibrary = nameof(MainLibrary);
        public const string Format = nameof(Format);
        public const string Unit = nameof(Unit);
        public const string Minimum = nameof(Minimum);
        public const string Maximum = nameof(Maximum);

        public class Channel
        {
            public const string Input = nameof(Input);
            public const string Output = nameof(Output);
            public const string Reference = nameof(Reference);
            public const string Reset = nameof(Reset);
        }

        public class SystemTypes
        {
            public class Fields
            {
                public const string Value = nameof(Value);
                public const string StatusCode = nameof(StatusCode);
                public const string SourceTime = nameof(SourceTime);
                /// <summary>
                /// Each internal field name is its public counterpart with a leading underscore,
                /// for example Value and _Value.
                /// </summary>
                public const string ValueInternal = "_Value";
                public const string StatusCodeInternal = "_StatusCode";
                public const string SourceTimeInternal = "_SourceTime";
            }

            /// <summary>
            /// These names do not follow the nameof pattern; each one appears as a key in AllTypes
            /// below.
            /// </summary>
            public const string LReal = "SYSTEM_LREAL_PARAM";
            public const string Bool = "SYSTEM_BOOL_PARAM";
            public const string DInt = "SYSTEM_DINT_PARAM";
            public const string DWord = "SYSTEM_DWORD_PARAM";
            public const string DT = "SYSTEM_DT_PARAM";
            public const string String = "SYSTEM_STRING_PARAM";
            public const string LInt = "SYSTEM_LINT_PARAM";

            /// <summary>
            /// A static, writable dictionary with seven entries, one per type-name constant above.
            /// Reading an unknown name with the indexer throws KeyNotFoundException, so callers
            /// that may pass other names should use TryGetValue or ContainsKey.
            /// </summary>
            public static Dictionary<string, DataType> AllTypes = new Dictionary<string, DataType>()
            {
                { LReal, ElementaryType.LREAL },
                { Bool, ElementaryType.BOOL },
                { DInt, ElementaryType.DINT },
                { DWord, ElementaryType.DWORD },
                { DT, ElementaryType.DATE_AND_TIME },
                { String, ElementaryType.STRING },
                { LInt, ElementaryType.LINT },
            };
        }
    }
}
