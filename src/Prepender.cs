namespace OpalCalc
{
	// string isn't great for repeatedly
	// adding into the middle or beginning of a long string

	class Prepender
	{
		/// <summary>
		/// Text lives in c[left..right). Both start at the middle, leaving room at either end.
		/// </summary>
		private char[] c;
		private int growMultiplier;

		public int bufferSize;
		public int left;
		public int right;

		public Prepender(int initialBuffer=1000, int growMultiplier=10){
			c = new char[initialBuffer];
			left = initialBuffer/2;
			right = initialBuffer/2;
			bufferSize = initialBuffer;
			this.growMultiplier = growMultiplier;
		}

		public void clear(){
			// Keeps the allocated buffer and only discards the text.
			left = bufferSize/2;
			right = bufferSize/2;
		}

		public int length(){
			return right-left;
		}

		public void append(string s){
			// Multiplies the buffer and shifts the text by the change in midpoint: 1000 to 10000
			// moves left from 500 to 5000. This needs growMultiplier above 1 and a non-zero
			// buffer, or the loop never ends.
			while (right + s.Length > bufferSize){
				// make bigger
				int t = -bufferSize/2;
				bufferSize *= growMultiplier;
				t += bufferSize/2;

				// old array stuff
				char[] oldc = new char[bufferSize];
				for (int i=left; i<right; i++){
					oldc[i+t] = c[i];
				}
				left += t;
				right += t;

				// add new buffer area
				c = new char[bufferSize];
				// copy old stuff
				for (int i=left; i<right; i++){
					c[i] = oldc[i];
				}
			}
			for (int i=0, slen=s.Length; i<slen; i++){
				c[right] = s[i];
				++right;
			}
		}

		public void prepend(string s){
			while(left-s.Length <0){
				// make bigger
				int t = -bufferSize/2;
				bufferSize *= growMultiplier;
				t += bufferSize/2;

				// old array stuff
				char[] oldc = new char[bufferSize];
				for (int i=left; i<right; i++){
					oldc[i+t] = c[i];
				}
				left += t;
				right += t;

				// add new buffer area
				c = new char[bufferSize];
				// copy old stuff
				for (int i=left; i<right; i++){
					c[i] = oldc[i];
				}
			}

			int slen = s.Length-1;
			// Writes from the last character backwards so s keeps its order in front of the
			// existing text.
			for (int i=slen; i>-1; i--){
				--left;
				c[left] = s[i];
			}
			
		}

		public override string ToString(){
			return new string(c, left, right-left);
		}

	}
}
