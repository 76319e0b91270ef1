/*
 * Appends formatted numbers to a StringBuilder without building a separate string first. The uint
 * overload does the digit work, and the int overload adds a sign and reuses it. The float overload
 * splits the value into a rounded integer part and a zero-padded fraction, both written through
 * the other overloads. The short overloads only fill in defaults: base 10, pad '0' and five
 * decimal places.
 */
using System;
using System.Text;

namespace AlreVan.GameCommon
{
	public static class StringBuilderExtensions
	{

		/// <summary>
		/// Digit lookup indexed by remainder. base_val must be 2 to 16: 0 divides by zero, 1 never
		/// ends the count loop for a nonzero value, and larger bases index past this table.
		/// </summary>
		private static readonly char[] ms_digits = {
		'0', '1', '2', '3', '4', '5', '6', '7',
		'8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
	};
		private static readonly uint ms_default_decimal_places = 5;
		private static readonly char ms_default_pad_char = '0';

		public static StringBuilder Concat(this StringBuilder string_builder,
								   uint uint_val,
								   uint pad_amount,
								   char pad_char,
								   uint base_val)
		{
			uint num_digits = 0;

			// Calculate the number of chars required to hold the converted number.
			uint val = uint_val;
			// The do-while counts at least one digit, so zero is written as a single '0'.
			do
			{
				val /= base_val;
				++num_digits;
			} while (val > 0);

			// Pad the buffer.
			string_builder.Append(pad_char, (int)Math.Max(pad_amount, num_digits));

			// Convert the number.
			int write_idx = string_builder.Length;

			// Writes digits right to left over the end of the padding. For 42 with pad 5, five '0'
			// are appended and the last two are overwritten, giving "00042"; with no pad, the
			// padding length equals the digit count.
			for (; num_digits > 0; --num_digits)
			{
				--write_idx;
				string_builder[write_idx] = ms_digits[uint_val % base_val];
				uint_val /= base_val;
			}

			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val)
		{
			Concat(string_builder, uint_val, 0, ms_default_pad_char, 10);
			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount)
		{
			Concat(string_builder, uint_val, pad_amount, ms_default_pad_char, 10);
			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount, char pad_char)
		{
			Concat(string_builder, uint_val, pad_amount, pad_char, 10);
			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder,
								   int int_val,
								   uint pad_amount,
								   char pad_char,
								   uint base_val)
		{
			if (int_val < 0)
			{
				// Append the negative sign.
				string_builder.Append('-');

				// Example: -5 gives (-1+5)+1 = 5; for int.MinValue the +1 wraps in the default
				// unchecked context, and the uint cast yields 2147483648. The sign goes before any
				// padding, so -5 with pad 3 gives "-005".
				uint uint_val = (uint)(((-1) - int_val) + 1);	// This handles the max negative value properly.

				Concat(string_builder, uint_val, pad_amount, pad_char, base_val);
			}
			else
			{
				Concat(string_builder, (uint)int_val, pad_amount, pad_char, base_val);
			}

			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, int int_val)
		{
			Concat(string_builder, int_val, 0, ms_default_pad_char, 10);
			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount)
		{
			Concat(string_builder, int_val, pad_amount, ms_default_pad_char, 10);
			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount, char pad_char)
		{
			Concat(string_builder, int_val, pad_amount, pad_char, 10);
			return string_builder;
		}


		public static StringBuilder Concat(this StringBuilder string_builder,
								   float float_val,
								   uint decimal_places,
								   uint pad_amount,
								   char pad_char)
		{
			if (decimal_places == 0)   // Do not display the decimal point character.
			{
				// Rounds half away from zero: 2.5 becomes 3 and -2.5 becomes -3.
				Concat(string_builder, (float_val >= 0) ? (int)(float_val + 0.5f) : (int)(float_val - 0.5f), pad_amount, pad_char, 10);
			}
			else
			{
				int int_part = (int)float_val;

				// Compute the part of the value that comes after the decimal point.
				float after_point_val = Math.Abs(float_val - int_part);

				// Scale to the particular number of decimal place characters.
				uint decp = decimal_places;	// Make a copy so we don't change the original
				uint scale = 1;
				do
				{
					after_point_val *= 10;
					scale *= 10;
					--decp;
				} while (decp > 0);


				after_point_val += 0.5f;	// Round up.
				uint frac_val = (uint)after_point_val;
				// Rounding can carry into the integer part. For 9.96 with one place, the fraction
				// scales to about 9.6, and adding 0.5 truncates to 10, which equals scale, so the
				// fraction becomes 0 and the integer 10, giving "10.0".
				if (frac_val >= scale)
				{
					frac_val -= scale;
					int_part += (float_val < 0) ? -1 : 1;
				}

				// Write the part of the value before the decimal place.
				if (float_val < 0 && int_part == 0)
					string_builder.Append('-');
				// Padding applies only to the integer part; for values like -0.25, whose integer
				// part is 0, the sign was appended just above because an int 0 prints none.
				Concat(string_builder, int_part, pad_amount, pad_char, 10);

				// Write the decimal point.
				string_builder.Append('.');

				// Append the decimal place characters.
				Concat(string_builder, frac_val, decimal_places, '0', 10);
			}

			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, float float_val)
		{
			Concat(string_builder, float_val, ms_default_decimal_places, 0, ms_default_pad_char);
			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places)
		{
			Concat(string_builder, float_val, decimal_places, 0, ms_default_pad_char);
			return string_builder;
		}

		public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places, uint pad_amount)
		{
			Concat(string_builder, float_val, decimal_places, pad_amount, ms_default_pad_char);
			return string_builder;
		}
	}
}
