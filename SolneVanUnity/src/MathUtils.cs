namespace SolneVan.Unity
{
	/// <summary>
	/// Static class with methods for math extension for Unity
	/// </summary>
	public static class MathUtils
	{
		#region Float
		/// <summary>
		/// Gets the max for float numbers 
		/// </summary>
		/// <returns>The value, limited to the max value.</returns>
		/// <param name="_value">The value to compare.</param>
		/// <param name="_max">The max value to compare.</param>
		public static float ByMax(this float _value, float _max)
		{
			// Returns _max when _value is above it, otherwise _value unchanged; there is no lower
			// bound, so 3.5f.ByMax(2f) gives 2 and -7f.ByMax(2f) stays -7.
			return _value > _max ? _max : _value;
		} // ByMax()
		#endregion
		
		#region Int
		/// <summary>
		/// Gets the min for int numbers 
		/// </summary>
		/// <returns>The value, raised to at least the min value.</returns>
		/// <param name="_value">The value to compare.</param>
		/// <param name="_min">The min value to compare.</param>
		public static int ByMin(this int _value, int _min)
		{
			// Returns _min when _value is below it; for example 3.ByMin(5) gives 5 and 9.ByMin(5)
			// stays 9.
			return _value < _min ? _min : _value;
		} // ByMin()

		/// <summary>
		/// Gets the distance between two numbers
		/// </summary>
		/// <returns>The distance.</returns>
		/// <param name="_num1">First number.</param>
		/// <param name="_num2">Second number.</param>
		public static int GetDistance(this int _num1, int _num2)
		{
			// Subtracts the smaller from the larger, so the order of arguments does not matter:
			// 2.GetDistance(7) and 7.GetDistance(2) both give 5.
			return _num1 < _num2 ? _num2 - _num1 : _num1 - _num2;
		} // GetDistance()
		#endregion
	}
} // namespace
