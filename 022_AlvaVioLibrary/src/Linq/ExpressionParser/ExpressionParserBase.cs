using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Linq.Dynamic.Core.Exceptions;
using System.Linq.Expressions;

namespace AlvaVio.Library.Linq.ExpressionParser
{
    /// <summary>
    /// Вид лексемы разбираемого текста
    /// </summary>
    public enum TokenId
    {
        Unknown,
        End,
        Identifier,
        StringLiteral,
        IntegerLiteral,
        RealLiteral,
        BasedNumberLiteral,
        Exclamation,
        Percent,
        Amphersand,
        OpenParen,
        CloseParen,
        Asterisk,
        Plus,
        Comma,
        Minus,
        Dot,
        Slash,
        Colon,
        LessThan,
        Equal,
        GreaterThan,
        Question,
        OpenBracket,
        CloseBracket,
        OpenBrace,
        CloseBrace,
        Bar,
        ExclamationEqual,
        DoubleAmphersand,
        LessThanEqual,
        LessGreater,
        DoubleEqual,
        GreaterThanEqual,
        DoubleBar
    }

    /// <summary>
    /// Лексема: вид, текст и позиция начала в тексте
    /// </summary>
    public struct Token
    {
        public TokenId id;
        public string text;
        public int pos;
    }

    /// <summary>
    /// Основа разборщиков текста: лексемы для разбора наследником и разбор вложенного выражения
    /// (условия над параметром it и внешними значениями) средствами System.Linq.Dynamic.Core.
    /// </summary>
    public class ExpressionParserBase
    {
        private static readonly Dictionary<string, Type> AdditionalTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Разбираемый текст
        /// </summary>
        protected string text;

        /// <summary>
        /// Позиция за текущей лексемой
        /// </summary>
        protected int textPos;

        /// <summary>
        /// Текущая лексема
        /// </summary>
        protected Token token;

        /// <summary>
        /// Неявный параметр выражения (параметр без имени или первый)
        /// </summary>
        protected ParameterExpression it;

        private readonly ParameterExpression[] _parameters;
        private readonly object[] _values;

        public ExpressionParserBase(ParameterExpression[] parameters, string expression, object[] values)
        {
            _parameters = parameters ?? new ParameterExpression[0];
            _values = values ?? new object[0];
            it = _parameters.FirstOrDefault(p => string.IsNullOrEmpty(p.Name)) ?? _parameters.FirstOrDefault();
            text = expression ?? string.Empty;
            SetTextPos(0);
            NextToken();
        }

        /// <summary>
        /// Тип, доступный в выражениях под именем alias
        /// </summary>
        public static void RegisterAdditionalType(Type type, string alias)
        {
            lock (AdditionalTypes)
                AdditionalTypes[alias] = type;
        }

        /// <summary>
        /// Переход к позиции текста (следующая лексема читается с нее)
        /// </summary>
        protected void SetTextPos(int pos)
        {
            textPos = pos;
        }

        protected void NextToken()
        {
            while (textPos < text.Length && char.IsWhiteSpace(text[textPos]))
                textPos++;
            int start = textPos;
            TokenId id;
            if (textPos >= text.Length)
                id = TokenId.End;
            else
            {
                char ch = text[textPos];
                if (char.IsLetter(ch) || ch == '_' || ch == '@')
                {
                    do textPos++; while (textPos < text.Length && (char.IsLetterOrDigit(text[textPos]) || text[textPos] == '_'));
                    id = TokenId.Identifier;
                    if (textPos < text.Length && text[textPos] == '#')
                    {
                        // typed literal such as INT#5 or T#1s
                        do textPos++; while (textPos < text.Length && !char.IsWhiteSpace(text[textPos]) && ",)]}:".IndexOf(text[textPos]) < 0);
                        id = TokenId.BasedNumberLiteral;
                    }
                }
                else if (char.IsDigit(ch))
                {
                    id = TokenId.IntegerLiteral;
                    while (textPos < text.Length && (char.IsDigit(text[textPos]) || text[textPos] == '_'))
                        textPos++;
                    if (textPos < text.Length && text[textPos] == '#')
                    {
                        do textPos++; while (textPos < text.Length && (char.IsLetterOrDigit(text[textPos]) || text[textPos] == '_'));
                        id = TokenId.BasedNumberLiteral;
                    }
                    else
                    {
                        if (textPos + 1 < text.Length && text[textPos] == '.' && char.IsDigit(text[textPos + 1]))
                        {
                            id = TokenId.RealLiteral;
                            textPos++;
                            while (textPos < text.Length && char.IsDigit(text[textPos]))
                                textPos++;
                        }
                        if (textPos < text.Length && (text[textPos] == 'e' || text[textPos] == 'E'))
                        {
                            id = TokenId.RealLiteral;
                            textPos++;
                            if (textPos < text.Length && (text[textPos] == '+' || text[textPos] == '-'))
                                textPos++;
                            while (textPos < text.Length && char.IsDigit(text[textPos]))
                                textPos++;
                        }
                        if (textPos < text.Length && "FfDdMm".IndexOf(text[textPos]) >= 0)
                            textPos++;
                    }
                }
                else if (ch == '"' || ch == '\'')
                {
                    textPos++;
                    while (true)
                    {
                        if (textPos >= text.Length)
                            throw ParseError(start, "Незавершенная строка");
                        if (text[textPos] == ch)
                        {
                            textPos++;
                            if (textPos >= text.Length || text[textPos] != ch)
                                break;
                        }
                        textPos++;
                    }
                    id = TokenId.StringLiteral;
                }
                else
                    id = ReadPunctuation(ch);
            }
            token.id = id;
            token.pos = start;
            token.text = text.Substring(start, textPos - start);
        }

        private TokenId ReadPunctuation(char ch)
        {
            char next = textPos + 1 < text.Length ? text[textPos + 1] : '\0';
            string pair = new string(new[] { ch, next });
            var pairs = new Dictionary<string, TokenId>
            {
                { "!=", TokenId.ExclamationEqual }, { "&&", TokenId.DoubleAmphersand }, { "<=", TokenId.LessThanEqual },
                { "<>", TokenId.LessGreater }, { "==", TokenId.DoubleEqual }, { ">=", TokenId.GreaterThanEqual }, { "||", TokenId.DoubleBar }
            };
            TokenId id;
            if (pairs.TryGetValue(pair, out id))
            {
                textPos += 2;
                return id;
            }
            const string singles = "!%&()*+,-./:<=>?[]{}|";
            var ids = new[]
            {
                TokenId.Exclamation, TokenId.Percent, TokenId.Amphersand, TokenId.OpenParen, TokenId.CloseParen, TokenId.Asterisk,
                TokenId.Plus, TokenId.Comma, TokenId.Minus, TokenId.Dot, TokenId.Slash, TokenId.Colon, TokenId.LessThan,
                TokenId.Equal, TokenId.GreaterThan, TokenId.Question, TokenId.OpenBracket, TokenId.CloseBracket,
                TokenId.OpenBrace, TokenId.CloseBrace, TokenId.Bar
            };
            int index = singles.IndexOf(ch);
            if (index < 0)
                throw ParseError(textPos, "Недопустимый символ '{0}'", ch);
            textPos++;
            return ids[index];
        }

        protected void ValidateToken(TokenId t)
        {
            if (token.id != t)
                throw ParseError("Ожидается {0}", t);
        }

        protected Exception ParseError(string format, params object[] args)
        {
            return ParseError(token.pos, format, args);
        }

        protected Exception ParseError(int pos, string format, params object[] args)
        {
            return new ParseException(string.Format(CultureInfo.CurrentCulture, format, args), pos);
        }

        /// <summary>
        /// Разбор выражения с текущей лексемы до закрывающей скобки (или конца текста) того же уровня;
        /// разборщик остается на этой лексеме.
        /// </summary>
        protected Expression ParseExpression()
        {
            int start = token.pos;
            int depth = 0;
            while (token.id != TokenId.End)
            {
                if (token.id == TokenId.OpenParen || token.id == TokenId.OpenBracket || token.id == TokenId.OpenBrace)
                    depth++;
                else if (token.id == TokenId.CloseParen || token.id == TokenId.CloseBracket || token.id == TokenId.CloseBrace)
                {
                    if (depth == 0)
                        break;
                    depth--;
                }
                NextToken();
            }
            var expression = text.Substring(start, token.pos - start);
            var lambda = DynamicExpressionParser.ParseLambda(CreateConfig(), false, _parameters, null, expression, _values);
            return lambda.Body;
        }

        private static ParsingConfig CreateConfig()
        {
            var config = new ParsingConfig { ResolveTypesBySimpleName = true };
            lock (AdditionalTypes)
                config.CustomTypeProvider = new AliasTypeProvider(config, new Dictionary<string, Type>(AdditionalTypes));
            return config;
        }

        /// <summary>
        /// Поставщик типов выражений с зарегистрированными алиасами
        /// </summary>
        private class AliasTypeProvider : DefaultDynamicLinqCustomTypeProvider, IDynamicLinqCustomTypeProvider
        {
            private readonly Dictionary<string, Type> _aliases;

            public AliasTypeProvider(ParsingConfig config, Dictionary<string, Type> aliases)
                : base(config, aliases.Values.ToList(), false)
            {
                _aliases = aliases;
            }

            Type IDynamicLinqCustomTypeProvider.ResolveTypeBySimpleName(string simpleTypeName)
            {
                Type type;
                return _aliases.TryGetValue(simpleTypeName, out type) ? type : base.ResolveTypeBySimpleName(simpleTypeName);
            }
        }
    }
}
