using System;
using System.Linq;
using System.Text;

namespace OpalCalc
{
	class NumberBase
	{
		// sets the decimal symbol, it can be any char of the input string rather than a fixed '.' that I'm using
		private static char pointSymbol = '.';

		// reverses a string
		public static string Reverse(string s)
		{
			char[] charArray = s.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}

		/* conversion */

		public static double ConvertBaseXToBase10(string s, char pointS='.'){
			// pointSymbol is static, so each call overwrites the value for all callers.
			pointSymbol = pointS;
			// Input looks like "2`101", meaning 5, where 'x' stands for base 16. Anything shorter
			// than 3 characters, or without ` at index 1, returns 0.
			if (s.Length <= 2 || s[1] != '`'){
				return 0;
			}

			// base
			int b;
			if (s[0] == 'x')
				b = 16;
			else
				b = charToNum(s[0]);

			// start vars
			int len = s.Length;
			int power;

			// power starts at the digit count before the point and drops before each digit. For
			// "2`101.1" the powers used are 2, 1, 0, -1, giving 5.5.
			int pointIndex = s.IndexOf(pointSymbol);
			if (pointIndex == -1)
				power = len-2;
			else
				power = pointIndex-2;

			// negative sign stuff
			bool isNegative = s[2] == '-';
			int start;
			if (isNegative){
				start = 3;
				// The minus sign is not a digit, so it must not count toward the power.
				power--;
			}
			else{
				start = 2;
			}

			double total=0;

			for (int i=start; i<s.Length; i++){
				if (s[i] != pointSymbol){
					--power;
						
					int n = charToNum(s[i]);

					total += n * Math.Pow(b, power);
				}
			}
			if (isNegative){
				total = -total;
			}
			return total;
		}

		// num to char like 12->'b'
		public static char numToCharDigit(int n){
			// Values above 9 become lowercase letters: 10 becomes 'a' and 11 becomes 'b'.
			return (char)((n>9) ? (n+87) : (n+48));
		}

		// char to num like 'b'->11
		public static int charToNum(char c){
			if (c=='x')
				return 16;
			return (c<='9') ? (c-48) : (c-87);
		}
		        
        // this weird algorithm goes backwards and then reverses the string at the full stretch... it converts a base10 number to a specific base
		public static string ConvertBase10ToBaseX(double d, int b, char pointS='.'){
			pointSymbol = pointS;

			bool isNegative = false;

			if (d < 0){
				d = -d;
				isNegative = true;
			}

			StringBuilder sb = new StringBuilder();

			double n = d;

            int q;
			do{
                // Integer digits come out least significant first. The sign, ` and base are then
                // appended, and the whole string is reversed: 5 in base 2 gives "2`101".
                q = (int)(n % b);
                sb.Append(numToCharDigit(q));
                n /= b;
			}while (n >= 1 && b>1);

			if (isNegative){
				sb.Append('-');
			}

			sb.Append('`');
            sb.Append(numToCharDigit(b));

            string r = sb.ToString();
            r = Reverse(r);

			// the number given to convert has a decimal point which also need converting ( getting the length of after decimal point numbers )
			bool isDecimalPoint = !(d%1 == 0);
			if (isDecimalPoint){

				double n2 = (d-(int)d);

				StringBuilder sb2 = new StringBuilder();

				// Fraction digits come from repeated multiplication by the base, capped at 50. 5.5
				// in base 2 gives "2`101.1".
				for (int i=0; n2 > 0 && i<50; ++i){
					n2 *= b;
					if (n2 >= 1){
						sb2.Append(numToCharDigit((int)n2));
						n2 -= (int)n2;
					}
					else{
						sb2.Append(0);
					}
				}

				r = r + pointSymbol + sb2.ToString();
			}
			return r;
		}

	}
}
