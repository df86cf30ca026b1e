/*
 * Checks the library helpers the game builds on: the one-char-per-value save encoding and its
 * splitter, the weighted RandomCorrector with its repeat limit, and small array and math
 * extensions. The random tests fix a seed and draw through AssertShares, which counts 6000 draws
 * over a range starting at 10 and compares each slot's share with the expected one.
 */
using System.Text;
using SolneVan.Unity;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        // The save flow: fields joined by '|', one char per value, split and decoded by position.
        [Fact]
        public void SaveFields_EncodeSplitDecode_RoundTrip()
        {
            StringBuilder _sb = new StringBuilder();
            _sb.Append(12);
            _sb.Append('|');
            _sb.BuildChar((byte)0);
            _sb.Append('|');
            // This field holds the separator's own byte, so the split must read a '|' that follows
            // a separator as a value, as the "a|||b" case below also requires.
            _sb.BuildChar((byte)'|');
            _sb.Append('|');
            _sb.BuildChar(true);
            _sb.Append('|');
            _sb.BuildChar(false);

            // Five fields: the number, the zero byte, the separator byte and the two flags.
            string[] _data = _sb.ToString().SplitCharByChar('|');

            Assert.Equal(5, _data.Length);
            Assert.Equal(12, int.Parse(_data[0]));
            Assert.Equal(0, _data[1][0].FromCharToByte());
            Assert.Equal((byte)'|', _data[2][0].FromCharToByte());
            Assert.True(_data[3][0].FromCharToBool());
            Assert.False(_data[4][0].FromCharToBool());
        }

        /// <summary>
        /// A leading separator is dropped, and because each value is one char, a '|' right after a
        /// separator is a value: "||a" gives "|" and "a".
        /// </summary>
        [Theory]
        [InlineData("a", "a")]
        [InlineData("12|ab|c", "12 ab c")]
        [InlineData("|a|b", "a b")]
        [InlineData("||a", "| a")]
        [InlineData("a|||b", "a | b")]
        public void SplitCharByChar_Branches(string _value, string _expected)
        {
            // The expected fields are space-separated because '|' is itself one of them.
            Assert.Equal(_expected.Split(' '), _value.SplitCharByChar('|'));
        }

        /// <summary>
        /// Zero maps to char.MaxValue; 200 maps to the char with the same code.
        /// </summary>
        [Theory]
        [InlineData(0, '\uffff')]
        [InlineData(200, '\u00c8')]
        public void ByteChar_MapsZeroToMaxValueAndBack(byte _value, char _char)
        {
            Assert.Equal(_char, _value.ToChar());
            Assert.Equal(_value, _char.FromCharToByte());
        }

        [Fact]
        public void Weights_SetShareOfEachValue()
        {
            RandomCorrector _random = new RandomCorrector(0, 1f, 3f, 0f);
            _random.SetSeed(1);

            // Each share is weight over total: 1 / (1 + 3 + 0) = 0.25 and 3 / 4 = 0.75.
            AssertShares(_random, 0.25f, 0.75f, 0f);
        }

        // Fewer weights: missing slots get the average. More: extras are dropped.
        // Either way the caller's weights are back for the next call.
        [Theory]
        [InlineData(new float[] { 0f, 1f }, new float[] { 0f, 2f / 3f, 1f / 3f }, new float[] { 0f, 1f })]
        [InlineData(new float[] { 1f, 0f, 3f }, new float[] { 1f, 0f }, new float[] { 0.25f, 0f, 0.75f })]
        public void Weights_CountDiffersFromSlots(float[] _weights, float[] _corrected, float[] _restored)
        {
            // First row: the missing third slot gets the average 0.5, so {0, 1, 0.5} over 1.5
            // gives {0, 2/3, 1/3}; second row: the third weight is dropped for two slots. The
            // second AssertShares draws over as many slots as weights, so they apply as given.
            RandomCorrector _random = new RandomCorrector(0, _weights);
            _random.SetSeed(2);

            AssertShares(_random, _corrected);
            AssertShares(_random, _restored);
        }

        // A value forced by its weight is replaced after n repeats, from the other half of the range.
        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        public void RepeatLimit_BreaksRunsOfForcedValue(int _slot)
        {
            // Slots 1 and 3 lie in opposite halves of 0 to 4, so the replacement must come from
            // above in one case and from below in the other.
            float[] _weights = new float[5];
            _weights[_slot] = 1f;
            RandomCorrector _random = new RandomCorrector(0, _weights);
            _random.SetSeed(3);
            _random.SetMaxRepeating(2);
            int _run = 0;

            for (int i = 0; i < 300; i++)
            {
                int _value = _random.GetSingleRandomNum(0, 5);
                if (_value == _slot)
                {
                    Assert.InRange(++_run, 1, 2);
                }
                else
                {
                    // Every run of the forced value is as long as the limit allows.
                    Assert.True(_run == 2 && (_slot < 2 ? _value > _slot : _value < _slot));
                    _run = 0;
                }
            }
        }

        [Fact]
        public void ArrayHelpers()
        {
            int[] _array = { 1, 2, 3, 4, 5, 6 };
            int[] _odd = { 1, 2, 3, 4, 5 };
            // An odd length checks that the middle element stays put.
            ArrayUtils.Reverse(ref _odd);
            // Row-major: the first three values fill row 0.
            int[,] _multi = _array.ToMulti(2, 3);

            Assert.Equal(new[] { 5, 4, 3, 2, 1 }, _odd);
            Assert.Equal(new[,] { { 1, 2, 3 }, { 4, 5, 6 } }, _multi);
            Assert.Equal(new[] { 2, 3, 4 }, _array.PartFromCount(1, 3));
            Assert.Equal(new[] { 7, 7, 7 }, new int[3].Fill(7));
        }

        [Fact]
        public void MathHelpers()
        {
            Assert.Equal(2f, 3.5f.ByMax(2f));
            Assert.Equal(-7f, (-7f).ByMax(2f));
            Assert.Equal(5, 3.ByMin(5));
            Assert.Equal(9, 9.ByMin(5));
            Assert.Equal(5, 2.GetDistance(7));
            Assert.Equal(5, 7.GetDistance(2));
        }

        // Draws over as many slots as shares; a zero share must never come up.
        private static void AssertShares(RandomCorrector _random, params float[] _shares)
        {
            const int DRAWS = 6000;
            int[] _counts = new int[_shares.Length];
            for (int i = 0; i < DRAWS; i++)
            {
                // The upper bound is exclusive, since subtracting 10 has to give an index below
                // the share count.
                _counts[_random.GetSingleRandomNum(10, 10 + _shares.Length) - 10]++;
            }
            for (int i = 0; i < _shares.Length; i++)
            {
                // A zero share gets an upper bound of 0, so a single hit fails.
                Assert.InRange((float)_counts[i] / DRAWS, _shares[i] - 0.03f, _shares[i] == 0f ? 0f : _shares[i] + 0.03f);
            }
        }
    }
}
