using System.Collections;
using System.Collections.Generic;

namespace OpalCalc
{
    /// <summary>The tokenizer: enumerates the tokens of a text as strings.</summary>
    public class GetToken : IEnumerable<string>
    {
        public string text;
        public int start;
        public string oldNonSpaceToken;
        public string token;
        public int left;

        public GetToken(string text, int start, string mode, bool skipSpaces, char pointSymbol, bool keepQuotes)
        {
            this.text = text ?? "";
            this.start = start;
        }

        public IEnumerator<string> GetEnumerator()
        {
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public void previous(int index) { left = index; }

        public void next(int index) { token = ""; }
    }
}
