using System;
using System.Collections.Generic;
using System.Linq;


namespace SolneVan.Unity
{
	/// <summary>
	/// Random corrector.
	/// </summary>
	public class RandomCorrector
	{
		/// <summary>
		/// Count of using current random element.
		/// </summary>
		private int usedCount = 0;

		/// <summary>
		/// Maximum repeating from same element in random range.
		/// </summary>
		private int maxRepeating = Int32.MaxValue;

		/// <summary>
		/// The probabilities of last random element.
		/// </summary>
		private List<float> probabilities;

		/// <summary>
		/// The current random element.
		/// </summary>
		private int currRandElem = Int32.MinValue;

		/// <summary>
		/// The random class.
		/// </summary>
		private System.Random rand;
		
		#region Public Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="RandomCorrector"/> class.
		/// </summary>
		/// <param name="_maxRepeating">Maximum repeating.</param>
		/// <param name="_probabilities">Array of probabilities for random element.</param>
		public RandomCorrector(int _maxRepeating, params float[] _probabilities)
		{
			// The seed comes from the current tick count, so two correctors built within the same
			// tick produce the same sequence.
			ResetSeed();
			SetMaxRepeating(_maxRepeating);
			probabilities = new List<float>();
			// The list must exist before SetProbabilities, which clears it first.
			SetProbabilities(_probabilities);
		} // RandomCorrector()

		/// <summary>
		/// Gets the random number.
		/// </summary>
		/// <returns>The single random number.</returns>
		/// <param name="_min">Minimum random number.</param>
		/// <param name="_max">Maximum random number.</param>
		public int GetSingleRandomNum(int _min, int _max)
		{
			if (_min > _max)
			{
				// Equal bounds are allowed here; rand.Next then returns _min.
				throw new ArgumentOutOfRangeException("Min value is greater than Max value");
			} // if

			int _probCount = probabilities.Count;
			
			// if probablities have not set for random 
			// return random number with Random.Next()
			if (_probCount == 0)
			{
				// With no weights every value in [_min, _max) is equally likely; _max itself is
				// never returned.
				return rand.Next(_min, _max);
			} // if

			// A uniform draw in [0, 1) compared against running sums of the normalised weights.
			float _height = (float)rand.NextDouble();
			float prob = 0;
			// One weight per value in [_min, _max): for _min 3 and _max 7 there are four slots.
			int _distanceCount = _min.GetDistance(_max);
			float[] probTemp = null;

			// correct probabilities array if it needs
			if (_probCount != _distanceCount)
			{
				// Keeps the caller's normalised weights so they can be put back before returning.
				probTemp = probabilities.ToArray();

				if (_probCount < _distanceCount)
				{
					// Missing slots get the average weight, then everything is renormalised;
					// weights 0.5, 0.5 over four slots become 0.25 each.
					AddProbabilities( new float[_distanceCount - _probCount].Fill(probTemp.Average()) );
				}
				else
				{
					// Extra weights are dropped and the first _distanceCount are renormalised to
					// sum to 1.
					SetProbabilities( probTemp.PartFromCount(0, _distanceCount) );
				} // else
			} // if

			_probCount = _distanceCount; // count of elements
			int _currNum;

			// get number
			for (int i = 0; i < _probCount; i++)
			{
				prob += probabilities[i];

				if (_height <= prob)
				{
					_currNum = _min + i;

					// if currNum equals currRand correct rand num
					if (_currNum == currRandElem && usedCount >= maxRepeating)
					{
						// After maxRepeating picks of the same value it is replaced by a uniform
						// pick from the other half of the range, away from the repeated value.
						_currNum = _currNum < _min + _probCount / 2 ? rand.Next(_currNum + 1, _max) : rand.Next(_min, _currNum);
						usedCount = 0;
					} // if

					// rand number has a new value, which starts a new run
					if (_currNum != currRandElem)
					{
						usedCount = 0;
					} // if
					currRandElem = _currNum;
					// Counts consecutive picks of the same value.
					usedCount++;

					// set back old probabilities
					if (probTemp != null)
					{
						probabilities.Clear();
						probabilities.AddRange(probTemp);
					} // if
					
					return _currNum;
				} // if
			} // for

			// set back old probabilities
			if (probTemp != null)
			{
				probabilities.Clear();
				probabilities.AddRange(probTemp);
			} // if

			// Reached only if rounding leaves the running sum just under _height.
			return rand.Next(_min, _max);
		} // GetSingleRandomNum()

		/// <summary>
		/// Adds the probabilities.
		/// </summary>
		/// <param name="_probabilities">Probabilities.</param>
		public void AddProbabilities(params float[] _probabilities)
		{
			if (_probabilities != null && _probabilities.Length > 0)
			{
				probabilities.AddRange(_probabilities.Absolutize());
				ReCountProbabilities();
			} // if
		} // AddProbabilities()

		/// <summary>
		/// Sets new probabilities.
		/// </summary>
		/// <param name="_probabilities">New probabilities.</param>
		public void SetProbabilities(params float[] _probabilities)
		{
			probabilities.Clear();
			AddProbabilities(_probabilities);
		} // SetProbabilities()

		/// <summary>
		/// Sets maximum repeating.
		/// </summary>
		/// <param name="_maxRepeating">Maximum repeating.</param>
		public void SetMaxRepeating(int _maxRepeating)
		{
			// Zero or negative means no limit.
			maxRepeating = _maxRepeating <= 0 ? int.MaxValue : _maxRepeating;
		} // SetMaxRepeating()

		/// <summary>
		/// Sets the new seed.
		/// </summary>
		/// <param name="_newSeed">New seed value.</param>
		public void SetSeed(int _newSeed)
		{
			rand = new System.Random(_newSeed);
		} // SetSeed()

		/// <summary>
		/// Resets the seed.
		/// </summary>
		public void ResetSeed()
		{
			SetSeed((int)DateTime.Now.Ticks);
		} // ResetSeed()
		#endregion

		#region Private Methods
		/// <summary>
		/// Re count probabilities.
		/// </summary>
		private void ReCountProbabilities()
		{
			float sum = probabilities.ToArray().Sum();
			
			for (int i = 0, _probCount = probabilities.Count; i < _probCount; i++)
			{
				// Makes the weights sum to 1 so the cumulative walk ends near 1.0.
				probabilities[i] /= sum;
			} // for
		} // ReCountProbabilities()
		#endregion
	} // class
} // namespace
