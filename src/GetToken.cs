using System.Collections;
using System.Collections.Generic;

namespace OpalCalc
{
    /// <summary>The tokenizer: enumerates the tokens of a text as strings.</summary>
    /// <remarks>
    /// A token is a run of spaces, a number (digits with the point symbol and an exponent such
    /// as 5E-3), a number in another base (g`e2a.c8, 2`101), a word (a letter followed by
    /// letters, digits, sub- and superscripts), a quoted string, an operator of RPN's table
    /// (two-character forms first) or any other single character.
    /// </remarks>
    public class GetToken : IEnumerable<string>
    {
        public string text;
        public int start;
        public string oldNonSpaceToken;
        public string token;
        public int left;
        public TokenType type;

        char pointSymbol;
        bool skipSpaces;
        bool keepQuotes;

        static readonly string[] twoCharOps = { "||", "&&", "!=", "==", "<=", ">=", "<<", ">>" };

        public GetToken(string text, int start, string mode, bool skipSpaces, char pointSymbol, bool keepQuotes)
        {
            this.text = text ?? "";
            this.start = start;
            this.skipSpaces = skipSpaces;
            this.pointSymbol = pointSymbol;
            this.keepQuotes = keepQuotes;
        }

        public IEnumerator<string> GetEnumerator()
        {
            oldNonSpaceToken = null;
            string lastNonSpace = null;
            int i = start;
            while (i < text.Length)
            {
                int end = tokenEnd(i);
                string t = text.Substring(i, end - i);
                i = end;
                if (type == TokenType.SPACE && skipSpaces)
                {
                    continue;
                }
                if (t[0] == '"' && !keepQuotes)
                {
                    continue;
                }
                token = t;
                oldNonSpaceToken = lastNonSpace;
                yield return t;
                if (type != TokenType.SPACE)
                {
                    lastNonSpace = t;
                }
            }
            token = null;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>Sets left to the start of the token that holds the character at index.</summary>
        public void previous(int index)
        {
            left = 0;
            int i = 0;
            while (i < text.Length)
            {
                int end = tokenEnd(i);
                if (index < end)
                {
                    left = i;
                    return;
                }
                i = end;
            }
            left = text.Length;
        }

        /// <summary>Sets token to the token that starts at index ("" past the end).</summary>
        public void next(int index)
        {
            if (index < 0 || index >= text.Length)
            {
                token = "";
                return;
            }
            token = text.Substring(index, tokenEnd(index) - index);
        }

        public static bool isWordStart(char c)
        {
            return char.IsLetter(c) || c == '£' || c == '$' || c == '€' || c == '¥' || c == '₹' || c == 'π' || c == 'τ';
        }

        public static bool isWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '²' || c == '³' || (c >= '₀' && c <= '₉') || c == '\\';
        }

        bool isDigit(char c) { return c >= '0' && c <= '9'; }

        /// <summary>The index just past the token starting at i; sets type.</summary>
        int tokenEnd(int i)
        {
            char c = text[i];
            int n = text.Length;
            if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
            {
                type = TokenType.SPACE;
                while (i < n && (text[i] == ' ' || text[i] == '\t' || text[i] == '\r' || text[i] == '\n')) { i++; }
                return i;
            }
            // a number in another base: one character naming the base, a backquote, then digits
            if (i + 1 < n && text[i + 1] == '`' && char.IsLetterOrDigit(c) && (i == 0 || !char.IsLetterOrDigit(text[i - 1])))
            {
                type = TokenType.NUMBER;
                i += 2;
                if (i < n && text[i] == '-') { i++; }
                while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == pointSymbol)) { i++; }
                return i;
            }
            if (isDigit(c) || (c == pointSymbol && i + 1 < n && isDigit(text[i + 1])))
            {
                type = TokenType.NUMBER;
                while (i < n && isDigit(text[i])) { i++; }
                if (i + 1 < n && text[i] == pointSymbol && isDigit(text[i + 1]))
                {
                    i++;
                    while (i < n && isDigit(text[i])) { i++; }
                }
                if (i < n && (text[i] == 'E' || text[i] == 'e'))
                {
                    int j = i + 1;
                    if (j < n && (text[j] == '+' || text[j] == '-')) { j++; }
                    if (j < n && isDigit(text[j]))
                    {
                        i = j;
                        while (i < n && isDigit(text[i])) { i++; }
                    }
                }
                return i;
            }
            if (isWordStart(c))
            {
                type = TokenType.WORD;
                // currency signs and π, τ stand alone
                if (!char.IsLetter(c) || c == 'π' || c == 'τ') { return i + 1; }
                while (i < n && isWordChar(text[i])) { i++; }
                return i;
            }
            if (c == '"')
            {
                type = TokenType.WORD;
                int close = text.IndexOf('"', i + 1);
                return close < 0 ? n : close + 1;
            }
            foreach (string op in twoCharOps)
            {
                if (string.CompareOrdinal(text, i, op, 0, 2) == 0)
                {
                    type = TokenType.OPERATOR;
                    return i + 2;
                }
            }
            if (c == '(' || c == '[' || c == '{') { type = TokenType.LBRACKET; }
            else if (c == ')' || c == ']' || c == '}') { type = TokenType.RBRACKET; }
            else { type = TokenType.OPERATOR; }
            return i + 1;
        }
    }
}
