namespace OpalCalc{
	public static class wmath{
		/// <summary>
		///  norm5(n, 0,   50,  0, 100)
		///   norm5(n, old1, old2,  new1, new2)
		///  aka interpolate aka natural_scaling aka linear map
		/// </summary>
		public static double norm5(double n, double oldStart, double oldEnd, double newStart, double newEnd){
			// norm5(25, 0, 50, 0, 100) gives 50. If oldStart equals oldEnd, this divides by zero.
			return (newEnd - newStart) * (n - oldStart) / (oldEnd - oldStart) + newStart;
		}
	}
}
