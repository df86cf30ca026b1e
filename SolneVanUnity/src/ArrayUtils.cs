using System;
using System.Linq;

namespace SolneVan.Unity
{
    /// <summary>
    /// Static class for <see cref="Array"/> extenstions and utilities
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>
        /// Performes two variables exchanges
        /// </summary>
        public static void Swap<T>(ref T _firstItem, ref T _secondItem)
        {
            T memory = _firstItem;
            _firstItem = _secondItem;
            _secondItem = memory;
        }

        /// <summary>
        /// Sets up a specific value to all array indexes
        /// </summary>
        public static T[] Fill<T>(this T[] _array, T _elemToFill)
        {
            for (int index = 0; index < _array.Length; index++)
                _array[index] = _elemToFill;
            return _array;
        }

        /// <summary>
        /// Gets part from an array by index and length of wished part
        /// </summary>
        public static T[] PartFromCount<T>(this T[] _array, int _from, int _count)
        {
            T[] result = new T[_count];
            // Throws if _from+_count runs past the end of _array.
            for (int index = 0; index < _count; index++)
                result[index] = _array[_from + index];
            return result;
        }

        /// <summary>
        /// Returns an array without a minus values
        /// </summary>
        public static float[] Absolutize(this float[] _array)
        {
            for (int index = 0; index < _array.Length; index++)
            {
                // NaN fails this test and stays NaN.
                if (_array[index] < 0.0f)
                    _array[index] = -_array[index];
            }   
            return _array;
        }

        /// <summary>
        /// Summarises floats
        /// </summary>
        public static float Sum(params float[] _array)
        {
            // Seeding from _array[0] means an empty call throws.
            float result = _array[0];

            for (int index = 1; index < _array.Length; index++)
                result += _array[index];

            return result;
        }

        /// <summary>
        /// Averages floats
        /// </summary>
        public static float Average(params float[] _array)
        {
            float result = _array[0];

            for (int index = 1; index < _array.Length; index++)
                result += _array[index];

            // Divides by the count, including the seed item.
            return result / _array.Length;
        }

        /// <summary>
        /// Reverse array items
        /// </summary>
        public static void Reverse<T>(ref T[] _array)
        {
            int length = _array.Length;
            int halfLength = length / 2;

            // length is decremented before use, so index 0 pairs with the last item. For 5 items
            // this swaps (0,4) and (1,3) and leaves the middle one in place.
            for (int index = 0; index < halfLength; index++)
                Swap(ref _array[index], ref _array[--length]);
        }

        /// <summary>
        /// Converts one dimentional array to multi dimentional
        /// </summary>
        /// <param name="_fDimLen">Length of array first dimention</param>
        /// <param name="_sDimLen">Length of array second dimention</param>
        public static T[,] ToMulti<T>(this T[] _arr, int _fDimLen, int _sDimLen)
        {
            T[,] result = new T[_fDimLen, _sDimLen];
            // Starts at -1 so the pre-increment reads index 0 first. Rows fill in order:
            // [a,b,c,d,e,f] with 2 and 3 gives rows a,b,c and d,e,f. _arr needs at least
            // _fDimLen*_sDimLen items or indexing throws; extra items are ignored.
            int previousIndex = -1;
            for (int firstIndex = 0; firstIndex < _fDimLen; firstIndex++)
            {
                for (int secondIndex = 0; secondIndex < _sDimLen; secondIndex++)
                    result[firstIndex, secondIndex] = _arr[++previousIndex];
            }
            return result;
        }
    }
}
