
namespace OpalCalc{
	// a struct optimization -- "class Col" would cause heap allocation on read/write (as it is being used like a struct -- values immediately copied and not pointed to), not pass through functions, store variables in tables (chunky unuseable mess).
    public struct Col{
		/// <summary>
		/// Copied by value, so changing a copy's channels leaves the original untouched. No channel
		/// range is enforced.
		/// </summary>
		public double Red, Green, Blue;
		public Col(double r, double g, double b){
			this.Red = r;
			this.Green = g;
			this.Blue = b;
		}
    }
}
