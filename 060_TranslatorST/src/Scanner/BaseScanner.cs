using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Parser;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Scanner
{
    /// <summary>
    /// Scanner state lives in fields shared across GetLex calls: the lookahead character, the text
    /// of the lexeme in progress, the current state, the start region and a queue of lexemes
    /// produced ahead of time.
    /// </summary>
    public class BaseScanner : IScanner
    {
        /// <summary>
        /// Это исключение выбрасывается при обнаружении синтаксической ошибки
        /// </summary>
        private static readonly ScannerPanicException Panic = new ScannerPanicException();

        /// <summary>
        /// Это исключение выбрасывается при обнаружении ошибки в том месте, где могут идти подчеркивания
        /// </summary>
        private static readonly ScannerPanicException __Panic = new ScannerPanicException("__");

        /// <summary>
        /// Text collected for the current lexeme; on an error it becomes the reported message,
        /// after the recovery loop extends it.
        /// </summary>
        private string s;
        /// <summary>
        /// One-character lookahead: on entry to each GetLex call it holds the next unconsumed
        /// character, and states consume only by assigning GetC's result here, so whatever stops a
        /// lexeme stays in place for the next call.
        /// </summary>
        private char c = ' ';
        /// <summary>
        /// Current state of GetLex's machine; set to None at the start of each call that does not
        /// return a queued lexeme.
        /// </summary>
        private State CS;

        /// <summary>
        /// Parser state that receives every scanner error through AddParserError; it has to be
        /// assigned before the first error is reported.
        /// </summary>
        protected internal BaseParser.ParserStateClass ParserState;
        private readonly ICharProvider input;

        /// <summary>
        /// Type named by a prefix before '#', such as INT in INT#5; INDEFINITE means no prefix was
        /// read, and the value stays set for the rest of one GetLex call so the literal states can
        /// check and type the value against it.
        /// </summary>
        private enum BuiltinTypes
        {
            INDEFINITE, BOOL, SINT, INT, DINT, LINT, USINT, UINT, UDINT, ULINT, REAL, LREAL, TIME,
            DATE_AND_TIME, DATE, TIME_OF_DAY, STRING, BYTE, WORD, DWORD, LWORD, WSTRING
        }

        /// <summary>
        /// States of GetLex's machine: None starts a lexeme and each other state reads one kind of
        /// lexeme, either returning from inside the state or breaking back to the loop to take
        /// another character.
        /// </summary>
        private enum State
        {
            DT, Time, // - ждем: таймер или время дня
            Bool, Octan, Hex, Binary, String, // - ждем: бул, 8-ое, 16-еричное, 2-ое, строку
            None, Double,
            Letter, Comment, Number, WString, Operator,
            DirectVariable, CommentLine, Pragma
        }

        /// <summary>
        /// Maps the character after '$' in a string literal to the text appended to the lexeme.
        /// Letters appear in both cases, so escapes are case-insensitive. Most results are
        /// backslash sequences stored as two characters: '$N' appends a backslash and 'n', not a
        /// newline. A character missing here is read as the start of a hex character code instead.
        /// </summary>
        private static readonly Dictionary<char, string> Escapes = new Dictionary<char, string>
        {
            {'$', "$"},
            {'"', "\\\""},
            {'\'', "'"},
            {'l', "\\0"},
            {'L', "\\0"},
            {'n', "\\n"},
            {'N', "\\n"},
            {'p', "\\f"},
            {'P', "\\f"},
            {'r', "\\r"},
            {'R', "\\r"},
            {'t', "\\t"},
            {'T', "\\t"}
        };

        /// <summary>
        /// Attaches the current Region, which is the one saved at the start of the call or after
        /// the last skipped whitespace, so the error points near where the faulty lexeme began.
        /// </summary>
        public void AddParserError(string s)
        {
            ParserState.AddError(new ScannerError(s) {Region = Region});
        }

        /// <summary>
        /// Every character read goes through the input provider here; this scanner never pushes a
        /// character back, so lookahead lives only in the field c.
        /// </summary>
        private char GetC()
        {
            return input.GetC();
        }

        /// <summary>
        /// First-in, first-out queue of lexemes found while scanning another one, such as the '..'
        /// after an integer in 1..10 or the '#' after an unknown name; GetLex returns these before
        /// reading more input.
        /// </summary>
        private readonly List<CompositeLex> BufferLex = new List<CompositeLex>();

        protected internal BaseScanner(ICharProvider input)
        {
            this.input = input;
            // Reads the first character ahead so that every GetLex call can start with c already
            // holding the next character.
            c = GetC();
        }

        private CompositeLex CompositeLex(ILexeme lex)
        {
            // Tags a lexeme with the Region saved for the current call, so a lexeme queued in
            // BufferLex during a call carries that call's start position too.
            return new CompositeLex(lex, Region);
        }

        protected internal Region Region { get; set; }

        private void SaveRegion()
        {
            // Stores a clone of the provider's current region as the start of the next lexeme;
            // GetLex calls this at its start and again after each skipped whitespace character.
            Region = input.Region.Clone();
        }

        private bool Check__Skip()
        {
            // Allows a single underscore between digits: a '_' in c is skipped and the next
            // character loaded, and a second '_' right after throws the underscore panic. For
            // 1_000 the underscore never reaches s; 1__000 is an error. The return value is always
            // true.
            if (c == '_')
            {
                c = GetC();
                if (c == '_') throw __Panic;
            }
            return true;
        }

        /// <summary>
        /// выделяет лексему из входного потока
        /// </summary>
        public CompositeLex GetLex()
        {
            // No type prefix yet; the Letter state sets this when a name is followed by '#', and
            // the later states of this same call read it.
            var bt = BuiltinTypes.INDEFINITE;
            s = "";
            // The region is saved before the buffer check, but a buffered lexeme keeps the region
            // it was given when it was queued.
            SaveRegion();

            try
            {
                // Queued lexemes come first, in the order they were added, and no input is read
                // for them.
                if (BufferLex.Count != 0)
                {
                    CompositeLex tmp = BufferLex[0];
                    BufferLex.RemoveAt(0);
                    return tmp;
                }

                CS = State.None;

                while (true)
                {
                    switch (CS)
                    {
                        // Entered after '%'. Reads a location letter I, Q, M or S, then an
                        // optional size letter X, B, W, D or L, or '*' for an unknown size, then a
                        // dot-separated list of numbers. %IX1.2 gives location I, size X and
                        // address parts 1 and 2; %QW10 gives Q, W and 10; %M* returns M with size
                        // Unknown and no address.
                        case State.DirectVariable:
                            s += c;
                            DirectVariable.LocationEnum DVLc;

                            if (c == 'I' || c == 'i')
                                DVLc = DirectVariable.LocationEnum.I;
                            else if (c == 'Q' || c == 'q')
                                DVLc = DirectVariable.LocationEnum.Q;
                            else if (c == 'M' || c == 'm')
                                DVLc = DirectVariable.LocationEnum.M;
                            else if (c == 'S' || c == 's')
                                DVLc = DirectVariable.LocationEnum.S;
                            else
                                throw Panic;
                            c = GetC();

                            // Nil stays when no size letter is present, as in %I5, where the
                            // address starts at the current character.
                            var DVSize = DirectVariable.SizeEnum.Nil;

                            if (c == 'X' || c == 'x')
                            {
                                DVSize = DirectVariable.SizeEnum.X; // Bool
                                c = GetC();
                            }
                            else if (c == 'B' || c == 'b')
                            {
                                DVSize = DirectVariable.SizeEnum.B; // byte
                                c = GetC();
                            }
                            else if (c == 'W' || c == 'w')
                            {
                                DVSize = DirectVariable.SizeEnum.W; // word
                                c = GetC();
                            }
                            else if (c == 'D' || c == 'd')
                            {
                                DVSize = DirectVariable.SizeEnum.D; // dword
                                c = GetC();
                            }
                            else if (c == 'L' || c == 'l')
                            {
                                DVSize = DirectVariable.SizeEnum.L; // lword
                                c = GetC();
                            }
                            else if (c == '*')
                            {
                                c = GetC();
                                return CompositeLex(new DirectVariable(DVLc, DirectVariable.SizeEnum.Unknown));
                            }
                            // The address text replaces s, so a later error reports only the
                            // address part.
                            s = "";
                            do
                            {
                                s += c;
                                c = GetC();
                                Check__Skip();
                            } while (c == '.' || !(Char.IsWhiteSpace(c) || FixedLexeme.IsPunctuation(c) || c == ':'));
                            // Each dot-separated part must parse as an Int32; an empty part, as in
                            // 1..2, or a part with letters throws the panic.
                            var t1 = s.Split('.');
                            var t2 = new List<int>();
                            foreach (string str in t1)
                            {
                                int result;
                                if (!Int32.TryParse(str, out result))
                                    throw Panic;
                                t2.Add(result);
                            }
                            DirectVariable DVres = new DirectVariable(DVLc, DVSize, t2);
                            return CompositeLex(DVres);
                        case State.DT:
                            // Reads the text after D#, DT#, TOD# or their long forms. The first
                            // character is always taken; after it, '.', '-' and ':' are kept along
                            // with anything that is not whitespace or punctuation, so one value
                            // can hold both date and time separators.
                            while (c != FixedLexeme.EOF)
                            {
                                s += c;
                                c = GetC();
                                Check__Skip();
                                if (c == '.' || c == '-' || c == ':' ||
                                    !(Char.IsWhiteSpace(c) || FixedLexeme.IsPunctuation(c))) continue;
                                break;
                            }
                            // Only the DATE, DATE_AND_TIME and TIME_OF_DAY prefixes switch to this
                            // state; any other prefix ends in the default panic.
                            switch (bt)
                            {
                                case BuiltinTypes.DATE:
                                    {
                                        // Accepts a four-digit year with two-digit or one-digit
                                        // month and day, parsed with the invariant culture.
                                        string[] fmt = {"yyyy-MM-dd", "yyyy-M-d"};
                                        DateTime data;
                                        if (!DateTime.TryParseExact(s, fmt, CultureInfo.InvariantCulture,
                                            DateTimeStyles.None, out data))
                                            throw Panic;
                                        return CompositeLex(ElementaryType.DATE.MakeInstance(data));
                                    }
                                case BuiltinTypes.DATE_AND_TIME:
                                    {
                                        // TryParseExact takes the first matching format: the
                                        // round-trip form, then date and time joined by '-', with
                                        // one to four fraction digits, with whole seconds, or with
                                        // only hours and minutes.
                                        string[] format =
                                        {
                                            "o",
                                            "yyyy-MM-dd-HH:mm:ss.ffff", "yyyy-MM-dd-HH:mm:ss.fff",
                                            "yyyy-MM-dd-HH:mm:ss.ff", "yyyy-MM-dd-HH:mm:ss.f",
                                            "yyyy-M-d-HH:mm:ss.ff", "yyyy-MM-dd-HH:mm:ss",
                                            "yyyy-M-d-HH:mm:ss", "yyyy-MM-dd-HH:mm", "yyyy-M-d-HH:mm"
                                        };
                                        DateTime data;
                                        if (!DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture,
                                            DateTimeStyles.None, out data))
                                            throw Panic;
                                        return CompositeLex(ElementaryType.DATE_AND_TIME.MakeInstance(data));
                                    }
                                case BuiltinTypes.TIME_OF_DAY:
                                    TimeSpan to;
                                    // TimeSpan.TryParse with no culture argument follows the
                                    // current culture's format rules.
                                    if (!TimeSpan.TryParse(s, out to))
                                        throw Panic;
                                    return CompositeLex(ElementaryType.TIME_OF_DAY.MakeInstance(to));
                                default:
                                    throw Panic;
                            }
                        // Entered after 8#. Collects digits 0 to 7 until whitespace, a
                        // fixed-lexeme character or an operator, then converts them through
                        // Formatter in base 8 with the prefix type. A digit 8 or 9 or a letter
                        // throws; 8# followed directly by a terminator leaves s empty, which
                        // Formatter rejects.
                        case State.Octan:
                            Check__Skip();
                            if ('0' <= c && c <= '7')
                            {
                                s += c;
                                c = GetC();
                            }
                            else if (Char.IsWhiteSpace(c) || FixedLexeme.IsFixedLex(c) != null || FixedLexeme.IsOp(c))
                            {
                                return CompositeLex(OctanFormatter(s, bt));
                            }
                            else throw Panic;
                            break;
                        // Same pattern as the octal state but for 2#, accepting only 0 and 1;
                        // 2#1010 gives 10.
                        case State.Binary:
                            Check__Skip();
                            if (c == '1' || c == '0')
                            {
                                s += c;
                                c = GetC();
                            }
                            else if (Char.IsWhiteSpace(c) || FixedLexeme.IsFixedLex(c) != null || FixedLexeme.IsOp(c))
                            {
                                return CompositeLex(BinaryFormatter(s, bt));
                            }
                            else throw Panic;
                            break;
                        // Entered after 16#; collects hex digits of either case, then converts
                        // them at a terminator.
                        case State.Hex:
                            Check__Skip();
                            if (Char.IsDigit(c) || ('a' <= c && c <= 'f') || ('A' <= c && c <= 'F'))
                            {
                                s += c;
                                c = GetC();
                            }
                            else if (Char.IsWhiteSpace(c) || FixedLexeme.IsFixedLex(c) != null || FixedLexeme.IsOp(c))
                            {
                                // With a type prefix, the hex text is parsed to ulong and handed
                                // on as decimal text, because Formatter reads each character as a
                                // decimal digit value and cannot take letters. The decimal form
                                // then gets the prefix type's range check: WORD#16#FFFF becomes
                                // 65535 and passes, while BYTE#16#100 becomes 256 and throws.
                                if (bt != BuiltinTypes.INDEFINITE)
                                {
                                    ulong hv;
                                    if (!UInt64.TryParse(s, NumberStyles.AllowHexSpecifier, null, out hv))
                                        throw Panic;
                                    return CompositeLex(DecimalFormatter(hv.ToString(CultureInfo.InvariantCulture), bt));
                                }
                                byte v8;
                                // An untyped hex literal gets the smallest unsigned type that holds it,
                                // tried in order: byte, ushort, uint, ulong. More than 16 hex
                                // digits is an error.
                                if (Byte.TryParse(s, NumberStyles.AllowHexSpecifier, null, out v8))
                                {
                                    return CompositeLex(ElementaryType.ANY_INT.MakeInstance(v8));
                                }
                                else
                                {
                                    ushort v16;
                                    if (UInt16.TryParse(s, NumberStyles.AllowHexSpecifier, null, out v16))
                                    {
                                        return CompositeLex(ElementaryType.ANY_INT.MakeInstance(v16));
                                    }
                                    else
                                    {
                                        uint v32;
                                        if (UInt32.TryParse(s, NumberStyles.AllowHexSpecifier, null, out v32))
                                        {
                                            return CompositeLex(ElementaryType.ANY_INT.MakeInstance(v32));
                                        }
                                        else
                                        {
                                            ulong v64;
                                            if (UInt64.TryParse(s, NumberStyles.AllowHexSpecifier, null, out v64))
                                            {
                                                return CompositeLex(ElementaryType.ANY_INT.MakeInstance(v64));
                                            }
                                            else
                                                throw Panic;
                                        }
                                    }
                                }
                            }
                            else throw Panic;
                            break;
                        case State.None: // новая лексема
                            // At end of input the EOF lexeme is returned, and each later call
                            // returns it again since c stays at EOF.
                            if (c == FixedLexeme.EOF) return CompositeLex(FixedLexeme.EOFLex);

                            // '%' starts a direct variable; the '%' itself is consumed and not
                            // kept in s.
                            if (c == '%')
                            {
                                c = GetC();
                                CS = State.DirectVariable;
                            }
                            else if (Char.IsDigit(c))
                            {
                                // A digit starts a number; it begins s and the Number state reads
                                // the rest.
                                s = c.ToString();
                                c = GetC();
                                CS = State.Number;
                            }
                            else if (c == '_' || Char.IsLetter(c))
                            {
                                s += c;
                                if (c == '_')
                                {
                                    c = GetC();
                                    if (!Char.IsLetterOrDigit(c))
                                        throw __Panic;
                                }
                                else c = GetC();
                                CS = State.Letter;
                            }
                            else if (Char.IsWhiteSpace(c)) // парсим пробел
                            {
                                c = GetC();
                                // Moving the saved region past each whitespace character makes the
                                // next lexeme's region start at its own first character.
                                SaveRegion();
                            }
                            else if (c == '(')
                            {
                                s = c.ToString();
                                c = GetC();
                                if (c == '*')
                                {
                                    CS = State.Comment;
                                }
                                else return CompositeLex(FixedLexeme.IsFixedLex('('));
                            }
                            else if (FixedLexeme.IsPunctuation(c))
                            {
                                // Two dots in a row give the '..' range lexeme; any other
                                // punctuation character is returned alone, and the character after
                                // it stays as lookahead.
                                char p = c;
                                c = GetC();
                                if (c == '.' && p == '.')
                                {
                                    c = GetC();
                                    return CompositeLex(FixedLexeme.IsFixedLex(".."));
                                }
                                return CompositeLex(FixedLexeme.IsFixedLex(p));
                            }
                            else if (c == '"')
                            {
                                c = GetC();
                                CS = State.WString;
                            }
                            else if (c == '\'')
                            {
                                c = GetC();
                                CS = State.String;
                            }
                            else if (c == '/')
                            {
                                s = c.ToString();
                                c = GetC();
                                if (c == '/')
                                {
                                    CS = State.CommentLine;
                                }
                                else return CompositeLex(FixedLexeme.IsFixedLex('/'));
                            }
                            else if (c == '{')
                            {
                                c = GetC();
                                CS = State.Pragma;
                            }
                            else if (FixedLexeme.IsOp(c))
                            {
                                // For an operator character the lookahead is not consumed here,
                                // because the Operator state reads it itself.
                                CS = State.Operator;
                            }
                            else
                                throw Panic;
                            break;
                        case State.Number:
                            // Reads decimal digits and skips single underscores between them. The
                            // text read so far is a whole integer, the base of a based literal
                            // before '#', or the integer part of a real.
                            Check__Skip();

                            if (Char.IsDigit(c))
                            {
                                s += c;
                                c = GetC();
                            }
                            else if (c == '#')
                            {
                                // The digits before '#' must parse as a byte equal to 2, 8 or 16,
                                // so 16#1F moves to the hex state with s cleared, while 10# or
                                // 300# throw. A '_' right after '#' is an error, and '#' is added
                                // to s so the reported text shows it.
                                byte fl;
                                if (byte.TryParse(s, out fl))
                                {
                                    if (fl == 2)
                                    {
                                        c = GetC();
                                        if (c == '_')
                                        {
                                            s += "#";
                                            throw Panic;
                                        }
                                        s = "";
                                        CS = State.Binary;
                                    }
                                    else if (fl == 8)
                                    {
                                        c = GetC();
                                        if (c == '_')
                                        {
                                            s += "#";
                                            throw Panic;
                                        }
                                        s = "";
                                        CS = State.Octan;
                                    }
                                    else if (fl == 16)
                                    {
                                        c = GetC();
                                        if (c == '_')
                                        {
                                            s += "#";
                                            throw Panic;
                                        }
                                        s = "";
                                        CS = State.Hex;
                                    }
                                    else throw Panic;
                                }
                                else throw Panic;
                            }
                            else if (c == '.' || c == 'e' || c == 'E') // float number
                            {
                                // The '.', 'e' or 'E' is left in c for the Double state to
                                // examine.
                                CS = State.Double;
                            }
                            else if (Char.IsWhiteSpace(c) || FixedLexeme.IsFixedLex(c) != null)
                            {
                                // At whitespace or a fixed-lexeme character the integer ends and
                                // Formatter converts it in base 10 against any prefix type, so
                                // INT#5 yields an INT and a plain 5 an untyped integer.
                                return CompositeLex(DecimalFormatter(s, bt));
                            }
                            else throw Panic;
                            break;
                        case State.Double:
                            // Handles a fraction, an exponent, or a '..' range operator after an
                            // integer; a real produced here is always untyped, whatever the
                            // prefix.
                            if (c == '.')
                            {
                                c = GetC();
                                // A second dot means the integer was the lower bound of a range.
                                // For 1..10 the integer 1 is returned now and the '..' lexeme is
                                // queued, so the next call returns '..' and the one after that
                                // returns 10.
                                if (c == '.')
                                {
                                    BufferLex.Add(CompositeLex(FixedLexeme.IsFixedLex("..")));
                                    c = GetC();
                                    return CompositeLex(DecimalFormatter(s, bt));
                                }

                                // At least one digit must follow the dot, so 1.x or a trailing
                                // '1.' throws.
                                if (Char.IsDigit(c))
                                {
                                    s += ".";
                                }
                                else throw Panic;
                                while (Char.IsDigit(c))
                                {
                                    s += c;
                                    c = GetC();
                                    Check__Skip();
                                }

                                // An exponent after the fraction loops back into this same state,
                                // where c is now 'e' or 'E' and the exponent branch below runs.
                                // For 2.5e-3 this builds the text 2.5e-3, which yields 0.0025.
                                if (c == 'e')
                                {
                                    CS = State.Double;
                                    continue;
                                }
                                if (c == 'E')
                                {
                                    CS = State.Double;
                                    continue;
                                }
                                // At a terminator the text is parsed with the invariant culture,
                                // so '.' is always the decimal separator. If parsing fails or
                                // another character follows, control reaches the panic after this
                                // branch.
                                if (c != '.' && (Char.IsWhiteSpace(c) || FixedLexeme.IsFixedLex(c) != null || FixedLexeme.IsOp(c)))
                                {
                                    double val;
                                    if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                                    {
                                        return CompositeLex(ElementaryType.ANY_REAL.MakeInstance(val));
                                    }
                                }
                            }
                            else if (c == 'e' || c == 'E')
                            {
                                // The exponent letter must be followed by a sign or a digit, then
                                // any further digits; 1e5 coming straight from the Number state
                                // becomes 100000.
                                s += c;
                                c = GetC();
                                if (c == '+' || c == '-' || Char.IsDigit(c))
                                {
                                    s += c;
                                    c = GetC();
                                    while (Char.IsDigit(c))
                                    {
                                        s += c;
                                        c = GetC();
                                        Check__Skip();
                                    }

                                    if (c != '.' && (Char.IsWhiteSpace(c) || FixedLexeme.IsFixedLex(c) != null || FixedLexeme.IsOp(c)))
                                    {
                                        double val;
                                        if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                                        {
                                            return CompositeLex(ElementaryType.ANY_REAL.MakeInstance(val));
                                        }
                                        else throw Panic;
                                    }
                                }
                            }
                            throw Panic;
                        case State.Time:
                            // Reads the duration after T# or TIME#. The first character is always
                            // taken, so a leading '-' is kept, and '.' is accepted so a fractional
                            // unit survives. Single underscores are dropped by Check__Skip, and
                            // the collected text goes to TimeFormatter.
                            string tmp = "";
                            while (c != FixedLexeme.EOF)
                            {
                                tmp += c;
                                c = GetC();
                                Check__Skip();
                                if (c == '.' || !(Char.IsWhiteSpace(c) || FixedLexeme.IsPunctuation(c) || FixedLexeme.IsOp(c))) continue;
                                break;
                            }
                            s += tmp;
                            return CompositeLex(TimeFormatter(tmp));
                        case State.Bool:
                            // Right after BOOL#, the digits 1 and 0 give TRUE and FALSE directly.
                            // Any other character is read as a name in the Letter state, where it
                            // must turn out to be a fixed lexeme that is a Value.
                            if (c == '1')
                            {
                                c = GetC();
                                return CompositeLex(Value.TRUE);
                            }
                            else if (c == '0')
                            {
                                c = GetC();
                                return CompositeLex(Value.FALSE);
                            }
                            else
                            {
                                CS = State.Letter;
                                break;
                            }
                        case State.Letter:
                            // Collects a name or keyword; a following '#' makes the name a type
                            // prefix, and a terminator ends it as a keyword or identifier.
                            if (c == '#')
                            {
                                if (bt != BuiltinTypes.INDEFINITE) // то, что не может быть с построенным объектом
                                    throw Panic;

                                // Prefix names are matched in upper case against the elementary
                                // type names and the short forms D, DT, T and TOD. CS goes back to
                                // None so the value after '#' is scanned as a new lexeme, while bt
                                // keeps the type.
                                string str = s.ToUpper();
                                c = GetC();
                                CS = State.None;
                                if (str == ElementaryType.BOOL.Name)
                                {
                                    // BOOL## is rejected at once; otherwise the Bool state checks
                                    // for 1 or 0.
                                    if (c == '#') throw Panic;
                                    bt = BuiltinTypes.BOOL;
                                    CS = State.Bool;
                                }
                                else if (str == ElementaryType.BYTE.Name)
                                    bt = BuiltinTypes.BYTE;
                                else if (str == ElementaryType.DATE.Name || str == "D")
                                {
                                    bt = BuiltinTypes.DATE;
                                    CS = State.DT;
                                }
                                else if (str == ElementaryType.DATE_AND_TIME.Name || str == "DT")
                                {
                                    bt = BuiltinTypes.DATE_AND_TIME;
                                    CS = State.DT;
                                }
                                else if (str == ElementaryType.DINT.Name)
                                    bt = BuiltinTypes.DINT;
                                else if (str == ElementaryType.UDINT.Name)
                                    bt = BuiltinTypes.UDINT;
                                else if (str == ElementaryType.INT.Name)
                                    bt = BuiltinTypes.INT;
                                else if (str == ElementaryType.UINT.Name)
                                    bt = BuiltinTypes.UINT;
                                else if (str == ElementaryType.LINT.Name)
                                    bt = BuiltinTypes.LINT;
                                else if (str == ElementaryType.ULINT.Name)
                                    bt = BuiltinTypes.ULINT;
                                else if (str == ElementaryType.LREAL.Name)
                                    bt = BuiltinTypes.LREAL;
                                else if (str == ElementaryType.DWORD.Name)
                                    bt = BuiltinTypes.DWORD;
                                else if (str == ElementaryType.LWORD.Name)
                                    bt = BuiltinTypes.LWORD;
                                else if (str == ElementaryType.REAL.Name)
                                    bt = BuiltinTypes.REAL;
                                else if (str == ElementaryType.SINT.Name)
                                    bt = BuiltinTypes.SINT;
                                else if (str == ElementaryType.USINT.Name)
                                    bt = BuiltinTypes.USINT;
                                else if (str == ElementaryType.STRING.Name)
                                    bt = BuiltinTypes.STRING;
                                else if (str == ElementaryType.WSTRING.Name)
                                    bt = BuiltinTypes.WSTRING;
                                else if (str == ElementaryType.TIME.Name || str == "T")
                                {
                                    CS = State.Time;
                                    bt = BuiltinTypes.TIME;
                                }
                                else if (str == ElementaryType.TIME_OF_DAY.Name || str == "TOD")
                                {
                                    bt = BuiltinTypes.TIME_OF_DAY;
                                    CS = State.DT;
                                }
                                else if (str == ElementaryType.WORD.Name)
                                    bt = BuiltinTypes.WORD;
                                else
                                {
                                    // An unknown name before '#' is returned as an identifier and
                                    // '#' is queued to follow it; a name that is itself a fixed
                                    // lexeme throws instead.
                                    BufferLex.Add(CompositeLex(FixedLexeme.IsFixedLex("#")));
                                    var lex = FixedLexeme.IsFixedLex(str);
                                    if (lex != null)
                                    {
                                        s += c;
                                        throw Panic;
                                    }
                                    return CompositeLex((IDLexeme.AddLex(s)));
                                }
                                // The prefix text is cleared so s holds only the value; the region
                                // is not saved again, so the literal's region starts at the
                                // prefix.
                                s = "";
                            }
                            else if (Char.IsLetterOrDigit(c) || c == '_')
                            {
                                // Letters, digits and underscores all extend the name.
                                s += c;
                                c = GetC();
                            }
                            else if (Char.IsWhiteSpace(c) || FixedLexeme.IsFixedLex(c) != null)
                            {
                                // The upper-cased text is looked up as a fixed lexeme, so keywords
                                // are case-insensitive, while an identifier keeps the case it was
                                // written in.
                                var lex = FixedLexeme.IsFixedLex(s.ToUpper());

                                if (bt == BuiltinTypes.BOOL) // то, что не может быть с построенным объектом
                                {
                                    if (lex == null) throw Panic;
                                    if (lex is Value)
                                        return CompositeLex(lex);
                                    throw Panic;
                                }
                                if (lex != null)
                                {
                                    return CompositeLex(lex);
                                }
                                return CompositeLex(IDLexeme.AddLex(s));
                            }
                            else throw Panic;
                            break;
                        case State.WString:
                            // Double-quoted wide string: each pass handles one character or one
                            // escape and breaks back to the loop until the closing quote.
                            if (c == '$')
                            {
                                c = GetC();
                                if (Escapes.ContainsKey(c))
                                {
                                    s += Escapes[c];
                                    c = GetC();
                                    break;
                                }
                                // Without a table entry the escape is a four-digit hex character
                                // code read from c and the next three characters; $0041 appends
                                // the character with code 0x41. On failure the bad sequence is
                                // added to s for the error report.
                                var str = c + "" + GetC() + GetC() + GetC();
                                ushort q;
                                if (UInt16.TryParse(str, NumberStyles.AllowHexSpecifier, null, out q))
                                {
                                    s += (char)q;
                                    c = GetC();
                                    break;
                                }
                                s = s + "$" + str;
                                throw Panic;
                            }
                            else if (c == '"')
                            {
                                c = GetC();
                                // A double-quoted string is accepted untyped or with the WSTRING
                                // prefix; STRING# before it throws.
                                switch (bt)
                                {
                                    case BuiltinTypes.INDEFINITE:
                                    case BuiltinTypes.WSTRING:
                                        return CompositeLex(ElementaryType.WSTRING.MakeInstance(s));
                                    default:
                                        throw Panic;
                                }
                            }
                            else
                            {
                                // A backslash is stored doubled, as the escapes above are stored
                                // in their escaped form.
                                s += c == '\\' ? "\\\\" : c.ToString();
                                c = GetC();
                            }
                            break;
                        case State.String:
                            // Single-quoted string. Unlike the wide form, a hex escape has two
                            // digits and yields a character from 0 to 255, and a '"' inside is
                            // stored as backslash-quote. The result is typed by the prefix, STRING
                            // when untyped.
                            if (c == '$')
                            {
                                c = GetC();
                                if (Escapes.ContainsKey(c))
                                {
                                    s += Escapes[c];
                                    c = GetC();
                                    break;
                                }
                                var str = c + "";
                                str += GetC();
                                byte b;
                                if (Byte.TryParse(str, NumberStyles.AllowHexSpecifier, null, out b))
                                {
                                    s += (char)b;
                                    c = GetC();
                                    break;
                                }
                                s = s + "$" + str;
                                throw Panic;
                            }
                            else if (c == '"')
                            {
                                s += "\\\"";
                                c = GetC();
                            }
                            else if (c == '\'')
                            {
                                c = GetC();
                                switch (bt)
                                {
                                    case BuiltinTypes.INDEFINITE:
                                    case BuiltinTypes.STRING:
                                        return CompositeLex(ElementaryType.STRING.MakeInstance(s));
                                    case BuiltinTypes.WSTRING:
                                        return CompositeLex(ElementaryType.WSTRING.MakeInstance(s));
                                    default:
                                        throw Panic;
                                }
                            }

                            else
                            {
                                s += c == '\\' ? "\\\\" : c.ToString();
                                c = GetC();
                            }
                            break;
                        case State.Operator:
                            // Reads one operator character, then takes a second only when the pair
                            // is itself a fixed lexeme, so a two-character operator beats its
                            // first character; a third character is never considered.
                            s = c + "";
                            c = GetC();

                            var lx = FixedLexeme.IsFixedLex(s + c) != null;
                            if (!lx) // не встретился двойной спецсимвол
                                return CompositeLex(FixedLexeme.IsFixedLex(s));
                            s += c;
                            c = GetC();
                            return CompositeLex(FixedLexeme.IsFixedLex(s));
                        case State.Comment:
                            // Block comments nest: count rises at each '(*' and falls at each
                            // '*)', so (* a (* b *) c *) ends only at the last '*)'. On entry c
                            // holds the opening '*', which the first read skips.
                            var count = 1;
                            s = "";
                            c = GetC();
                            while (true)
                            {
                                if (c == '*')
                                {
                                    c = GetC();
                                    if (c == ')')
                                    {
                                        c = GetC();
                                        count--;
                                        if (0 == count) break;
                                    }
                                }
                                else if (c == '(')
                                {
                                    c = GetC();
                                    if (c == '*')
                                    {
                                        c = GetC();
                                        count++;
                                    }
                                }
                                else
                                    c = GetC();
                            }
                            // After the comment the machine returns to None and keeps scanning, so
                            // a comment never yields a lexeme.
                            CS = State.None;
                            break;
                        case State.CommentLine:
                            // Skips the second '/' and everything up to the newline, which is left
                            // in c and later skipped as whitespace; the collected text is
                            // discarded.
                            c = GetC();
                            while (true)
                            {
                                if ('\n' == c || c == FixedLexeme.EOF)
                                    break;
                                s += c;
                                c = GetC();
                            }
                            s = "";
                            CS = State.None;
                            break;
                        case State.Pragma:
                            while (true)
                            {
                                if (c == '}')
                                    break;
                                s += c;
                                c = GetC();
                            }
                            c = GetC();
                            return CompositeLex(new PragmaLexeme(s));
                    }
                }
            }
            catch (ScannerPanicException)
            {
                // Recovery skips the rest of the faulty word: it appends characters to s up to
                // whitespace or punctuation, then also consumes that stopping character unless at
                // end of input. For 16#FG followed by a space, the hex state fails at 'G' with s =
                // "F", and the reported text is "FG ".
                do
                {
                    if (c == FixedLexeme.EOF) break;
                    s += c;
                    c = GetC();
                } while (!(char.IsWhiteSpace(c) || FixedLexeme.IsPunctuation(c)));
                if (c != FixedLexeme.EOF)
                {
                    s += c;
                    c = GetC();
                }

                // The error carries the region saved for this call, then scanning restarts with a
                // new GetLex call, so the caller gets the next good lexeme instead of the error.
                AddParserError(s);
                return GetLex();
            }
            catch (EndOfFileException)
            {
                // Running out of input in the middle of a lexeme reports its partial text and
                // returns the EOF lexeme.
                AddParserError(s);
                return CompositeLex((FixedLexeme.IsFixedLex(FixedLexeme.EOF)));
            }
        }


        #region Format lits

        /// <summary>
        /// Sign found on the first character of a digit string given to Formatter.
        /// </summary>
        private enum FormFlag
        {
            Minus, Plus, Nothing
        }

        /// <summary>
        /// Converts digit characters in base mult (the scanner passes 2, 8 or 10) to a constant of
        /// the type named by cast, with that type's range check. Characters are read from the
        /// right, each adding its digit value times the growing power of the base: "17" in base 8
        /// gives 7 * 1 + 1 * 8 = 15.
        /// </summary>
        private static IConstLexeme Formatter(string str, byte mult, BuiltinTypes cast)
        {
            // An empty string, as after 2# with no digits, is a scanning error.
            if (str == "") throw Panic;
            FormFlag flag;
            if (str[0] == '-') flag = FormFlag.Minus;
            else if (str[0] == '+') flag = FormFlag.Plus;
            else flag = FormFlag.Nothing;

            ulong res = 0;
            var degree = (ulong)1;

            for (int i = str.Length - 1; i >= 0; i--)
            {
                res += (byte)((byte)(str[i]) - (byte)'0') * degree;
                degree *= mult;
            }


            // Untyped values and unsigned targets are handled first when the text has no minus
            // sign; a type with no case here, such as INT, falls through to the signed block when
            // the text carries no sign.
            if (flag == FormFlag.Plus || flag == FormFlag.Nothing)
                switch (cast)
                {
                    case BuiltinTypes.INDEFINITE:
                        // An untyped value above Int64.MaxValue stays a ulong; anything else
                        // becomes a long, so 5 is stored as a long.
                        if (Int64.MaxValue < res) // uint64 only
                        {
                            return ElementaryType.ANY_INT.MakeInstance(res);
                        }
                        return ElementaryType.ANY_INT.MakeInstance((long)res);
                    case BuiltinTypes.BOOL:
                        // Only 0 and 1 convert to a bool; any other value throws.
                        if (res == 1)
                            return Value.TRUE;
                        else if (res == 0)
                            return Value.FALSE;
                        throw Panic;
                    // Each unsigned type checks the upper bound of its width: USINT#255 passes and
                    // USINT#256 throws, while ULINT and LWORD take any ulong.
                    case BuiltinTypes.USINT:
                        if (res <= Byte.MaxValue)
                            return ElementaryType.USINT.MakeInstance((long)res);
                        throw Panic;
                    case BuiltinTypes.UINT:
                        if (res <= System.UInt16.MaxValue)
                            return ElementaryType.UINT.MakeInstance((long)res);
                        throw Panic;
                    case BuiltinTypes.UDINT:
                        if (res <= UInt32.MaxValue)
                            return ElementaryType.UDINT.MakeInstance((long)res);
                        throw Panic;
                    case BuiltinTypes.ULINT:
                        return ElementaryType.ULINT.MakeInstance(res);
                    case BuiltinTypes.BYTE:
                        if (res <= Byte.MaxValue)
                            return ElementaryType.BYTE.MakeInstance((byte)res);
                        throw Panic;
                    case BuiltinTypes.WORD:
                        if (res <= UInt16.MaxValue)
                            return ElementaryType.WORD.MakeInstance((ushort)res);
                        throw Panic;
                    case BuiltinTypes.DWORD:
                        if (res <= UInt32.MaxValue)
                            return ElementaryType.DWORD.MakeInstance((uint)res);
                        throw Panic;
                    case BuiltinTypes.LWORD:
                        return ElementaryType.LWORD.MakeInstance(res);
                    case BuiltinTypes.REAL:
                        // REAL and LREAL take the value as a double with no range check.
                        return ElementaryType.REAL.MakeInstance((double)res);
                    case BuiltinTypes.LREAL:
                        return ElementaryType.LREAL.MakeInstance((double)res);
                }
            // Unsigned text reaches this block only when the first switch had no case for the
            // type, as with SINT, INT, DINT or LINT; an unsigned type with a minus sign has no
            // case in either block and ends in the final panic.
            if (flag == FormFlag.Minus || flag == FormFlag.Nothing)
            {
                // The sum is cast to long before any negation; INT#40000 gives v = 40000, above
                // 32767, and throws.
                var v = flag == FormFlag.Nothing ? (long)res : -(long)res;
                switch (cast)
                {
                    case BuiltinTypes.INDEFINITE:
                        return ElementaryType.ANY_INT.MakeInstance(v);
                    case BuiltinTypes.SINT:
                        if (-128 <= v && v <= 127)
                            return ElementaryType.SINT.MakeInstance(v);
                        throw Panic;
                    case BuiltinTypes.INT:
                        if (-32768 <= v && v <= 32767)
                            return ElementaryType.INT.MakeInstance(v);
                        throw Panic;
                    case BuiltinTypes.DINT:
                        if (-2147483648L <= v && v <= 2147483647L)
                            return ElementaryType.DINT.MakeInstance(v);
                        throw Panic;
                    case BuiltinTypes.LINT:
                        return ElementaryType.LINT.MakeInstance(v);
                    case BuiltinTypes.REAL:
                        return ElementaryType.REAL.MakeInstance((double)v);
                    case BuiltinTypes.LREAL:
                        return ElementaryType.LREAL.MakeInstance((double)v);
                }
            }
            // Types with no case in either block, such as TIME, DATE or STRING, throw, so STRING#5
            // is a scanning error.
            throw Panic;
        }

        public static IConstLexeme Formatter(string str, byte mult)
        {
            // Converts a digit string with no prefix type, giving an untyped integer.
            return Formatter(str, mult, BuiltinTypes.INDEFINITE);
        }

        /// <summary>
        /// The three wrappers below fix the base for the scanner's binary, octal and decimal states
        /// and pass the prefix type on.
        /// </summary>
        private static IConstLexeme BinaryFormatter(string str, BuiltinTypes bt)
        {
            return Formatter(str, 2, bt);
        }

        private static IConstLexeme OctanFormatter(string str, BuiltinTypes bt)
        {
            return Formatter(str, 8, bt);
        }

        private static IConstLexeme DecimalFormatter(string str, BuiltinTypes bt)
        {
            return Formatter(str, 10, bt);
        }

        public static Value TimeFormatter(string str)
        {
            // Converts duration text such as 1d2h30m, 1.5h or -250ms into a TIME value. The text
            // is lower-cased, so units are case-insensitive, and a leading '-' negates the result.
            // Units must appear in the order d, h, m, s, ms, each at most once. Only the last unit
            // may have a fraction, which is combined with the earlier whole units into
            // milliseconds.
            int d = 0, h = 0, m = 0, s = 0, ms = 0;
            bool minus = false;
            bool done = false;
            TimeSpan tms = new TimeSpan();
            var builder = new StringBuilder(str.ToLower());

            // The sign is removed before splitting so it is not read as part of the first number.
            if (builder[0] == '-')
            {
                minus = true;
                builder.Remove(0, 1);
            }

            // 'ms' is swapped for '#' before the single letters are split out, or its 'm' and 's'
            // would be read as minutes and seconds; '#' turns back into ' ms ' afterwards.
            builder.Replace("ms", "#");
            // An underscore after a unit letter is dropped before the split, so 1d_2h reads like
            // 1d2h.
            builder.Replace("d_", "d");
            builder.Replace("h_", "h");
            builder.Replace("m_", "m");
            builder.Replace("s_", "s");
            // Padding each unit with spaces and splitting on spaces gives number, unit, number,
            // unit and a trailing empty piece: 1d2h becomes "1 d 2 h ", which splits into 1, d, 2,
            // h and an empty string.
            builder.Replace("d", " d ");
            builder.Replace("h", " h ");
            builder.Replace("m", " m ");
            builder.Replace("s", " s ");
            builder.Replace("#", " ms ");
            string[] tmp = builder.ToString().Split(new[] { ' ' });

            // index points at the expected unit piece and index - 1 at its number, and each whole
            // unit moves index on by two. Once index equals the piece count, which includes the
            // trailing empty piece, every unit has been consumed: for 1d2h, d and h move index
            // from 1 to 3 to 5, matching the 5 pieces.
            int index = 1;
            if (tmp.Length > index && tmp[index] == "d")
            {
                if (Int32.TryParse(tmp[index - 1], out d))
                {
                    index += 2;
                }
                else
                {
                    // A fractional day must be the last unit, which the piece-count check
                    // enforces; 1.5d gives 1000 * 86400 * 1.5 = 129600000 ms.
                    double val;
                    if (double.TryParse(tmp[index - 1], NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                    {
                        ms = (int)(1000 * (60 * 60 * 24 * val));
                        if (tmp.Length != index + 2) throw Panic;
                        tms = new TimeSpan(0, 0, 0, 0, ms);
                        done = true;
                    }
                    else throw Panic;
                }
            }
            // Text with only whole days ends here; the same check follows each unit stage below.
            if (!done && tmp.Length == index)
            {
                tms = new TimeSpan(d, h, m, s, ms);
                done = true;
            }

            // Hours: a whole number is stored, while a fraction is added to the days already read,
            // so 1d1.5h gives 1000 * 3600 * 25.5 = 91800000 ms.
            if (!done && tmp[index] == "h")
            {
                if (Int32.TryParse(tmp[index - 1], out h))
                {
                    index += 2;
                }
                else
                {
                    double val;
                    if (double.TryParse(tmp[index - 1], NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                    {
                        ms = (int)(1000 * 60 * 60 * (val + d * 24));
                        if (tmp.Length != index + 2) throw Panic;
                        tms = new TimeSpan(0, 0, 0, 0, ms);
                        done = true;
                    }
                    else throw Panic;
                }
            }
            if (!done && tmp.Length == index)
            {
                tms = new TimeSpan(d, h, m, s, ms);
                done = true;
            }

            // Minutes follow the same pattern; a fractional value adds 60 per hour and 1440 per
            // day before converting to milliseconds.
            if (!done && tmp[index] == "m")
            {
                if (Int32.TryParse(tmp[index - 1], out m))
                {
                    index += 2;
                }
                else
                {
                    double val;
                    if (Double.TryParse(tmp[index - 1], NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                    {
                        ms = (int)(1000 * 60 * (val + 60 * h + 60 * 24 * d));
                        if (tmp.Length != index + 2) throw Panic;
                        tms = new TimeSpan(0, 0, 0, 0, ms);
                        done = true;
                    }
                    else throw Panic;
                }
            }
            if (!done && tmp.Length == index)
            {
                tms = new TimeSpan(d, h, m, s, ms);
                done = true;
            }

            // Seconds follow the same pattern; 1m2.5s gives 1000 * (2.5 + 60) = 62500 ms.
            if (!done && tmp[index] == "s")
            {
                if (Int32.TryParse(tmp[index - 1], out s))
                {
                    index += 2;
                }
                else
                {
                    double val;
                    if (Double.TryParse(tmp[index - 1], NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                    {
                        ms = (int)(1000 * (val + 60 * m + 60 * 60 * h + 60 * 60 * 24 * d));
                        if (tmp.Length != index + 2) throw Panic;
                        tms = new TimeSpan(0, 0, 0, 0, ms);
                        done = true;
                    }
                    else throw Panic;
                }
            }
            if (!done && tmp.Length == index)
            {
                tms = new TimeSpan(d, h, m, s, ms);
                done = true;
            }

            // Milliseconds come last: 250ms alone gives 250, and a fractional value is added to
            // the whole units converted to milliseconds and then truncated, so 1s2.5ms gives 1002.
            if (!done && tmp[index] == "ms")
            {
                if (Int32.TryParse(tmp[index - 1], out ms))
                {
                    index += 2;
                }
                else
                {
                    double val;
                    if (Double.TryParse(tmp[index - 1], NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                    {
                        ms = (int)(val + 1000 * (60 * (60 * (24 * d + h) + m) + s));
                        if (tmp.Length != index + 2) throw Panic;
                        tms = new TimeSpan(0, 0, 0, 0, ms);
                        done = true;
                    }
                    else throw Panic;
                }
            }
            if (!done && tmp.Length == index)
            {
                tms = new TimeSpan(d, h, m, s, ms);
                done = true;
            }


            // If no stage consumed every piece, as with units out of order in 2h1d, done stays
            // false and the text is an error.
            if (done)
                return ElementaryType.TIME.MakeInstance(minus ? tms.Negate() : tms);
            throw Panic;
        }

        #endregion
    }
}
