/*
 * Gathers the localized message fragments used in translator errors. Each property maps to a fixed
 * resource key and fetches its text through Localize on every access rather than storing it.
 * Common and its nested Declaration class hold nouns for kinds of expressions and declarations,
 * and For holds three further fragments. SyntaxError.WhatWaitingForAfter builds a sentence by
 * choosing a template according to which arguments are present.
 */
using AlvaVio.Library.LanguageService;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Errors
{
    public static class ST
    {
        private static string Localize(string s) => LanguageService.GetString(s);

        public static class Common
        {
            public static string Expression => Localize("ST.Common.Expression");
            public static string Type => Localize("ST.Common.Type");
            public static string Value => Localize("ST.Common.Value");
            public static string Subrange => Localize("ST.Common.Subrange");
            public static string FunctionBlock => Localize("ST.Common.FunctionBlock");
            public static string Function => Localize("ST.Common.Function");
            public static string Program => Localize("ST.Common.Program");
            public static string GlobalVar => Localize("ST.Common.GlobalVar");

            public static class Declaration
            {
                public static string Type => Localize("ST.Common.Declaration.Type");
                public static string Function => Localize("ST.Common.Declarations.Function");
                public static string FunctionBlock => Localize("ST.Common.Declarations.FunctionBlockDeclaration");
                public static string AlarmBlock => Localize("ST.Common.Declarations.AlarmBlockDeclaration");
                public static string Program => Localize("ST.Common.Declaration.Program");
            }
        }

        public class SyntaxError
        {
            public static string WhatWaitingForAfter(string what, string @for, string after)
            {
                if (what == null && after == null)
                    return string.Format(Localize("ST.SyntaxError.WaitngFor"), @for);
                if (what == null)
                    return string.Format(Localize("ST.SyntaxError.WaitingForAfter"), @for, after);
                if (after == null)
                    return string.Format(Localize("ST.SyntaxError.WhatWaitingFor"), what, @for);
                return string.Format(Localize("ST.SyntaxError.WhatWaitingForAfter"), what, @for, after);
            }
        }

        public static class For
        {
            public static string Expression => Localize("ST.For.Expression");
            public static string BoolExpression => Localize("ST.For.BoolExpression");
            public static string Statement => Localize("ST.For.Statement");
        }
    }
}
