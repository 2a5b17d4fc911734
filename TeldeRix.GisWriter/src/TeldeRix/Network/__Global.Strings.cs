/*
 * String, number, path and date helpers modelled on Pascal-style routines. They cover in-place
 * deletion, quote stripping, delimited splitting with doubled-quote escapes, parsing that reports
 * the first bad character, number formatting, and thin wrappers over Path and DateTime.
 * DequotedStr edits its copy through Delete. The three Val overloads share one scan-on-failure
 * pattern. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;


namespace TeldeRix.Network
{
	public static partial class __Global
	{
		/// <summary>
		/// An out-of-range Index leaves S unchanged, and Count is clipped to the end. For example,
		/// "abcdef" with Index 4 and Count 5 clips Count to 2 and gives "abcd". A Count of zero or
		/// less changes nothing.
		/// </summary>
		public static void Delete(ref string S, int Index, int Count)
		{
			if (Index < 0)
			{
				return;
			}
			if (Index > S.Length - 1)
			{
				return;
			}
			if (Index + Count > S.Length)
			{
				Count = S.Length - Index;
			}
			if (Count > 0)
			{
				S = S.Remove(Index, Count);
			}
		}
		/// <summary>
		/// Removes the first QuoteChar found from the left and then the first found from the right,
		/// wherever they sit, not only at the ends. For example, 'ab'c' becomes ab'c'. Then the
		/// right pass removes the last quote, giving ab'c. A null S skips both loops and returns
		/// null.
		/// </summary>
		public static string DequotedStr(string S, char QuoteChar)
		{
			int i;
			string result;
			int j;
			result = S;
			i = 0;
			j = ((result != null) ? result.Length : 0) - 1;
			while (i <= j)
			{
				if (result[i] == QuoteChar)
				{
					Delete(ref result, i, 1);
					break;
				}
				else
				{
					i++;
				}
			}
			i = ((result != null) ? result.Length : 0) - 1;
			j = 0;
			while (i >= j)
			{
				if (result[i] == QuoteChar)
				{
					Delete(ref result, i, 1);
					break;
				}
				else
				{
					i--;
				}
			}
			return result;
		}
		/// <summary>
		/// Uses a comma as the delimiter.
		/// </summary>
		public static List<string> DelimitedSplit(string Value)
		{
			return DelimitedSplit(Value, ',');
		}
		/// <summary>
		/// Any char at or below a space counts as whitespace. Splitting a, "b""c" ,d gives a, b"c
		/// and d. Unquoted fields stop at whitespace as well as the delimiter, so "a b" yields two
		/// fields.
		/// </summary>
		public static List<string> DelimitedSplit(string Value, char Delimiter)
		{
			int Pos;
			char Quote;
			string text;
			StringBuilder sb;
			List<string> result;
			int Start;
			Pos = 0;
			Quote = '"';
			result = new List<string>();
			sb = new StringBuilder();
			while (Pos < Value.Length && Value[Pos] <= ' ')
			{
				++Pos;
			}
			while (Pos < Value.Length)
			{
				if (Value[Pos] == Quote)
				{
					++Pos;
					sb.Length = 0;
					// A quoted field ends at its closing quote or at the first control char below
					// a space. A doubled quote inside it appends one quote.
					while (Pos < Value.Length && Value[Pos] >= ' ')
					{
						if (Value[Pos] == Quote)
						{
							if (Pos < Value.Length - 1 && Value[Pos + 1] == Quote)
							{
								sb.Append(Quote);
								++Pos;
							}
							else
							{
								++Pos;
								break;
							}
						}
						else
						{
							sb.Append(Value[Pos]);
						}
						++Pos;
					}
					text = sb.ToString();
				}
				else
				{
					Start = Pos;
					while (Pos < Value.Length && Value[Pos] > ' ' && Value[Pos] != Delimiter)
					{
						++Pos;
					}
					text = Value.Substring(Start, Pos - Start);
				}
				result.Add(text);
				while (Pos < Value.Length && Value[Pos] <= ' ')
				{
					++Pos;
				}
				if (Pos < Value.Length && Value[Pos] == Delimiter)
				{
					// Only a delimiter that is the very last char adds this extra entry. A
					// delimiter followed by trailing spaces adds nothing.
					if (Pos == Value.Length - 1)
					{
						result.Add(Resources.TextLogWriter.DecodeString(4, null, 1841693408, 0L));
					}
					do
					{
						++Pos;
					}
					while (Pos < Value.Length && Value[Pos] <= ' ');
				}
			}
			return result;
		}
		public static string Trim(string AString)
		{
			return AString.Trim();
		}
		/// <summary>
		/// Null or empty input returns the decoded value. Otherwise the separator is appended only
		/// when it is missing.
		/// </summary>
		public static string IncludeTrailingPathDelimiter(string S)
		{
			if (string.IsNullOrEmpty(S))
			{
				return Resources.TextLogWriter.DecodeString(2, null, 1841693414, 7L);
			}
			else if (S.EndsWith(new string(Path.DirectorySeparatorChar, 1)))
			{
				return S;
			}
			else
			{
				return S + new string(Path.DirectorySeparatorChar, 1);
			}
		}
		public static string IntToStr(int Value)
		{
			return Convert.ToString(Value);
		}
		/// <summary>
		/// A leading "$" selects hex. "$1F" gives 31, and "$FFFFFFFF" gives -1, since the hex style
		/// allows the sign bit.
		/// </summary>
		public static int StrToInt(string S)
		{
			if (!S.StartsWith("$"))
			{
				return int.Parse(S);
			}
			else
			{
				return int.Parse(S.Substring(1), NumberStyles.AllowHexSpecifier);
			}
		}
		/// <summary>
		/// Convert gives two's-complement hex for negatives, so -1 gives FFFFFFFF. PadLeft only
		/// lengthens, so 255 with 4 digits gives 00FF, and more digits than requested are never
		/// cut.
		/// </summary>
		public static string IntToHex(int Value, int Digits)
		{
			return Convert.ToString(Value, 16).PadLeft(Digits, '0').ToUpper();
		}
		/// <summary>
		/// On success Code is 0. On failure V is 0 and Code is the 1-based position of the first
		/// char outside the allowed set, or the length if every char is allowed.
		/// </summary>
		public static void Val(string S, ref double V, ref int Code)
		{
			int i;

			int j;
			V = 0;
			Code = 0;

			// The invariant culture fixes the decimal separator regardless of the machine's
			// locale.
			if (!double.TryParse(S, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out V))
			{
				// An empty string fails at its first position.
				Code = 1;
				i = 0;
				j = S.Length - 1;
				while (i <= j)
				{
					if (TGISWriteSHP.DecodeString(14, 5, null, 944529780).IndexOf(S[i]) < 0)
					{
						Code = i + 1;
						break;
					}
					else
					{
						if (i == j)
						{
							Code = S.Length;
							break;
						}
						else
						{
							i++;
						}
					}
				}
			}
			else
			{
				Code = 0;
			}
		}
		/// <summary>
		/// Same scheme as the double overload, with its own allowed character set.
		/// </summary>
		public static void Val(string s, ref int V, ref int Code)
		{
			int i;
			int j;
			V = 0;
			Code = 0;

			if (!int.TryParse(s, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out V))
			{
				Code = 1;
				i = 0;
				j = s.Length - 1;
				while (i <= j)
				{
					if (TGISWriteGML2.DecryptString(10, 2, 7L, 1603585086).IndexOf(s[i]) < 0)
					{
						Code = i + 1;
						break;
					}
					else
					{
						if (i == j)
						{
							Code = s.Length;
							break;
						}
						else
						{
							i++;
						}
					}
				}
			}
			else
			{
				Code = 0;
			}
		}
		/// <summary>
		/// Same scheme again for long values.
		/// </summary>
		public static void Val(string s, ref long V, ref int Code)
		{
			int i;
			int j;
			V = 0;
			Code = 0;

			if (!long.TryParse(s, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out V))
			{
				Code = 1;
				i = 0;
				j = s.Length - 1;
				while (i <= j)
				{
					if (TGISWriteGML2.DecryptString(7, 1, 7L, 1603585085).IndexOf(s[i]) < 0)
					{
						Code = i + 1;
						break;
					}
					else
					{
						if (i == j)
						{
							Code = s.Length;
							break;
						}
						else
						{
							i++;
						}
					}
				}
			}
			else
			{
				Code = 0;
			}
		}
		/// <summary>
		/// Formats are mapped to .NET format letters. The fixed format uses lowercase f, which .NET
		/// treats like F. An unlisted format leaves the letter as a space.
		/// </summary>
		public static string FloatToStrF(double Value, TFloatFormat Format, int Precision, int Digits)
		{
			char FormatChar = ' ';
			switch (Format)
			{
				case TFloatFormat.ffGeneral:
					FormatChar = 'G';
					break;
				case TFloatFormat.ffCurrency:
					FormatChar = 'C';
					break;
				case TFloatFormat.ffExponent:
					FormatChar = 'E';
					break;
				case TFloatFormat.ffFixed:
					FormatChar = 'f';
					break;
				case TFloatFormat.ffNumber:
					FormatChar = 'N';
					break;
				default:
					break;
			}
			return string.Format(("{0:" + Precision.ToString() + TGISWriteMITAB.DecodeString(null, 8L, 5, 664097458) + FormatChar.ToString() + Digits.ToString() + "}"), Value);
		}
		public static DateTime encodedate(int Year, int Month, int Day)
		{
			DateTime result;
			result = new DateTime(Year, Month, Day);
			return result;
		}
		public static DateTime EncodeDateTime(int Year, int Month, int Day, int HH, int MM, int SS, int sss)
		{
			return new DateTime(Year, Month, Day, HH, MM, SS, sss);
		}
		public static DateTime EncodeTime(int HH, int MM, int SS, int sss)
		{
			// The date part is fixed, so only the time-of-day components carry meaning.
			return new DateTime(1900, 1, 1, HH, MM, SS, sss);
		}
		public static string ExtractFileExt(string AFileName)
		{
			return Path.GetExtension(AFileName);
		}
		public static string ChangeFileExt(string AFileName, string AExtension)
		{
			return Path.ChangeExtension(AFileName, AExtension);
		}
		public static bool CharInSet(char C, BitSetHelpers.Set<char> CharSet)
		{
			return BitSetHelpers.Set<char>.op_In(C, CharSet);
		}
		/// <summary>
		/// Only clears the caller's reference and does not dispose the object.
		/// </summary>
		public static void FreeAndNil(ref object Obj)
		{
			Obj = null;
		}
	}
}
