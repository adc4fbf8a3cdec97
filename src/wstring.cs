/*
 * String helpers for display, range editing with and without clamping, line-ending conversion,
 * whitespace removal and matching at a position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO.Compression;

namespace OpalCalc{
    public static class wstring{
        /// <summary>
        /// Wraps each key in underscores, adds the value wrapped the same way when it is not null,
        /// and ends each entry with a newline.
        /// </summary>
        public static string displayDictionary(Dictionary<string, string> d){
            StringBuilder sb = new StringBuilder();
            foreach (string s in d.Keys){
                sb.Append("_"+s+"_");
                if (d[s] != null)
                    sb.Append("_"+d[s].ToString()+"_");
                sb.Append("\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only the keys are written, each wrapped in underscores and followed by a space.
        /// </summary>
        public static string displayDictionary2(Dictionary<string, udata> d){
            StringBuilder sb = new StringBuilder();
            foreach (string s in d.Keys){
                sb.Append("_"+s+"_ ");
            }

            return sb.ToString();
        }

        // returns 'word' from a to b in line (b non-inclusive)
        public static string substring(string s, int from, int to){
            // The character at "to" is excluded; Substring throws if either end is out of range.
            return s.Substring(from, to-from);
        }

        // shows what character it is at and what is before and after it
        public static void pinpoint(string line, int i){
            string before, after;

            // Index i must be a valid position in line. The characters on either side are shown,
            // with "<start>" or "<finish>" at the edges.
            if (i==0)
                before = "<start>";
            else
                before = ""+line[i-1];

            if (i >= line.Length-1)
                after = "<finish>";
            else
                after = ""+line[i+1];

            MessageBox.Show("..."+before+"_"+line[i]+"_"+after+"...");
		}

        // convens line to from i to j with replaceWord
        public static string replaceRange(string line, int from, int to, string replaceWord){
            // Example: replaceRange("abcdef", 1, 3, "X") removes "bc" and gives "aXdef".
            line = line.Remove(from, to-from);
            line = line.Insert(from, replaceWord);
            return line;
        }

		// from http://stackoverflow.com/questions/1909189/create-a-unicode-rich-textbox
		public static string GetRtfUnicodeOfChar(char c){
			if (c < 128)
				return c.ToString();
			return "\\u"+Convert.ToUInt32(c)+"?";
		}

        public static string toNewlineCarriageReturns(string s){
            // "\r\n" is replaced first; otherwise the later "\r" replacement would turn each pair
            // into two newlines.
            s = s.Replace("\r\n", "\n");
            s = s.Replace("\r", "\n");
            return s;
        } 

        public static string toNotepadCarriageReturns(string s){
            // Existing "\r\n" pairs are collapsed first so they do not become "\r\r\n". A lone
            // "\r" is left as it is.
            s = s.Replace("\r\n", "\n");
            s = s.Replace("\n", "\r\n");
            return s;
        }

        public static StringBuilder toNotepadCarriageReturns(StringBuilder s){
            // StringBuilder.Replace changes the builder in place, so the caller's builder is
            // modified and the same instance is returned.
            s = s.Replace("\r\n", "\n");
            s = s.Replace("\n", "\r\n");
            return s;
        }

		// returns string with range removed, but wont overflow the end or beyond
		public static string removeSafe(string s, int left, int right){
			// Out-of-range bounds are clamped, e.g. removeSafe("abc", -2, 10) removes everything
			// and gives "". A reversed range returns s unchanged.
			if (left < 0)
				left = 0;
			if (right > s.Length)
				right = s.Length;
			if (right < left)
				return s;
			return s.Remove(left, right - left);
		}

		// returns substring but wont overflow the end or beyond
		public static string substringSafe(string s, int left, int right){
			if (left < 0)
				left = 0;
			if (right > s.Length)
				right = s.Length;
			if (right < left)
				return "";
			return s.Substring(left, right - left);
		}

        /// <summary>
        /// Compares char by char with no culture rules; an empty word always gives true.
        /// </summary>
        public static bool endsWith(string text, string word){
            int textLen = text.Length;
            int wordLen = word.Length;

            if (wordLen > textLen)
                return false;

            for (int i=0; i < wordLen; i++){
                if (text[textLen-wordLen+i] != word[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the whole string; an index outside the text throws.
        /// </summary>
        public static void replaceChar(ref string text, int index, char c){
            char[] arr = text.ToCharArray();
            arr[index] = c;
            text = new string(arr);
        }

        public static int countCharInString(string s, char c){
            int count = 0;
            for (int i=0; i<s.Length; i++){
                if (s[i]==c)
                    count++;
            }
            return count;
        }

        // removes spaces, tabs, \n, \r 
        public static string removeAllWhitespace(string n, bool ignoreSpaceInsideQuotes = false){
            StringBuilder sb = new StringBuilder();
            bool insideQuotes = false;
            for (int i=0; i<n.Length; i++){
                // A quote that is not preceded by a backslash toggles quote mode. Both quote marks
                // are kept, and all whitespace between them is kept too.
                if (ignoreSpaceInsideQuotes && n[i]=='\"' && (i==0 || n[i-1] != '\\')) insideQuotes = !insideQuotes;
                if (insideQuotes || (n[i] != ' ' && n[i] != '\r' && n[i] != '\n' && n[i] != '\t'))
                    sb.Append(n[i]);
            }
            return sb.ToString();
        }

        public static bool match(string s, string find, int i){
            for (int j=0; j<find.Length; j++){
                // Returns false if find would run past the end of s. An empty find always matches.
                if (i+j==s.Length || s[i+j] != find[j])
                    return false;
            }
            return true;
        }
    }
}
