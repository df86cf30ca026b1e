using System;
using System.Text;


namespace SolneVan.Unity
{
	/// <summary>
	/// String utils.
	/// </summary>
	public static class StringUtils
	{
		/// <summary>
		/// Path splits chars.
		/// </summary>
		private static readonly char[] PATH_SPLITS = new char[] {'\\', '/'};

		/// <summary>
		/// The string builder.
		/// </summary>
		private static StringBuilder stringBuilder = new StringBuilder();
		
		/// <summary>
		/// Names of money sticks.
		/// </summary>
		private static readonly string[] MONEY_STICKS = new string[] {"", "K", "M", "B", "T", "Qd", "Qt"};

		/// <summary>
		/// Costs of money sticks
		/// </summary>
		private static readonly ulong[] PRICE_STICKS = new ulong[] { 1UL, 1000UL, 1000000UL, 1000000000UL, 1000000000000UL, 1000000000000000UL, 1000000000000000000UL };

		#region Char
		/// <summary>
		/// Split a string with char.
		/// </summary>
		/// <returns>The parts of the string which were split (including separator).</returns>
		/// <param name="_value">The string value to split.</param>
		/// <param name="_separator">The separator to use for split.</param>
		public static string[] SplitCharByChar(this string _value, char _separator)
		{
			// Strings of zero or one character come back whole in a single-element array.
			if (_value.Length < 2)
			{
				return new string[1] {_value};
			}

			int _length = _value.Length;
			// A string can never yield more parts than it has characters, so this bounds the
			// result; it is trimmed at the end.
			string[] _result = new string[_length];
			int _prevIndex = 0;
			int _resultIndex = -1;

			// Parts before the first separator are emitted without it; later parts begin with
			// their separator.
			int _currIndex = _value.IndexOf(_separator);

			if (_currIndex > 0)
			{
				_result[++_resultIndex] = _value.Substring(0, _currIndex);
			}
			else if (_value[1] == _separator)
			{
				// A leading separator followed by another separator emits the first character
				// alone.
				_result[++_resultIndex] = _value.Substring(0, _currIndex = 1);
			} // else if
			
			// Steps by two to skip the separator and look at the character after it.
			while((_currIndex += 2) < _length)
			{
				if (_value[_currIndex] != _separator)
				{
					_prevIndex = _value.IndexOf(_separator, _currIndex);
					--_currIndex;
					// Takes from the separator up to the next separator or the end, so the part
					// includes its leading separator.
					_result[++_resultIndex] = _value.Substring(_currIndex, (((_prevIndex != -1) ? _prevIndex : _length)) - _currIndex);
					_currIndex += _result[_resultIndex].Length;
				}
				else
				{
					// Two separators in a row: the first is emitted as a one-character part.
					_result[++_resultIndex] = _value[_currIndex - 1].ToString();
				} // else
			} // while
			
			// Emits any remaining tail after the loop steps past the end.
			if (--_currIndex < _length)
			{
				_result[++_resultIndex] = _value.Substring(_currIndex);
			} // if

			// Trims unused slots of the oversized buffer.
			return _result.PartFromCount(0, _resultIndex + 1);
		} // SplitCharByChar()
		
		/// <summary>
		/// Convert the specified value to char.
		/// Using to avoid the error with '\0' char in some methods.
		/// </summary>
		/// <returns>Char byte value.</returns>
		/// <param name="_value">_value.</param>
		public static char ToChar(this byte _value)
		{
			return RepresentNULLChar(_value);
		} // ToChar()
		
		/// <summary>
		/// Convert the specified bool value to char.
		/// </summary>
		/// <returns>Char value for boolean.</returns>
		/// <param name="_value">Boolean value.</param>
		public static char ToChar(this bool _value)
		{
			return _value ? '1' : '0';
		} // ToChar()

		/// <summary>
		/// Convert the char to byte value.
		/// Using to avoid the error with '\0' char in some methods.
		/// </summary>
		/// <returns>Byte value of char.</returns>
		/// <param name="_value">Char.</param>
		public static byte FromCharToByte(this char _value)
		{
			return NULLCharToByte(_value);
		} // FromCharToByte
		
		/// <summary>
		/// Convert the char to ushort value.
		/// Using to avoid the error with '\0' char in some methods.
		/// </summary>
		/// <returns>UShort value of char.</returns>
		/// <param name="_value">Char.</param>
		public static ushort FromCharToUShort(this char _value)
		{
			return NULLCharToUShort(_value);
		} // FromCharToUShort

		/// <summary>
		/// Convert the specified char to bool value.
		/// </summary>
		/// <returns>Bool value of char.</returns>
		/// <param name="_value">Char.</param>
		public static bool FromCharToBool(this char _value)
		{
			// Any character other than '0' reads as true, including the '1' that ToChar writes.
			return _value != '0';
		} // FromCharToBool

		/// <summary>
		/// Builds the char.
		/// Using to avoid the error with '\0' char in some methods.
		/// </summary>
		/// <param name="_value">Char byte value.</param>
		public static void BuildChar(this StringBuilder _sb, byte _value)
		{
			_sb.Append(RepresentNULLChar(_value));
		} // BuildChar

		/// <summary>
		/// Builds the char.
		/// Using to avoid the error with '\0' char in some methods.
		/// </summary>
		/// <param name="_value">Char ushort value.</param>
		public static void BuildChar(this StringBuilder _sb, ushort _value)
		{
			_sb.Append(RepresentNULLChar(_value));
		} // BuildChar

		/// <summary>
		/// Builds the char for boolean.
		/// </summary>
		/// <param name="_value">Bool value.</param>
		public static void BuildChar(this StringBuilder _sb, bool _value)
		{
			_sb.Append(_value ? '1' : '0');
		} // BuildChar

		/// <summary>
		/// Clear the specified stringBuilder (_sb)
		/// </summary>
		/// <param name="_sb">String builder.</param>
		public static void Clear(this StringBuilder _sb)
		{
			// Setting Length to 0 empties the builder while keeping its capacity.
			_sb.Length = 0;
		} // Clear()

		/// <summary>
		/// Set '\0' representation char if the value is zero.
		/// </summary>
		/// <returns>_value is zero ? '\0' representation char.</returns>
		/// <param name="_value">Value.</param>
		private static char RepresentNULLChar(byte _value)
		{
			// Zero is written as char.MaxValue instead of '\0'; NULLCharToByte reverses this.
			return _value == 0 ? (char.MaxValue) : (char)_value;
		} // RepresentNULLChar()

		/// <summary>
		/// Set '\0' representation char if the value is zero.
		/// </summary>
		/// <returns>_value is zero ? '\0' representation char.</returns>
		/// <param name="_value">Value.</param>
		private static char RepresentNULLChar(ushort _value)
		{
			// Same mapping for ushort; the value 65535 itself would also produce char.MaxValue and
			// read back as 0.
			return _value == 0 ? (char.MaxValue) : (char)_value;
		} // RepresentNULLChar()
		
		/// <summary>
		/// Convert the char to byte value.
		/// </summary>
		/// <returns>Byte value of char.</returns>
		/// <param name="_value">Char.</param>
		private static byte NULLCharToByte(char _value)
		{
			// char.MaxValue reads back as 0; other chars above 255 lose their upper bits in the
			// byte cast.
			return (byte)(_value == char.MaxValue ? 0 : _value);
		} // NULLCharToByte()

		/// <summary>
		/// Convert the char to ushort value.
		/// </summary>
		/// <returns>Ushort value of char.</returns>
		/// <param name="_value">Char.</param>
		private static ushort NULLCharToUShort(char _value)
		{
			return (ushort)(_value == char.MaxValue ? 0 : _value);
		} // NULLCharToUShort()
		#endregion
	} // class
} // namespace
