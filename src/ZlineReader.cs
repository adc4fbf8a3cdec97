/*
 * Splits text into lines after turning "\r\n" and lone "\r" into "\n". Enumeration calls _readLine
 * repeatedly, and each call advances Position past one line. Lines can be returned with their "\n"
 * kept, and empty lines can be skipped.
 */
using System.Collections;
using System.Collections.Generic;

namespace OpalCalc
{
	// StringReader wanted instead a string for memory optimization, however <- is not full width and cannot deal with certain characters...

	class ZlineReader : IEnumerable<string>
	{
		IEnumerator IEnumerable.GetEnumerator(){
			return GetEnumerator();
		}

		string text;
		int len;

		public int Position;
		public int _startIndex;
		bool includeReturn;
		bool excludeEmptyLines;

		public ZlineReader(string text, bool includeReturn=false, bool excludeEmptyLines=false){
			text = wstring.toNewlineCarriageReturns(text);
			this.text = text;
			len = text.Length;
			this.includeReturn = includeReturn;
			this.excludeEmptyLines = excludeEmptyLines;
		}
			
		public IEnumerator<string> GetEnumerator(){
			string line;
			while ((line = _readLine()) != null)
			{
				yield return line;
			}
		}

		public string _readLine(){
			// Position moves one past len after the final line, so that line is returned once and
			// the next call gives null. Example: "a\n" gives "a", then "", then null.
			if (Position > len)
				return null;

			_startIndex = Position;
			int oldi = Position;
			while (true){
				if (Position >= len || text[Position] == '\n'){
					bool eof = Position >= len;
					++Position;
					string line = text.Substring(oldi, Position-oldi-1);
					if (excludeEmptyLines && line == ""){
						if (Position>len)
							return null;
						oldi = Position;
						continue;
					}
					else{
						// With includeReturn, every line except the last keeps its trailing "\n".
						if (includeReturn && !eof)
							return text.Substring(oldi, Position-oldi);
						return line;
					}
				}
				++Position;
			}

		}

		// newlines + 1
		public int countLines(){
			int n=0;
			for (int i=0; i<len; i++){
				if (text[i] == '\n')
					++n;
			}
			// Matches the number of lines _readLine returns when empty lines are not excluded,
			// including the trailing empty line after a final newline.
			return n+1;
		}
	}
}
