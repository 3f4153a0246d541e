using System;
using System.Text;
using System.Collections.Generic;

namespace Peltatro.Math
{
	/// <summary>
	/// Arbitrarily sized integer implementation.
	/// <para>
	/// Note that even though most arithmetic functions are implemented both as member
	/// functions and as standalone static functions, most of these member functions
	/// actually internally call these static counterparts, so calling the static functions
	/// directly is the most efficient way to go.
	/// </para>
	/// </summary>
	public struct Integer
	{
		public enum StringType { Binary, Octal, Decimal, Hexadecimal, Invalid }

		// Number of bits in the base type
		private const byte BASE_TYPE_BITS = 32;

		// Maximum value for base type
		private const uint BASE_MAX_VALUE = uint.MaxValue;

		// Masks for each bit position (00000001, 00000011, 00000111, etc.)
		private static readonly uint[] bitMasks = new uint[] { 0x00000000, 0x00000001, 0x00000003, 0x00000007, 0x0000000F, 0x0000001F, 0x0000003F, 0x0000007F, 0x000000FF, 0x000001FF,
			0x000003FF, 0x000007FF, 0x00000FFF, 0x00001FFF, 0x00003FFF, 0x00007FFF, 0x0000FFFF, 0x0001FFFF, 0x0003FFFF, 0x0007FFFF, 0x000FFFFF, 0x001FFFFF, 0x003FFFFF, 0x007FFFFF,
			0x00FFFFFF, 0x01FFFFFF, 0x03FFFFFF, 0x07FFFFFF, 0x0FFFFFFF, 0x1FFFFFFF, 0x3FFFFFFF, 0x7FFFFFFF, 0xFFFFFFFF };

		/// <summary>
		/// Represents the integer value of 0.
		/// </summary>
		public static readonly Integer Zero = new Integer(1, 0, false);

		/// <summary>
		/// Represents the integer value of 1.
		/// </summary>
		public static readonly Integer One = new Integer(1, 1, false);

		/// <summary>
		/// Indicates whether this number is signed.
		/// </summary>
		private bool signed;

		/// <summary>
		/// Number representation - in big endian representation, each 32-bit element
		/// represents 32 consecutive bits, and are indexed from least significant to most.
		/// <para>e.g.(64-bit) ULLLUUUULLLLUUUULLLLUUUULLLLUUUU -> [U,U,U,U,L,L,L,L,U,U,U,U,L,L,L,L,U,U,U,U,L,L,L,L,U,U,U,U,L,L,L,L]</para>
		/// </summary>
		public uint[] content;

		/// <summary>
		/// Bit-width of the number.
		/// </summary>
		private int width;

		/// <summary>
		/// Indicates whether this number is signed.
		/// </summary>
		public bool Signed { get { return signed; } }

		/// <summary>
		/// The value of this number.
		/// </summary>
		public uint[] Content { get { return content; } }

		/// <summary>
		/// Bit-width of the number.
		/// </summary>
		public int Width { get { return width; } }

		/// <summary>
		/// Indicates whether this number is negative (if the number is an unsigned, this
		/// will always return false).
		/// </summary>
		public bool IsNegative { get { return signed && GetBit(width - 1); } }

		/// <summary>
		/// Constructs a new integer of the given width and sign-ness.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="signed"></param>
		public Integer(int width, bool signed)
		{
			this.signed = signed;
			this.width = width;

			// Storage is one 32-bit word per started 32 bits of width, so width 33 takes 2 words
			// and width 32 takes 1.
			content = new uint[CalculateUnitsSpanned(width)];
		}

		/// <summary>
		/// Constructs a new integer of the given width and sign-ness, as well as an initial
		/// value.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="value"></param>
		/// <param name="signed"></param>
		public Integer(int width, int value, bool signed) : this(width, signed)
		{
			Assign(value);
		}

		/// <summary>
		/// Constructs a new integer of the given width and sign-ness, as well as an initial
		/// value.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="value"></param>
		/// <param name="signed"></param>
		public Integer(int width, uint value, bool signed) : this(width, signed)
		{
			Assign(value);
		}

		/// <summary>
		/// Constructs a new integer of the given width and sign-ness, as well as an initial
		/// value.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="value"></param>
		/// <param name="signed"></param>
		public Integer(int width, long value, bool signed) : this(width, signed)
		{
			Assign(value);
		}

		/// <summary>
		/// Constructs a new integer of the given width and sign-ness, as well as an initial
		/// value.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="value"></param>
		/// <param name="signed"></param>
		public Integer(int width, string value, bool signed) : this(width, signed)
		{
			Assign(value);
		}

		/// <summary>
		/// Constructs a new signed integer with an inital value. The bit width is determined by the string. 
		/// </summary>
		/// <param name="value"></param>
		public Integer(string value)
		{
			// The width comes from the text itself. Each case sets width and content before any
			// Assign call, because those calls read both fields.
			string trimmedValue = value.Trim();

			switch (GetStringType(trimmedValue))
			{
				case StringType.Binary:
					signed = false;
					// One bit per digit after the "0b" prefix, so "0b101" gives width 3, leading
					// zeros included.
					width = trimmedValue.Length - 2;

					content = new uint[CalculateUnitsSpanned(width)];

					AssignBinaryString(trimmedValue);

					break;
				case StringType.Decimal:
					signed = trimmedValue[0] == '-';

					// Four bits per decimal digit is always enough, because 10^n < 16^n, and a
					// negative value takes one more for its sign. For example, "999" gets 12 bits
					// and "-9" gets 5 before they are trimmed.
					int estimatedWidth = signed ? (trimmedValue.Length - 1) * 4 + 1 : trimmedValue.Length * 4;

					width = estimatedWidth;

					content = new uint[CalculateUnitsSpanned(width)];

					AssignDecimalString(trimmedValue);

					// Now that we have the integer, we can reduce the number's width by taking
					// only the bits we need into account
					int realWidth = width;
					int k;

					if(signed)
					{
						// For a negative value this removes redundant leading one bits, then adds
						// one bit back as the sign. The loop never goes below 2, so the result
						// keeps at least 3 bits.
						for (k = width - 1; k >= 0; k--)
							if (GetBit(k) && realWidth > 2)
								realWidth--;
							else
								break;

						realWidth++;    // To account for the sign bit
					}
					else
					{
						// For an unsigned value this removes leading zero bits but keeps at least
						// 2 bits, so "0" gives width 2.
						for (k = width - 1; k >= 0; k--)
							if (!GetBit(k) && realWidth > 2)
								realWidth--;
							else
								break;
					}

					// return a new Integer object
					uint[] newContent = new uint[CalculateUnitsSpanned(realWidth)];

					// Only the low words that the trimmed width still spans are kept. Bits above
					// the new width inside the last word are not masked here.
					for (k = 0; k < newContent.Length; k++)
						newContent[k] = content[k];

					content = newContent;
					width = realWidth;

					break;
				case StringType.Hexadecimal:
					signed = false;
					// Four bits per hex digit after "0x", so "0x1F" gives width 8.
					width = (trimmedValue.Length - 2) * 4;

					content = new uint[CalculateUnitsSpanned(width)];

					AssignHexadecimalString(trimmedValue);

					break;
				default:
					throw new NotSupportedException("Unknown string type");
			}
		}

		/// <summary>
		/// Copies the value of one Integer object to another instance.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="result"></param>
		public static void ValueCopy(Integer value, Integer result)
		{
			result.ValueCopy(value);
		}

		/// <summary>
		/// Copies the contents of the given Integer to this object's content array.
		/// </summary>
		/// <param name="a"></param>
		public void ValueCopy(Integer a)
		{
			// If we need to extend a, we can just copy its bits..
			if(a.width > width)
			{
				// When the source is wider, only as many words as this value holds are copied. The
				// masking or sign extension at the end cuts the rest down to this width.
				Array.Copy(a.content, content, content.Length);
			}
			// Copy what fits and fill the remainder with 1's (sign extended) if 'a' was signed,
			// else fill with 0's
			else
			{
				// Copying the common words first means only the words above the source's length
				// still need a fill.
				Array.Copy(a.content, content, System.Math.Min(a.content.Length, content.Length));

				if(a.signed && a.IsNegative)
				{
					// The fill starts right after the source's words, so a negative source stays
					// negative at the larger width.
					for(int i = a.content.Length; i < content.Length; i++)
						content[i] = BASE_MAX_VALUE;
				}
				else
				{
					// Clear out the remaining bits
					if(content.Length - a.content.Length > 0)
						Array.Clear(content, a.content.Length, content.Length - a.content.Length);
				}
			}

			// Every path ends here so that bits above 'width' are either copies of the sign bit or
			// zero. Comparison and printing rely on this.
			if (signed)
			{
				SignExtend(width - 1);
			}
			else if (width % BASE_TYPE_BITS != 0)
				content[content.Length - 1] &= bitMasks[width % BASE_TYPE_BITS];
		}

		/// <summary>
		/// Assigns the given value to this integer.
		/// </summary>
		/// <param name="value"></param>
		public void Assign(int value)
		{
			// The higher words are cleared first, so no old value is left in them.
			Array.Clear(content, 0, content.Length);
			content[0] = (uint)value;

			if (signed)
			{
				// For widths of 32 bits or more, bit 31 of the int is the sign and is spread into
				// the higher words. For narrower widths, the top bit of the width is the sign.
				if (width < BASE_TYPE_BITS)
					SignExtend(width - 1);
				else
					SignExtend(BASE_TYPE_BITS - 1);
			}
			else
			{
				if (width % BASE_TYPE_BITS != 0)
					content[content.Length-1] &= bitMasks[width % BASE_TYPE_BITS];
			}
		}

		/// <summary>
		/// Assigns the given value to this integer.
		/// </summary>
		/// <param name="value"></param>
		public void Assign(uint value)
		{
			// A value with bit 31 set stays positive in a signed target wider than 32 bits, and
			// wraps to a negative value in a signed target of 32 bits or fewer.
			Assign((long)value);
		}

		/// <summary>
		/// Assigns the given value to this integer.
		/// </summary>
		/// <param name="value"></param>
		public void Assign(long value)
		{
			Array.Clear(content, 0, content.Length);
			content[0] = (uint)value;

			// Copy bits beyond 32 if they exist and the width is large enough
			if (content.Length > 1)
				content[1] = (uint)(value >> 32);

			if (signed)
			{
				// Bit 63 is the sign of the long. It is spread into any words above the second.
				if (width < 64)
					SignExtend(width - 1);
				else
					SignExtend(63);
			}
			else
			{
				if (width % BASE_TYPE_BITS != 0)
					content[content.Length - 1] &= bitMasks[width % BASE_TYPE_BITS];
			}
		}

		/// <summary>
		/// Attempts to guess the string type of the given string and calls the
		/// appropriate Assignment function.
		/// </summary>
		/// <param name="value"></param>
		public void Assign(string value)
		{
			string trimmedValue = value.Trim();
			
			// The type is detected on the trimmed text, but the untrimmed text is passed on.
			switch (GetStringType(trimmedValue))
			{
				case StringType.Binary:
					AssignBinaryString(value);
					break;
				case StringType.Decimal:
					AssignDecimalString(value);
					break;
				case StringType.Hexadecimal:
					AssignHexadecimalString(value);
					break;
				default:
					throw new InvalidOperationException("Invalid string for assigment");
			}
		}

		/// <summary>
		/// Assigns the contents of a string to this integer. The string must be a valid
		/// representation of a decimal number.
		/// </summary>
		/// <param name="s"></param>
		public void AssignDecimalString(string s)
		{
			// The check comes before any change, so invalid text leaves the current value as it
			// was.
			if (GetStringType(s) != StringType.Decimal)
				throw new ArgumentException("\"" + s + "\" is not a valid decimal string");

			int startIndex = 0;
			bool negative = false;

			// Check if the integer is signed
			if (s[startIndex] == '-')
			{
				negative = true;
				startIndex++;
			}

			// Copy the first digit
			Assign(uint.Parse(s.Substring(startIndex++, 1)));

			// Then go through the rest of the digits
			for (int i = startIndex; i < s.Length; i++)
			{
				// For every digit, multiply old value by 10, and add the digit
				Multiply(ref content, content, 10);
				Add(ref content, content, uint.Parse(s.Substring(i, 1)));
			}

			// Do the negation
			if (negative)
				Negate(ref content, content);

			// Bits above the width are copies of the sign bit, or zero if this number is unsigned
			if (signed)
				SignExtend(width - 1);
			else if (width % BASE_TYPE_BITS != 0)
				content[content.Length - 1] &= bitMasks[width % BASE_TYPE_BITS];
		}

		/// <summary>
		/// Assigns the value of a binary string (of the form "0b00000") to this number.
		/// </summary>
		/// <param name="s"></param>
		public void AssignBinaryString(string s)
		{
			// Clearing first matters because bits are only ever set below, never cleared.
			Array.Clear(content, 0, content.Length);

			s = s.Trim();

			// The digits after "0b" must fit the width, so "0b1010" needs a width of at least 4.
			if (s.Length - 2 > width)
				throw new WidthMismatchException();

			// The index counts from the rightmost character, so bit 0 is the last digit. The
			// prefix characters are never '1', so passing over them sets nothing.
			for (int i = 0; i < s.Length; i++)
				if (s[s.Length - i - 1] == '1')
					SetBit(i);

			if (signed)
				SignExtend(width - 1);
		}

		/// <summary>
		/// Assigns the value of a hexadecimal string to this number.
		/// </summary>
		/// <param name="s"></param>
		public void AssignHexadecimalString(string s)
		{
			Array.Clear(content, 0, content.Length);

			s = s.Trim();

			// At most width/4 + 1 hex digits are accepted. Any bits beyond the width are removed
			// by the masking or sign extension below.
			if (s.Length - 2 > width / 4 + 1)
				throw new WidthMismatchException();
			
			// Digits start at index 2, after "0x", and are added most significant first, each step
			// multiplying by 16.
			for (int i = 2; i < s.Length; i++)
			{
				Multiply(ref content, content, 16);
				Add(ref content, content, uint.Parse(s.Substring(i, 1), System.Globalization.NumberStyles.AllowHexSpecifier));
			}

			if (signed)
				SignExtend(width - 1);
			else
			{
				if (width % BASE_TYPE_BITS != 0)
					content[content.Length-1] &= bitMasks[width % BASE_TYPE_BITS];
			}
		}

		/// <summary>
		/// Returns the first 32 bits of the number as an Int32.
		/// </summary>
		/// <returns></returns>
		public int ToInt()
		{
			return (int)content[0];
		}

		/// <summary>
		/// Returns the first 32 bits of the number as an UInt32.
		/// </summary>
		/// <returns></returns>
		public uint ToUInt()
		{
			return content[0];
		}
		#region Arithmetic Operations

		/// <summary>
		/// Multiplies two Integers and places the product in the given result Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static Integer Multiply(ref Integer result, Integer a, Integer b)
		{
			// Multiplication works on magnitudes: negative operands are negated, multiplied
			// unsigned, and the product is negated if exactly one operand was negative.
			bool resultSigned = a.signed || b.signed;

			bool aNegative = a.IsNegative;
			bool bNegative = b.IsNegative;

			// If a and b are both signed, convert negatives to their 2's complement representation
			uint[] aTemp = null;
			uint[] bTemp = null;

			// When Negate is given a null target it allocates a new array, so the operand's own
			// content is left as it was.
			if(aNegative)
				Negate(ref aTemp, a.content);
			else
				aTemp = a.content;

			if(bNegative)
				Negate(ref bTemp, b.content);
			else
				bTemp = b.content;

			// Multiply the positive counterparts of the numbers
			Multiply(ref result.content, aTemp, bTemp);

			// If one, but not both of the numbers were negative, the product will be negative
			if(aNegative ^ bNegative)
				Negate(ref result.content, result.content);

			// Bits above the result's width are copies of its sign bit, or zero if it is unsigned
			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[result.width % BASE_TYPE_BITS];

			return result;
		}

		/// <summary>
		/// Multiplies two Integers and returns an Integer without precision loss.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator *(Integer a, Integer b)
		{
			// The product gets the width of the wider operand, so any bits above that width are
			// lost.
			Integer tempInteger = new Integer(System.Math.Max(a.width, b.width), a.signed || b.signed);

			Multiply(ref tempInteger, a, b);

			return tempInteger;
		}

		/// <summary>
		/// Divides two Integers and places the quotient in the given result Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static Integer Divide(ref Integer result, Integer a, Integer b)
		{
			// A zero divisor is rejected before any operand is negated or any result is written.
			if (IsZero(b.content))
				throw new DivideByZeroException();

			bool aNegative = a.IsNegative;
			bool bNegative = b.IsNegative;

			// If a and b are both signed, convert negatives to their 2's complement representation
			uint[] aTemp = null;
			uint[] bTemp = null;

			if (aNegative)
				Negate(ref aTemp, a.content);
			else
				aTemp = a.content;

			if (bNegative)
				Negate(ref bTemp, b.content);
			else
				bTemp = b.content;

			// The algorithm follows the divisor's significant words, not its array length
			while (bTemp[bTemp.Length - 1] == 0)
				Array.Resize(ref bTemp, bTemp.Length - 1);

			// Ignore the remainder for '/' operator
			if (bTemp.Length == 1)
			{
				uint remainder = 0;

				Divide(ref result.content, ref remainder, aTemp, bTemp[0]);
			}
			else
			{
				uint[] remainder = null, quotient = null;

				// The quotient's array follows a's length, so it is copied into the result's own words
				Divide(ref quotient, ref remainder, aTemp, bTemp);
				Array.Clear(result.content, 0, result.content.Length);
				Array.Copy(quotient, result.content, System.Math.Min(quotient.Length, result.content.Length));
			}

			// If one, but not both of the numbers were negative, the product will be negative
			if (aNegative ^ bNegative)
				Negate(ref result.content, result.content);

			// Bits above the result's width are copies of its sign bit, or zero if it is unsigned
			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[result.width % BASE_TYPE_BITS];

			return result;
		}

		/// <summary>
		/// Divides two Integers and returns the quotient.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator /(Integer a, Integer b)
		{
			Integer tempInteger = new Integer(System.Math.Max(a.width, b.width), a.signed || b.signed);

			Divide(ref tempInteger, a, b);

			return tempInteger;
		}

		/// <summary>
		/// Calculates the modulus of two Integers and places the remainder in the given result Integer object.
		/// <para>Unlike the C# "%" operator, this implementation's result takes the sign of the divisor rather than the
		/// dividend. This means that -10 mod 3 = 1, instead of -1, the assumption being that 0 <= result < divisor.</para>
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static Integer Mod(ref Integer result, Integer a, Integer b)
		{
			if (IsZero(b.content))
				throw new DivideByZeroException();

			#region Build Numbers

			bool resultSigned = a.signed || b.signed;

			bool aNegative = a.IsNegative;
			bool bNegative = b.IsNegative;

			// The width of the result
			int resultWidth = System.Math.Max(a.width, b.width);

			// If a and b are both signed, convert negatives to their 2's complement representation
			uint[] aTemp = null;
			uint[] bTemp = null;

			if (aNegative)
				Negate(ref aTemp, a.content);
			else
				aTemp = a.content;

			if (bNegative)
				Negate(ref bTemp, b.content);
			else
				bTemp = b.content;

			// The algorithm follows the divisor's significant words, not its array length
			while (bTemp[bTemp.Length - 1] == 0)
				Array.Resize(ref bTemp, bTemp.Length - 1);

			#endregion

			// Only returns the remainder
			uint[] remainder = new uint[1];

			if (bTemp.Length == 1)
			{
				// A one-word divisor only needs the running remainder.
				Mod(ref remainder[0], aTemp, bTemp[0]);
			}
			else
			{
				Integer quotient = new Integer();
				quotient.signed = resultSigned;
				quotient.width = resultWidth;

				// The quotient goes into a throwaway value.
				Divide(ref quotient.content, ref remainder, aTemp, bTemp);
			}

			// The remainder is copied into the result's own words only once a has been read
			Array.Clear(result.content, 0, result.content.Length);
			Array.Copy(remainder, result.content, System.Math.Min(remainder.Length, result.content.Length));

			// The remainder is computed on magnitudes. It takes a's sign, and a non-zero remainder
			// of operands with different signs is then moved by adding the divisor.
			if (aNegative)
				Negate(ref result.content, result.content);

			if(aNegative != bNegative && !IsZero(remainder))
			{
				Add(ref result, result, b);
			}

			// Bits above the result's width are copies of its sign bit, or zero if it is unsigned
			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[result.width % BASE_TYPE_BITS];

			return result;
		}

		/// <summary>
		/// Calculates the modulus of two Integers and returns the remainder.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator %(Integer a, Integer b)
		{
			Integer tempInteger = new Integer(System.Math.Max(a.width, b.width), a.signed || b.signed);

			Mod(ref tempInteger, a, b);

			return tempInteger;
		}

		/// <summary>
		/// Adds two Integers and returns the sum in the given result Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static Integer Add(ref Integer result, Integer a, Integer b)
		{
			// Each operand's sign flag decides whether its missing high words are treated as all
			// ones or zeros. The result is then normalized to its own width.
			Add(ref result.content, a.content, a.signed, b.content, b.signed);

			if (!result.signed)
			{
				if (result.width % BASE_TYPE_BITS != 0)
					result.content[result.content.Length - 1] &= bitMasks[result.width % BASE_TYPE_BITS];
			}
			else
			{
				result.SignExtend(result.width - 1);
			}

			return result;
		}

		/// <summary>
		/// Adds two Integers and returns the sum as an Integer.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator +(Integer a, Integer b)
		{
			Integer tempInteger = new Integer(System.Math.Max(a.width, b.width), a.signed || b.signed);

			Add(ref tempInteger, a, b);

			return tempInteger;
		}

		/// <summary>
		/// Subtracts two Integers and places the difference in the given result Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Subtract(ref Integer result, Integer a, Integer b)
		{
			Subtract(ref result.content, a.content, a.signed, b.content, b.signed);
			
			if (!result.signed)
			{
				if (result.width % BASE_TYPE_BITS != 0)
					result.content[result.content.Length-1] &= bitMasks[result.width % BASE_TYPE_BITS];
			}
			else
			{
				result.SignExtend(result.width - 1);
			}
		}

		/// <summary>
		/// Subtracts two Integers and returns the difference as an Integer.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator -(Integer a, Integer b)
		{
			Integer tempInteger = new Integer(System.Math.Max(a.width, b.width), a.signed || b.signed);

			Subtract(ref tempInteger, a, b);

			return tempInteger;
		}

		#endregion

		#region Bitwise Operations

		/// <summary>
		/// Performs a bitwise-and on the two given integers and places the result in the given result Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static Integer And(ref Integer result, Integer a, Integer b)
		{
			BitwiseAnd(ref result, a, b);

			return result;
		}

		/// <summary>
		/// Performs a bitwise-or on the two given integers and places the result in the given result Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static Integer Or(ref Integer result, Integer a, Integer b)
		{
			BitwiseOr(ref result, a, b);

			return result;
		}

		/// <summary>
		/// Performs a bitwise-xor on the two given integers and places the result in the given result Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static Integer Xor(ref Integer result, Integer a, Integer b)
		{
			BitwiseXor(ref result, a, b);

			return result;
		}

		/// <summary>
		/// Performs a bitwise-and on the two given Integers and places the result in a new Integer object.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator &(Integer a, Integer b)
		{
			Integer result = new Integer(System.Math.Max(a.width, b.width), a.signed || b.signed);

			And(ref result, a, b);

			return result;
		}
		
		/// <summary>
		/// Performs a bitwise-or on the two given Integers and places the result in a new Integer object.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator |(Integer a, Integer b)
		{
			// Like &, the results of | and ^ are signed when either operand is signed.
			Integer result = new Integer(System.Math.Max(a.Width, b.Width), a.signed || b.signed);

			BitwiseOr(ref result, a, b);

			return result;
		}
		
		/// <summary>
		/// Performs a bitwise-xor on the two given Integers and places the result in a new Integer object.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator ^(Integer a, Integer b)
		{
			Integer result = new Integer(System.Math.Max(a.Width, b.Width), a.signed || b.signed);

			BitwiseXor(ref result, a, b);

			return result;
		}

		/// <summary>
		/// Shifts the number by the given amount of places without loss of precision. This function
		/// is signed so the result will depend on the left operand's sign.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator >>(Integer a, int b)
		{
			// The result keeps the operand's width and sign, so bits shifted out at the bottom are
			// lost.
			Integer result = new Integer(a.width, a.signed);

			RightShift(ref result, a, b);

			return result;
		}

		/// <summary>
		/// Performs a bitwise negation on the two given Integers and places the result in the specified Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		public static Integer Not(ref Integer result, Integer a)
		{
			BitwiseNegate(ref result, a);

			return result;
		}

		/// <summary>
		/// Performs a bitwise negation on the given Integer.
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public static Integer operator ~(Integer a)
		{
			Integer result = new Integer(a.width, a.signed);

			Not(ref result, a);

			return result;
		}

		/// <summary>
		/// Calculates the number of 32-bit base types this number spans.
		/// </summary>
		/// <param name="width"></param>
		/// <returns></returns>
		private static int CalculateUnitsSpanned(int width)
		{
			int remainder;
			int unitsSpanned = System.Math.DivRem(width, BASE_TYPE_BITS, out remainder);

			// DivRem gives whole words plus leftover bits; any leftover needs one more word. For
			// example, 40 bits gives 1 word with 8 left over, so 2 words.
			return remainder == 0 ? unitsSpanned : unitsSpanned + 1;
		}

		/// <summary>
		/// Takes the given array and duplicates it with size greater or equal to the specified size.
		/// Additional elements are either set to 1, if the value of the original number is negative,
		/// which in this implementation is checked by looking at the LSB, which will represent the sign bit
		/// if the number is signed. If it is not signed, the additional elements will be 0.
		/// </summary>
		/// <param name="v"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		private static uint[] Resize(uint[] v, int size)
		{
			uint[] u = new uint[size];

			Array.Copy(v, 0, u, 0, System.Math.Min(u.Length, v.Length));

			if((v[v.Length - 1] & 0x00000001) != 0)
			{
				for(int i = v.Length; i < size; i++)
					u[i] = BASE_MAX_VALUE;
			} 

			return u;
		}

		/// <summary>
		/// Makes every bit above 'position' equal to the bit at 'position'. It throws for unsigned
		/// numbers, so every caller checks 'signed' first and masks instead.
		/// </summary>
		private void SignExtend(int position)
		{
			if (!signed)
				throw new NotSupportedException("SignExtend() not supported for unsigned integers");

			int subUnitOffset;
			int index = System.Math.DivRem(position, BASE_TYPE_BITS, out subUnitOffset);

			int value = (int)content[index];
			int shiftAmount = BASE_TYPE_BITS - subUnitOffset - 1;

			// Shifting left puts the bit at 'position' into bit 31, and the arithmetic shift back
			// copies it over every higher bit of that word. For example, position 7 gives a shift
			// of 24, so 0x00000080 becomes 0xFFFFFF80.
			content[index] = (uint)((value << shiftAmount) >> shiftAmount);

			// Sign extend
			uint fill = (uint)(GetBit(position) ? -1 : 0);

			for (int i = index + 1; i < content.Length; i++)
				content[i] = fill;
		}

		/// <summary>
		/// Negates the value of the given Integer using its 2's complement representation and places the negated value
		/// in the given result Integer object. Note that the widths of the two numbers must match
		/// for negation to be successful.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		public static void Negate(ref Integer result, Integer a)
		{
			// Negation needs equal widths, because two's complement depends on the width. For
			// example, -1 is 0xFF at 8 bits but 0xFFFF at 16.
			if (result.width != a.width)
				throw new WidthMismatchException();

			Negate(ref result.content, a.content);

			// Bits above the width are copies of the sign bit for a signed result, else zero.
			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[result.width % BASE_TYPE_BITS];
		}

		/// <summary>
		/// Negates the value of the given number (represented as content of a unsigned integer)
		/// using its 2's complement representation and places the negated the value in the given result
		/// Integer object.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="a"></param>
		private static void Negate(ref uint[] r, uint[] a)
		{
			// A null target gets a new array, so callers can get a negated copy without changing
			// the source.
			if (r == null)
			{
				r = new uint[a.Length];
			}

			// Invert all the bits
			for (int i = 0; i < a.Length; i++)
				r[i] = ~a[i];

			// Add one to arrive at 2's complement representation
			Add(ref r, r, 1);
		}

		/// <summary>
		/// Returns true if the given number is 0.
		/// </summary>
		/// <param name="a"></param>
		private static bool IsZero(uint[] a)
		{
			for (int i = 0; i < a.Length; i++)
				if (a[i] != 0)
					return false;

			return true;
		}

		/// <summary>
		/// Indicates whether the value of this number is 0.
		/// </summary>
		/// <returns></returns>
		public bool IsZero()
		{
			return IsZero(content);
		}

		/// <summary>
		/// Compares two unsigned numbers, assuming that a > b if and only if a != b.
		/// Important: Does not supply appropriate results if both numbers are negative
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private static bool IsGreater(uint[] a, uint[] b)
		{
			// Take shorter value to be smaller value and pad it with 0's
			uint[] smaller = a.Length > b.Length ? b : a;
			uint[] greater = a.Length > b.Length ? a : b;

			int j;

			// A non-zero word above the shorter value's length makes the longer value the greater one
			for (j = greater.Length - 1; j >= smaller.Length; j--)
				if (greater[j] != 0)
					return (greater == a);

			// Compare digit by digit starting from the most significant
			for (; j >= 0; j--)
			{
				if (greater[j] > smaller[j])
					return (greater == a);
				else if (greater[j] < smaller[j])
					return (smaller == a);
			}

			return false;
		}

		/// <summary>
		/// Compares two numbers for value equality or inequality.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private static bool AreEqual(Integer a, Integer b)
		{
			// Pad the smaller number with 0's
			Integer smaller = a.content.Length > b.content.Length ? b : a;
			Integer larger = a.content.Length > b.content.Length ? a : b;
			
			int i = 0;

			// The shared low words must match exactly. After that, the extra words of the longer
			// value must equal the shorter value's sign fill.
			for(; i < smaller.content.Length; i++)
				if (smaller.content[i] != larger.content[i])
					return false;

			if (smaller.IsNegative)
			{
				// Ensure that larger number is a negative (since smaller is negative)
				if (!larger.signed)
					return false;

				for (; i < larger.content.Length; i++)
					if (larger.content[i] != BASE_MAX_VALUE)
						return false;
			}
			else
			{
				for (; i < larger.content.Length; i++)
					if (larger.content[i] != 0)
						return false;
			}

			return true;
		}

		/// <summary>
		/// Checks if the object is an Integer object and calls the == operator if it is.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// The cast throws for anything that is not an Integer.
			return (this == (Integer)obj);
		}

		/// <summary>
		/// Tests if two Integers are equal in arbitrary precision.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator ==(Integer a, Integer b)
		{
			return AreEqual(a, b);
		}

		/// <summary>
		/// Tests if two Integers are not equal in arbitrary precision.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator !=(Integer a, Integer b)
		{
			return !AreEqual(a, b);
		}

		/// <summary>
		/// Tests a greater than comparison between the two numbers.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator >(Integer a, Integer b)
		{
			// We first need to determine if the numbers are signed or unsigned
			// Signed Numbers
			if (a.Signed && b.Signed)
			{
				bool aNegative = a.IsNegative;
				bool bNegative = b.IsNegative;

				// Take the advantage of signedness representation
				if (aNegative && !bNegative)	// e.g. -1 > 1 == false
					return false;
				else if (!aNegative && bNegative)	// e.g. 1 > -1 == true
					return true;

				uint[] aTemp = a.content;
				uint[] bTemp = b.content;

				// Both values are negative, so their magnitudes are compared in reverse: -1 > -3
				// because 1 < 3.
				if (aNegative)
				{
					// Convert copies of the numbers to 2's complement (positive equivalent)
					aTemp = null;
					bTemp = null;
					Negate(ref aTemp, a.content);
					Negate(ref bTemp, b.content);

					// Swap order since we are in a negative domain. (e.g. -1 > -3 == false)
					return IsGreater(bTemp, aTemp);
				}
				else
				{
					return IsGreater(aTemp, bTemp);
				}
			}
			// Unsigned Numbers (or length extension)
			else if (!a.Signed && !b.Signed)
			{
				return IsGreater(a.content, b.content);
			}
			// If only one number is signed, the unsigned number will be bigger if the signed number is negative
			else if (a.Signed)
			{
				// A negative signed value is never greater than an unsigned one. Otherwise the bit
				// patterns are compared.
				return !a.IsNegative && IsGreater(a.content, b.content);
			}
			else
				return b.IsNegative || IsGreater(a.content, b.content);
		}

		/// <summary>
		/// Tests a less than comparison between the two numbers.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator <(Integer a, Integer b)
		{
			return (b > a);
		}

		/// <summary>
		/// Tests a less than or equal to comparison between the two numbers.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator <=(Integer a, Integer b)
		{
			// <= is built from == and >, so it follows their rules for mixed signs.
			return (a == b || b > a);
		}

		/// <summary>
		/// Tests a greater than or equal comparison between the two numbers.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator >=(Integer a, Integer b)
		{
			return (a == b || a > b);
		}

		/// <summary>
		/// Adds the unsigned value 'b' to the number 'a' and places the result in 'r'.
		/// <para>Assumes all operands are unsigned, and that the numbers may wrap around around.
		/// The addition is implemented using manual carry accumulation.</para>
		/// </summary>
		/// <param name="r"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Add(ref uint[] r, uint[] a, uint b)
		{
			// The target must already exist. This overload never allocates.
			if (r == null)
				throw new NullReferenceException();

			// Lower 32 bits of long operand result
			ulong sum = (ulong)a[0] + (ulong)b;

			// Upper 32 bits of result will generate carry bit (either 1 or 0)
			uint carry = (uint)(sum >> 32);

			r[0] = (uint)sum;

			// For all the remaining digits, we add the digit and the accumulated carry
			// if our target has larger capacity than the 'a' operand
			if (r.Length > a.Length)
			{
				for (int i = 1; i < a.Length; i++)
				{
					sum = (ulong)a[i] + (ulong)carry;
					carry = (uint)(sum >> 32);
					r[i] = (uint)sum;
				}

				for (int i = a.Length; i < r.Length; i++)
				{
					r[i] = carry;
					carry = 0;
				}
			}
			else
			{
				for (int i = 1; i < r.Length; i++)
				{
					sum = (ulong)a[i] + (ulong)carry;
					carry = (uint)(sum >> 32);
					r[i] = (uint)sum;
				}
			}
		}
		
		/// <summary>
		/// Adds the value 'b' to the number 'a' and places the result in 'r'.
		/// <para>Assumes that the numbers are a and b are arrays of integers and performs signed addition if isSigned is true. The addition
		/// is implemented using manual carry accumulation and overflow will silently wrap around.</para>
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Add(ref uint[] result, uint[] a, bool aIsSigned, uint[] b, bool bIsSigned)
		{
			int i = 0;
			uint carry = 0;
			long sum;

			// Words above an operand's length are copies of its sign: all ones if it is signed and negative
			long aFill = aIsSigned && (a[a.Length - 1] & 0x80000000) != 0 ? BASE_MAX_VALUE : 0;
			long bFill = bIsSigned && (b[b.Length - 1] & 0x80000000) != 0 ? BASE_MAX_VALUE : 0;

			// Pad the smaller number with upper 0 bits or 1 bits if the number is negative
			if (a.Length <= b.Length)
			{
				// Do the first part of the addition operation
				// [########][########][########]
				// [################]
				if (result.Length <= a.Length)
				{
					for (; i < result.Length; i++)
					{
						sum = (long)a[i] + b[i] + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}
				}
				// [########][########][########]
				// [########][########][########][########]
				else if (b.Length <= result.Length)
				{
					i = 0;

					for (; i < a.Length; i++)
					{
						sum = (long)a[i] + b[i] + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}

					// if a is negative, pad it with 1's else 0's, storing the carry as we go
					if (aIsSigned && (a[a.Length - 1] & 0xFFFFFFFF80000000) != 0)
					{
						for (; i < b.Length; i++)
						{
							// Adding 0xFFFFFFFF stands for a sign-extended word of the shorter,
							// negative operand.
							sum = (long)b[i] + BASE_MAX_VALUE + carry;
							carry = (uint)(sum >> 32);
							result[i] = (uint)sum;
						}
					}
					else
					{
						for (; i < b.Length; i++)
						{
							sum = (long)carry + (long)b[i];
							carry = (uint)(sum >> 32);
							result[i] = (uint)sum;
						}
					}

					// If we still have space in the resulting number, place our carry in it
					// e.g. 0xFF + 0xFF = 0xFE with carry 1, so we need another byte; above that the sign fills add up
					for (; i < result.Length; i++)
					{
						sum = aFill + bFill + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}
				}
				// [########][########][########]
				// [########################][########]
				else
				{
					i = 0;

					for (; i < a.Length; i++)
					{
						sum = (long)a[i] + b[i] + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}

					for (; i < result.Length; i++)
					{
						sum = (long)carry + (long)b[i] + aFill;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}
				}
			}
			else
			{
				// Do the first part of the addition operation
				// [########][########][########]
				// [################]
				if (result.Length <= b.Length)
				{
					for (; i < result.Length; i++)
					{
						sum = (long)a[i] + b[i] + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}
				}
				// [########][########]
				// [########][########][########][########]
				else if (a.Length <= result.Length)
				{
					i = 0;

					for (; i < b.Length; i++)
					{
						sum = (long)a[i] + b[i] + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}

					// if b is negative, pad it with 1's else 0's, storing the carry as we go
					if (bIsSigned && (b[b.Length - 1] & 0xFFFFFFFF80000000) != 0)
					{
						for (; i < a.Length; i++)
						{
							sum = (long)a[i] + BASE_MAX_VALUE + carry;
							carry = (uint)(sum >> 32);
							result[i] = (uint)sum;
						}
					}
					else
					{
						for (; i < a.Length; i++)
						{
							sum = (long)a[i] + (long)carry;
							carry = (uint)(sum >> 32);
							result[i] = (uint)sum;
						}
					}

					// If we still have space in the resulting number, place our carry in it
					// e.g. 0xFF + 0xFF = 0xFE with carry 1, so we need another byte; above that the sign fills add up
					for (; i < result.Length; i++)
					{
						sum = aFill + bFill + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}
				}
				// [########][########][########]
				// [########################][########]
				else
				{
					i = 0;

					for (; i < b.Length; i++)
					{
						sum = (long)a[i] + b[i] + carry;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}

					for (; i < result.Length; i++)
					{
						sum = (long)a[i] + (long)carry + bFill;
						carry = (uint)(sum >> 32);
						result[i] = (uint)sum;
					}
				}
			}
		}

		/// <summary>
		/// Subtracts the given unsigned integer value 'b' from this Integer 'a'.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Subtract(ref Integer result, Integer a, uint b)
		{
			Subtract(ref result.content, a.content, b);

			if (!result.signed)
			{
				if (result.width % BASE_TYPE_BITS != 0)
					result.content[result.content.Length - 1] &= bitMasks[result.width % BASE_TYPE_BITS];
			}
			else
			{
				result.SignExtend(result.width - 1);
			}
		}

		/// <summary>
		/// Subtracts a the unsigned value 'b' from the number 'a' and places the difference in 'result'.
		/// <para>Assumes all operands are unsigned, and that the numbers may wrap around around.
		/// The subtraction is implemented using manual carry accumulation.</para>
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		private static void Subtract(ref uint[] result, uint[] a, uint b)
		{
			// A null target gets a new array the length of 'a'.
			if (result == null)
				result = new uint[a.Length];

			int min = System.Math.Min(a.Length, result.Length);
			ulong difference = 0;
			int carry = 0;
			int i = 1;

			// Subtract each digit and keep track of the "carry", since arriving at the
			// desired result often requires us to go too far below zero in one of its
			// columns, so in such cases we borrow 1 from the next column
			difference = (ulong)a[0] - (ulong)b + (ulong)carry;
			carry = (int)(difference >> 32);
			result[0] = (uint)difference;
			
			for (; i < min; i++)
			{
				difference = a[i] + (ulong)carry;
				carry = (int)(difference >> 32);

				result[i] = (uint)difference;
			}

			// Words beyond 'a' take the final borrow, so they become 0 or all ones.
			if (result.Length > min)
				for (; i < result.Length; i++)
					result[i] = (uint)carry;
		}

		/// <summary>
		/// Subtracts a the unsigned value 'b' from the number 'a' and places the difference in 'result'.
		/// <para>Assumes all operands are unsigned, and that the numbers may wrap around around.
		/// The subtraction is implemented using manual carry accumulation.</para>
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		private static void Subtract(ref uint[] result, uint[] a, uint[] b)
		{
			Subtract(ref result, a, false, b, false);
		}

		/// <summary>
		/// Subtracts the value 'b' from the number 'a' and places the difference in 'result'.
		/// <para>Assumes that the numbers are arrays of integers contained a and b and performs signed subtraction if aIsSigned and bIsSigned is true.
		/// The subtraction is implemented using manual carry accumulation and arithmetic underflow will silently wrap around.</para>
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		private static void Subtract(ref uint[] result, uint[] a, bool aIsSigned, uint[] b, bool bIsSigned)
		{
			int i = 0;
			int carry = 0;
			long difference;

			// Words above an operand's length are copies of its sign: all ones if it is signed and negative
			long aFill = aIsSigned && (a[a.Length - 1] & 0x80000000) != 0 ? BASE_MAX_VALUE : 0;
			long bFill = bIsSigned && (b[b.Length - 1] & 0x80000000) != 0 ? BASE_MAX_VALUE : 0;

			// Pad the smaller number with upper 0 bits or 1 bits if the number is negative
			if (a.Length <= b.Length)
			{
				// Do the first part of the subtraction operation
				// [########][########][########]
				// [################]
				if (result.Length <= a.Length)
				{
					for (; i < result.Length; i++)
					{
						difference = (long)a[i] - (long)b[i] + carry;
						// In signed 64-bit arithmetic, the right shift turns a negative difference
						// into a borrow of -1. For example, 0 - 1 gives the word 0xFFFFFFFF and a
						// borrow of -1.
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}
				}
				// [########][########][########]
				// [########][########][########][########]
				else if (b.Length <= result.Length)
				{
					i = 0;

					for (; i < a.Length; i++)
					{
						difference = (long)a[i] - (long)b[i] + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}

					for (; i < b.Length; i++)
					{
						// Past the end of 'a', its missing words are its sign fill.
						difference = aFill - (long)b[i] + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}

					for (; i < result.Length; i++)
					{
						difference = aFill - bFill + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}
				}
				// [########][########][########]
				// [########################][########]
				else
				{
					i = 0;

					for (; i < a.Length; i++)
					{
						difference = (long)a[i] - (long)b[i] + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}

					for (; i < result.Length; i++)
					{
						difference = aFill - (long)b[i] + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}
				}
			}
			else
			{
				// Do the first part of the subtraction operation
				// [########][########][########]
				// [################]
				if (result.Length <= b.Length)
				{
					for (; i < result.Length; i++)
					{
						difference = (long)a[i] - (long)b[i] + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}
				}
				// [########][########]
				// [########][########][########][########]
				else if (a.Length <= result.Length)
				{
					i = 0;

					for (; i < b.Length; i++)
					{
						difference = (long)a[i] - (long)b[i] + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}

					// if b is negative, pad it with 1's else 0's, storing the carry as we go
					if (bIsSigned && (b[b.Length - 1] & 0xFFFFFFFF80000000) != 0)
					{
						for (; i < a.Length; i++)
						{
							// Subtracting 0xFFFFFFFF stands for a sign-extended word of a negative
							// 'b'.
							difference = (long)a[i] - BASE_MAX_VALUE + carry;
							carry = (int)(difference >> 32);
							result[i] = (uint)difference;
						}
					}
					else
					{
						for (; i < a.Length; i++)
						{
							difference = (long)a[i] + carry;
							carry = (int)(difference >> 32);
							result[i] = (uint)difference;
						}
					}

					for (; i < result.Length; i++)
					{
						difference = aFill - bFill + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}
				}
				// [########][########][########]
				// [########################][########]
				else
				{
					i = 0;

					for (; i < b.Length; i++)
					{
						difference = (long)a[i] - (long)b[i] + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}

					for (; i < result.Length; i++)
					{
						difference = (long)a[i] - bFill + carry;
						carry = (int)(difference >> 32);
						result[i] = (uint)difference;
					}
				}
			}
		}

		/// <summary>
		/// Multiplies the given unsigned 32-bit long by the Integer a and places result in r.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="a"></param>
		/// <param name="lr"></param>
		private static void Multiply(ref uint[] r, uint[] a, uint b)
		{
			uint[] result;

			if (r == null)
				result = new uint[a.Length + 1];

			// The loop adds each existing result word into the product. If r were 'a' itself, 'a'
			// would be added to itself, so an aliased target gets a new zeroed array.
			if (r == a)
				result = new uint[r.Length];
			else
				result = r;

			uint carry = 0;

			for (int i = 0; i < a.Length; i++)
			{
				// In 64 bits, a word times a word plus two more words cannot overflow: (2^32-1)^2
				// + 2(2^32-1) = 2^64-1.
				ulong temp = (ulong)a[i] * (ulong)b + (ulong)result[i] + (ulong)carry;

				carry = (uint)(temp >> 32);

				if (i < result.Length)
					result[i] = (uint)temp;
			}

			// The carry out of the top word goes to the next word if there is one. Otherwise it is
			// dropped: 0x80000000 * 10 in one word leaves 0 and loses the carry of 5.
			if (a.Length < result.Length)
				result[a.Length] = carry;

			r = result;
		}

		/// <summary>
		/// Multiplies two unsigned vectors/integers a and b and places the product in r.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="lr"></param>
		private static void Multiply(ref uint[] result, uint[] a, uint[] b)
		{
			// A null target gets a new array as long as the longer operand. An aliased target gets
			// a new array so that the inputs are not overwritten while they are read.
			if (result == null)
				result = new uint[System.Math.Max(a.Length, b.Length)];
			else if (result == a || result == b)
				result = new uint[result.Length];
			else
				Array.Clear(result, 0, result.Length);

			for (int i = 0; i < a.Length; i++)
			{
				// Each row's carry starts at 0 and ends in the word above the row
				uint carry = 0;

				for (int j = 0; j < b.Length; j++)
					if(j + i < result.Length)
					{
						ulong temp = ((ulong)a[i] * b[j] + result[i + j] + carry);
						carry = (uint)(temp >> 32);
						result[i + j] = (uint)temp;
					}

				if (i + b.Length < result.Length)
					result[i + b.Length] = carry;
			}
		}

		// Note:	I found it a tad difficult and confusing to debug my implementation of the algorithm for arbitrary
		//			precision integers. The algorithm takes considerable advantage of the fact that its operands are
		//			arrays of 32-bit integers and that double precision arithmetic is converted to 64-bit long integer
		//			arithmetic by the compiler for efficiency. Because a 32-bit long cannot divide another similarly
		//			sized long, the algorithm was modified to assume the quotient is a 32-bit integer rather than a
		//			64-bit long because "a" is not likely to exceed 32-bits (the largest possible qhat that can be
		//			calculated is 32-bits wide).
		//
		//			Therefore, to generalize the algorithm, a simpler solution was used to divide an arbitrary precision
		//			number by a 32-bit integer to emphasize the speed of the original algorithm, which uses the same
		//			technique.
		
		/// <summary>
		/// Divides the value of the long long 'a' by uint 'b', places integer quotient in 'r' and remainder in 'remainder'.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="remainder"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Divide(ref uint[] r, ref uint remainder, uint[] a, uint b)
		{
			if (r == null)
				throw new NullReferenceException();

			ulong temp = 0;
			remainder = 0;

			// Iterate through the array; words of r above a's length get a quotient of 0
			for (int i = System.Math.Max(a.Length, r.Length) - 1; i >= 0;i--)
			{
				temp = ((ulong)remainder << 32) + (i < a.Length ? a[i] : 0);

				/**
				 * NOTE:	A relevant PDF on Google describes a "word-by-word"
				 *			implementation of Mod for longlongs that is meant for
				 *			hardware specific design:
				 *			http://csrc.nist.gov/CryptoToolkit/tkmath/modw.pdf
				 */

				remainder = (uint)(temp % b);
				if (i < r.Length)
					r[i] = (uint)(temp / b);
			}
		}

		/// <summary>
		/// Calculates the modulus of the value given a and the 32-bit divsior b and places the remainder 
		/// into 'remainder'.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="remainder"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Mod(ref uint remainder, uint[] a, uint b)
		{
			ulong temp = 0;
			remainder = 0;

			// Iterate through the array
			for (int i = a.Length - 1; i >= 0; i--)
			{
				temp = ((ulong)remainder << 32) + (ulong)a[i];

				remainder = (uint)(temp % b);
			}
		}

		// http://www.hackersdelight.org/divcMore.pdf
		// http://skew1.kist.re.kr/plan/media/special/seminar_0606_02/(Paper)%20Multiple%20Precision%20Division(Jones).pdf
		// http://sacado.sandia.gov/SIEPDocs/SIEP_Multi-Precision_Arithmetic.pdf
		public static void Divide(ref uint[] result, ref uint[] remainder, uint[] a, uint[] b)
		{
			// A dividend shorter than the divisor is padded with zero words (quotient 0, remainder a)
			if (a.Length < b.Length)
				Array.Resize(ref a, b.Length);

			// Quotient
			uint[] quotient = new uint[a.Length];

			// Each digit in the solution operates on 2 maximum sized words of memory
			uint d = (uint)(0x100000000 / ((ulong)b[b.Length - 1] + 1));
			
			/*
			 * STEP D1: Normalize
			 */

			int m = a.Length - b.Length;
			int n = b.Length;

			// Normalize the dividend
			uint[] A = new uint[m + n + 1];

			uint c = 0;

			for (int i = 0; i < A.Length; i++)
			{
				// Multiplying by d can add one more word, which is why A has room for m + n + 1
				// words.
				ulong t = (i < a.Length ? ((ulong)a[i] * (ulong)d + (ulong)A[i] + (ulong)c) : ((ulong)A[i] + (ulong)c));

				c = (uint)(t >> 32);
				A[i] = (uint)t;
			}

			// Normalize the divisor
			// Normalize both divisor and dividend by d such that the MSB of b >= 100b
			uint[] B = new uint[n];

			c = 0;

			for (int i = 0; i < B.Length; i++)
			{
				ulong t = (i < b.Length ? ((ulong)b[i] * (ulong)d + (ulong)B[i] + (ulong)c) : ((ulong)B[i] + (ulong)c));

				c = (uint)(t >> 32);
				B[i] = (uint)t;
			}

			/*
			 *	STEP D2: Iterate
			 */
			for (int j = m; j >= 0;j--)
			{
				/*
				 *	STEP D3: Calculate qhat (our guess as to what our quotient should be)
				 */

				ulong A_msPair = ((ulong)A[j + n] << 32) | A[j + n - 1];
				ulong qhat = (A_msPair) / (B[n - 1]);
				ulong rhat = (A_msPair) % (B[n - 1]);

				uint[] qv = null;
				uint[] dq = null;

				/*
				 *	STEP D4: Test our guess (qhat), repeating as necessary
				 */
				do
				{
					qv = new uint[] { (uint)qhat, (uint)(qhat << 32) };
					dq = new uint[] { 0, (uint)rhat, (uint)(rhat << 32) };

					// If this condition is true, we can stop because either qhat == 0x1000000000000
					// and our condition has to be false, or qhat * B[n - 2] <= a[j + n] & 0xFFFFFFFF | dq
					// so our condition has to be false

					uint[] qv_plus_dq = new uint[dq.Length + 1];
					uint[] r2_times_b2 = new uint[qv.Length + n];

					Add(ref qv_plus_dq, dq, A[j+n-2]);

					// Because the two longs mirror each other, we can keep values in the higher parts of the long long,
					// giving us room to check for more significant bit overlaps without using any branching instructions
					Multiply(ref r2_times_b2, qv, B[n-2]);
					
					// An estimate of 2^32 or more does not fit in one word, so it is always lowered by
					// one.
					if (qhat >= 0x0100000000 || IsGreater(r2_times_b2, qv_plus_dq))
					{
						qhat -= 0x01;

						rhat += B[n-1];
					}
					else
						// Otherwise rhat_l[0] will be guaranteed to be less than our guess
						// (because the result would have been smaller than our qhat estimate)
						// Because our answer is magnitudes smaller than our divisor, our result will be
						// 0 in rhat_l (rhat_l = {0x00000000, 0xFFFFFFFF}). We can skip the step where
						// we add divisor to remainder
						break;
				} while (rhat < 0x0100000000);

				/*
				 *	STEP D5: Multiply and subtract
				 */
				uint[] qhat_times_B = new uint[B.Length + 1];

				Multiply(ref qhat_times_B, B, (uint)qhat);

				uint[] dividend = new uint[n + 1];

				for (int i = 0; i < n + 1; i++)
					dividend[i] = A[j + i];

				if (IsGreater(qhat_times_B, dividend))
				{
					Subtract(ref dividend, dividend, qhat_times_B);

					// qhat was one too many: the divisor is added back to this part of the dividend
					quotient[j] = (uint)qhat - 1;

					Add(ref dividend, dividend, false, B, false);
				}
				else
				{
					Subtract(ref dividend, dividend, qhat_times_B);

					quotient[j] = (uint)qhat;
				}

				for (int i = 0; i < n + 1; i++)
					A[j + i] = dividend[i];
			}

			// Note: we are unnormalizing back to the original dividend!!
			uint normalizationRemainder = 0;

			// Use the same amount of storage in remainder as our divisor
			remainder = new uint[b.Length];
			uint[] rLower = new uint[n];

			Array.Copy(A, rLower, n);

			// Dividing by d undoes the normalization, so the remainder is back in the original
			// scale.
			Divide(ref remainder, ref normalizationRemainder, rLower, d);

			result = quotient;
		}

		/// <summary>
		/// Concatenates two Integers and places the result in the given Integer object.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Concat(ref Integer result, Integer a, Integer b)
		{
			// Shift 'b' "a.width" places to the left
			LeftShift(ref result.content, b, (uint)a.width);

			Array.Copy(a.content, 0, result.content, 0, a.content.Length - 1);

			// Overlap bits that didn't fit, without a's sign fill above its width.
			result.content[a.content.Length - 1] |= a.content[a.content.Length - 1] & bitMasks[(a.width - 1) % BASE_TYPE_BITS + 1];
			int remainder = result.width % BASE_TYPE_BITS;

			if (!result.signed)
			{
				if (remainder != 0)
					result.content[result.content.Length - 1] &= bitMasks[remainder];
			}
			else
			{
				result.SignExtend(result.width - 1);
			}
		}

		#endregion

		#region Left/Right Shift Operations

		/// <summary>
		/// Gets the value of the bit in the given position (Little Endian, i.e. 0 is least significant). 
		/// </summary>
		/// <returns></returns>
		public bool GetBit(int position)
		{
			if (position >= width || position < 0)
				throw new IndexOutOfRangeException();

			int subUnitOffset;
			int index = System.Math.DivRem(position, BASE_TYPE_BITS, out subUnitOffset);

			return ((content[index] & (1 << subUnitOffset)) != 0);
		}

		/// <summary>
		/// Gets the value of the bit in the given position (Little Endian, i.e. 0 is least significant) and places it in
		/// r.
		/// </summary>
		/// <returns></returns>
		public static void GetBit(ref Integer r, Integer a, int position)
		{
			if (position >= a.width || position < 0)
				throw new IndexOutOfRangeException();

			int subUnitOffset;
			int index = System.Math.DivRem(position, BASE_TYPE_BITS, out subUnitOffset);

			if ((a.content[index] & (1 << subUnitOffset)) != 0)
			{
				r.ValueCopy(One);
			}
			else
			{
				r.ValueCopy(Zero);
			}
		}

		/// <summary>
		/// Sets the bit in the given position to one.
		/// </summary>
		/// <returns></returns>
		public void SetBit(int position)
		{
			if (position >= width || position < 0)
				throw new IndexOutOfRangeException();

			int subUnitOffset;
			int index = System.Math.DivRem(position, BASE_TYPE_BITS, out subUnitOffset);

			content[index] |= (uint)(1 << subUnitOffset);
		}

		/// <summary>
		/// Clears the bit in the given position (Little Endian, i.e. 0 is least significant).
		/// </summary>
		/// <returns></returns>
		public void ClearBit(int position)
		{
			if (position >= width || position < 0)
				throw new IndexOutOfRangeException();

			int subUnitOffset;
			int index = System.Math.DivRem(position, BASE_TYPE_BITS, out subUnitOffset);

			content[index] &= ~(uint)(1 << subUnitOffset);
		}

		/// <summary>
		/// Returns word 'index' of x with the bits above x's width filled with its sign bit (with
		/// zeros if x is unsigned), whatever x holds there and however long its array is.
		/// </summary>
		private static uint ExtendedWord(Integer x, int index)
		{
			int top = (x.width - 1) / BASE_TYPE_BITS;
			uint fill = x.IsNegative ? BASE_MAX_VALUE : 0;
			uint mask = bitMasks[(x.width - 1) % BASE_TYPE_BITS + 1];

			if (index < top)
				return x.content[index];

			return index > top ? fill : (x.content[top] & mask) | (fill & ~mask);
		}

		/// <summary>
		/// Place a bitwise or of a and b in r.
		/// </summary>
		private static void BitwiseOr(ref Integer result, Integer a, Integer b)
		{
			// Do bitwise or word by word over the whole result, each operand sign extended (or
			// zero extended) from its width
			for (int i = 0; i < result.content.Length; i++)
				result.content[i] = ExtendedWord(a, i) | ExtendedWord(b, i);

			// Sign extend or fill the remainder of r's bits
			int rem = result.width % BASE_TYPE_BITS;

			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[rem];
		}

		/// <summary>
		/// Place a bitwise and of a and b in r.
		/// </summary>
		private static void BitwiseAnd(ref Integer result, Integer a, Integer b)
		{
			// Do bitwise and word by word over the whole result, each operand sign extended (or
			// zero extended) from its width
			for (int i = 0; i < result.content.Length; i++)
				result.content[i] = ExtendedWord(a, i) & ExtendedWord(b, i);

			// Sign extend or fill the remainder of r's bits
			int rem = result.width % BASE_TYPE_BITS;

			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[rem];
		}

		/// <summary>
		/// Place a bitwise xor of a and b in r.
		/// </summary>
		private static void BitwiseXor(ref Integer result, Integer a, Integer b)
		{
			// Do bitwise xor word by word over the whole result, each operand sign extended (or
			// zero extended) from its width
			for (int i = 0; i < result.content.Length; i++)
				result.content[i] = ExtendedWord(a, i) ^ ExtendedWord(b, i);

			// Sign extend or fill the remainder of r's bits
			int rem = result.width % BASE_TYPE_BITS;

			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[rem];
		}

		/// <summary>
		/// Negates all the bits of an Integer and places it in the given Integer object.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="a"></param>
		private static void BitwiseNegate(ref Integer result, Integer a)
		{
			for (int i = 0; i < result.content.Length; i++)
				result.content[i] = ~ExtendedWord(a, i);

			// Sign extend or fill the remainder of result's bits
			int rem = result.width % BASE_TYPE_BITS;

			if (result.signed)
				result.SignExtend(result.width - 1);
			else if (result.width % BASE_TYPE_BITS != 0)
				result.content[result.content.Length - 1] &= bitMasks[rem];
		}

		/// <summary>
		/// Sets bits in the range of index1..index2 of result to that of a.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="index1"></param>
		/// <param name="index2"></param>
		public static void SetRange(ref Integer result, Integer a, int index1, int index2)
		{
			if (index1 >= result.width || index2 >= result.width)
				throw new IndexOutOfRangeException();

			if (index2 < index1)
				throw new IndexOutOfRangeException("Second index argument must be greater than the first");

			for (int i = index1; i < index2 + 1; i++)
			{
				if (a.GetBit(i - index1))
					result.SetBit(i);
				else
					result.ClearBit(i);
			}
		}

		/// <summary>
		/// Gets elements index1..index2 of a and places the result in r.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="index1"></param>
		/// <param name="index2"></param>
		public static void GetRange(ref Integer result, Integer a, int index1, int index2)
		{
			if (index1 >= a.width || index2 >= a.width)
				throw new IndexOutOfRangeException();

			if (index2 < index1)
				throw new IndexOutOfRangeException("Second index argument must be greater than the first");

			int rangeWidth = index2 - index1 + 1;

			if(rangeWidth > result.width)
				throw new IndexOutOfRangeException(string.Format("Width of 'result' too small to hold result (difference: {0} width: {1}", rangeWidth, result.width));
                
			bool aSigned = a.Signed;
			// 'a' is a copy of the struct, so clearing 'signed' here does not affect the caller.
			// It makes the shift below fill with zeros.
			a.signed = false;

			// Shift elements down 'index1' places to the right so that bit index1 becomes bit 0
			Integer shifted = (a >> index1);

			a.signed = aSigned;

			// The range is cut to rangeWidth bits. For example, bits 4..11 give rangeWidth 8,
			// which is masked with 0xFF. The result's own words then take it.
			Integer range = new Integer(rangeWidth, false);
			range.ValueCopy(shifted);
			result.ValueCopy(range);
		}

		/// <summary>
		/// Shifts the entire content of an Integer to the left by the given amount of places. The result will not
		/// be the remainder of shifting beyond the MSB.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Integer operator <<(Integer a, int b)
		{
			Integer result = new Integer(a.width, a.signed);

			ShiftLeft(ref result, a, b);

			return result;
		}

		/// <summary>
		/// Shifts the entire content of an Integer to the left by the given amount of places. The result will not
		/// be the remainder of shifting beyond the MSB.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static void ShiftLeft(ref Integer result, Integer a, Integer value)
		{
			// The shift count must be non-negative and at most 32 bits wide. Only its low word is
			// used.
			if (value.signed && value.IsNegative)
				throw new ArgumentException("Cannot shift a negative number of places");

			if (value.width > BASE_TYPE_BITS)
				throw new NotSupportedException("Shift values greater than " + BASE_TYPE_BITS + "-bits not supported");

			ShiftLeft(ref result, a, value.ToUInt());
		}

		/// <summary>
		/// Shifts the entire content of an Integer to the left by the given amount of places. The result will not
		/// be the remainder of shifting beyond the MSB.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static void ShiftLeft(ref Integer result, Integer a, int value)
		{
			if (value < 0)
				throw new ArgumentException("Cannot shift a negative number of places");

			ShiftLeft(ref result, a, (uint)value);
		}

		/// <summary>
		/// This operation is signed as long as the number is signed.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="value"></param>
		public static void ShiftRight(ref Integer result, Integer a, int value)
		{
			RightShift(ref result, a, value);
		}

		/// <summary>
		/// This operation is signed as long as the number is signed.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="a"></param>
		/// <param name="value"></param>
		public static void ShiftRight(ref Integer result, Integer a, uint value)
		{
			RightShift(ref result, a, (int)value);
		}

		/// <summary>
		/// Shifts the entire content of an Integer to the left by the given amount of places.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static void ShiftLeft(ref Integer result, Integer a, uint value)
		{
			// A result wider than a shifts a's value extended to the result's width
			if (result.width > a.width)
			{
				Integer wide = new Integer(result.width, a.signed);
				wide.ValueCopy(a);
				a = wide;
			}

			LeftShift(ref result.content, a, value);

			if (result.signed)
				result.SignExtend(result.width - 1);
			else
			{
				if (result.width % BASE_TYPE_BITS != 0)
				{
					//City block masking (clear all bits bove width)
					result.content[result.content.Length - 1] &= bitMasks[result.width % BASE_TYPE_BITS];
				}
			}
		}
        
		/// <summary>
		/// Extracts bits starting from the MSB.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="value"></param>
		/// <param name="array"></param>
		private static void LeftShift(ref uint[] result, Integer a, uint value)
		{
			// Reads come from a copy when result shares a's words; words that no bit of a reaches are zero
			if (result == a.content)
				a.content = (uint[])a.content.Clone();

			Array.Clear(result, 0, result.Length);

			if (value == 0)
			{
				// A zero shift copies as many of a's words as the result holds.
				Array.Copy(a.content, result, System.Math.Min(a.content.Length, result.Length));
			}
			else
			{
				// A shift of more than the result's total bits leaves the cleared result.
				if (value > result.Length * BASE_TYPE_BITS)
				{
					// Shifting beyond the destination discards the content
					return;
				}

				// Number of whole elements the bits move up in our destination array
				uint wordShift = value / BASE_TYPE_BITS;

				// Amount of shift within a 32 bit element
				uint bitShift = value % BASE_TYPE_BITS;

				uint carry = 0;

				// Iterate over the destination array

				// Go down to the length of the result array minus the dead zone (several 0-bit 32-bit units at
				// the front, e.g. 0x0...011000...0000). Note that by doing so we may stop before laying down
				// all the bits in that dead zone based on what operand is specified in 'value' because we
				// are basically throwing away any bit that extend beyond the width of the destination array.
				int i = 0;

				for (; i < result.Length - wordShift && i < a.content.Length; i++)
				{
					// Shifting in 64 bits keeps the bits that cross into the next word in the
					// upper half.
					ulong temp = (ulong)a.content[i] << (int)bitShift;

					// Lay down amount which is part of this element of "result"
					result[wordShift + i] = (uint)(temp) | carry;

					// Update "carry" variable to be the amount which will be a part of the next element in result
					carry = (uint)(temp >> 32);
				}

				// If all of 'a' was laid down and there is still room in "result", place the remaining carry in it
				if (i < result.Length - wordShift && i == a.content.Length)
				{
					result[wordShift + i] = carry;
				}
			}
		}

		/// <summary>
		/// This operation is signed if the contents of a is signed.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private static void RightShift(ref Integer result, Integer a, int value)
		{
			// A result of another width or sign takes the shift done at a's own width and sign
			if (result.width != a.width || result.signed != a.signed)
			{
				Integer shifted = new Integer(a.width, a.signed);
				RightShift(ref shifted, a, value);
				result.ValueCopy(shifted);
				return;
			}

			// A result that shares a's words reads from a copy, so no word is overwritten before it is moved
			if (result.content == a.content)
				a.content = (uint[])a.content.Clone();

			if (value < 0)
			{
				throw new ArgumentException("Shift value cannot be negative");
			}
			else if (value == 0)
			{
				result.ValueCopy(a);
			}
			else
			{
				int i;

				// If there is no relevant data, only the sign is left: -1 if a is negative, else 0
				if (value > a.width)
				{
					for (i = 0; i < result.content.Length; i++)
						result.content[i] = (a.signed && a.IsNegative) ? BASE_MAX_VALUE : 0;
				}
				else
				{
					// Fill the empty yet-to-be init ialized bits with 0's if a is unsigned, else with 1's

					// Number of elements in shifted array which will not be a part of the resultant array due to a complete shift
					int wordShift = 0, bitShift = 0;

					// wordShift is the number of whole words dropped and bitShift the number of bits shifted
					// within a word. For example, 40 gives wordShift = 1 and bitShift = 8.
					wordShift = System.Math.DivRem(value, BASE_TYPE_BITS, out bitShift);

					// Perform arithmetic shift: fill the vacated upper elements of our output array with 1's
					// if a is negative, else with 0's
					if (a.signed && a.IsNegative)
					{
						for (i = result.content.Length - 1; i >= a.content.Length - wordShift; i--)
							result.content[i] = BASE_MAX_VALUE;
					}
					else
					{
						for (i = result.content.Length - 1; i >= a.content.Length - wordShift; i--)
							result.content[i] = 0;
					}

					int relevantElements = System.Math.Min(result.content.Length, a.content.Length);

					// Whole-word moves come first. The bit shift by bitShift follows across all words.
					for (i = relevantElements - 1 - wordShift; i >= 0; i--)
						result.content[i] = a.content[i + wordShift];

					// Use how many spaces have left over to shift bits between 32-bit values
					ulong temp = 0;
					// The top word takes bitShift copies of the sign bit from above (the top words were filled already if bitShift is 0)
					uint carry = (uint)((a.signed && a.IsNegative) ? -1 : 0) << (BASE_TYPE_BITS - bitShift);

					for (i = result.content.Length - 1; i >= 0; i--)
					{
						// Drop the least relevant bitShift-amount of bits, simply applying shift to
						// 32-bit values would not suffice as it would bring left-most bits with it
						temp = ((ulong)result.content[i] << 32) >> bitShift;

						// Attach carry to temp (drop the sign bits of the previous 32-bit value)
						result.content[i] = (uint)(temp >> 32) | carry;

						// Store the lower part of temp in carry
						carry = (uint)temp;
					}

					// Sign extend to retain arithmetic behavior
					if (result.signed)
						result.SignExtend(a.width - 1);
				}
			}
		}

		#endregion

		#region String Operations

		/// <summary>
		/// Returns true if the given character is hexadecimal ([0-9a-fA-F])
		/// </summary>
		/// <param name="character"></param>
		/// <returns></returns>
		private static bool IsHexadecimalCharacter(char character)
		{
			// Upper-casing lets lowercase hex digits through.
			character = char.ToUpper(character);

			return (char.IsDigit(character) || character == 'A' || character == 'B' || character == 'C'
				 || character == 'D' || character == 'E' || character == 'F');
		}

		/// <summary>
		/// Returns true if the given character is an octal character (0-7).
		/// </summary>
		/// <param name="character"></param>
		/// <returns></returns>
		private static bool IsOctalCharacter(char character)
		{
			return (character == '0' || character == '1' || character == '2' || character == '3'
				 || character == '4' || character == '5' || character == '6' || character == '7');
		}

		/// <summary>
		/// Returns the type of string that the given string represents.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static StringType GetStringType(string s)
		{
			if (s.Length == 0)
			{
				return StringType.Invalid;
			}
			else if (s.Length == 1)
			{
				// A single character is valid only as a digit, so "-" alone is invalid.
				return char.IsDigit(s, 0) ? StringType.Decimal : StringType.Invalid;
			}
			else
			{
				int i;

				// Any text that starts with '0' and is not "0b" or "0x" is checked as octal. For
				// example, "012" is Octal, not Decimal, and the string constructor throws for it.
				if (s[0] == '0')
				{
					if (s[1] == 'b' || s[1] == 'B')
					{
						for (i = 2; i < s.Length; i++)
							if (s[i] != '0' && s[i] != '1')
								return StringType.Invalid;

						return StringType.Binary;
					}
					if (s[1] == 'x' || s[1] == 'X')
					{
						for (i = 2; i < s.Length; i++)
							if (!IsHexadecimalCharacter(s[i]))
								return StringType.Invalid;

						return StringType.Hexadecimal;
					}
					else
					{
						for (i = 1; i < s.Length; i++)
							if (!IsOctalCharacter(s[i]))
								return StringType.Invalid;

						return StringType.Octal;
					}
				}
				else if (s[0] == '-' || char.IsDigit(s[0]))
				{
					// A '-' is allowed only as the first character. Every later character must be
					// a digit.
					for (i = 1; i < s.Length; i++)
						if (!char.IsDigit(s, i))
							return StringType.Invalid;

					return StringType.Decimal;
				}

				return StringType.Invalid;
			}
		}

		/// <summary>
		/// Returns the string representation of the number in decimal notation.
		/// </summary>
		/// <returns></returns>
		public string ToDecimalString()
		{
			StringBuilder s;

			if (signed)
			{
				s = new StringBuilder();
				bool negative = false;

				// Copy the "content" array
				uint[] temp = new uint[content.Length];
				Array.Copy(content, temp, content.Length);

				// A negative value is printed as its magnitude with a leading '-', using a copy so
				// that content stays as it was.
				if (IsNegative)
				{
					Negate(ref temp, temp);
					negative = true;
				}

				uint remainder = 0;

				// Iteratively generate a string from the content array
				do
				{
					// The do-while emits at least one digit, so zero prints as "0". Each step
					// divides by 10 and puts the remainder in front.
					Divide(ref temp, ref remainder, temp, 10);
					s.Insert(0, remainder.ToString());
				} while (!IsZero(temp));

				if (negative)
					s.Insert(0, '-');

				return s.ToString();
			}
			else
			{
				s = new StringBuilder();

				// Copy the "content" array
				uint[] temp = new uint[content.Length];
				Array.Copy(content, temp, content.Length);

				uint remainder = 0;

				// Iteratively generate a string from the content array
				do
				{
					Divide(ref temp, ref remainder, temp, 10);
					s.Insert(0, remainder.ToString());
				} while (!IsZero(temp));

				return s.ToString();
			}
		}

		/// <summary>
		/// Returns the string representation of the number in binary notation, which simply
		/// entails taking the value of each bit (1 or 0) up to width.
		/// </summary>
		/// <returns></returns>
		public string ToBinaryString()
		{
			StringBuilder s = new StringBuilder();

			// Exactly 'width' characters are printed, most significant first, with leading zeros
			// included.
			for (int i = width - 1; i >= 0; i--)
				if (GetBit(i))
					s.Append('1');
				else
					s.Append('0');

			return s.ToString();
		}

		/// <summary>
		/// Returns the string representation of the number in hexadecimal format, which entails
		/// converting every 32-bit array element to 8 hexadecimal characters.
		/// <para>Note: this is quite a tricky algorithm because certain types of numbers produce erroneous
		/// results. For instance, if you have 8 bytes stored in the contents array, a big endian representation,
		/// let's say 0xAABBCC00FFEEDDCC then the string generated would be correct using the following algoirhtm:
		/// while(k > 0)
		/// {
		///		s.Append(Convert.ToString(content[k--], 16));
		/// }
		/// . However, if given a number such as 0xAABBCCFF00000000, this method would produce 0xAABBCCFF00000000.</para>
		/// </summary>
		/// <returns></returns>
		public string ToHexadecimalString()
		{
			// Zero is handled first, so the loop below always finds a word to print.
			if (this.IsZero())
				return "0";

			int element = content.Length - 1;

			StringBuilder s = new StringBuilder();

			// Convert the Integer to a hex string by representing each 32-bit block as 8 hexadecimal
			// characters. If the number is negative, however, (meaning that the most significant chunk 
			// will have its most significant bit set), the most significant chunk is masked to the
			// width of the number.
			if (signed && IsNegative)
			{
				//City block masking (clear all bits bove width)
				uint maskedContent = width % BASE_TYPE_BITS == 0 ? content[element] : content[element] & bitMasks[width % BASE_TYPE_BITS];

				s.Append(Convert.ToString(maskedContent, 16));
				element--;
			}
			else
			{
				// Skip the leading zero chunks
				while (element > 0 && content[element] == 0L)
					element--;

				s.Append(Convert.ToString(content[element--], 16));
			}

			// Continue to append the 32-bit chunks until we reach the least significant.
			// We must pad these chunks to have 8 hexadecimal spaces each.
			while (element >= 0)
				s.Append(Convert.ToString(content[element--], 16).PadLeft(8, '0'));

			return s.ToString();
		}

		/// <summary>
		/// Returns the decimal representation of the number.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ToDecimalString();
		}

		/// <summary>
		/// Returns the string representation of the integer in the given base using the conversion algorithms above.
		/// </summary>
		/// <param name="radix"></param>
		/// <returns></returns>
		public string ToString(int radix)
		{
			switch (radix)
			{
				case 2:
					return ToBinaryString();
				case 10:
					return ToDecimalString();
				case 16:
					return ToHexadecimalString();
				default:
					throw new NotSupportedException(string.Format("base {0} string conversion is not supported", radix));
			}
		}
		#endregion
	}
}
