/*
 * Static helpers for a GIS writer: they allocate zeroed jagged float arrays, copy int arrays, read
 * typed values at fixed byte offsets of a TRWMemoryStream, swap byte order and colour channels,
 * and convert between numbers and text. They also hash strings, compute factorials, convert and
 * range-check angles of TFloatPoint values, and build bounds text. The number-to-text methods
 * share US_culture, so parsing and formatting do not depend on the machine's locale. The Block*
 * readers each seek before they read, so they can be called in any order.
 */
using System;
using System.Globalization;

namespace TeldeRix.Network
{
  public static partial class __Global
  {
    /// <summary>
    /// Builds rows inner arrays of columns zeroed floats each; rows 0 gives an empty outer array.
    /// </summary>
    public static float[][] CreateMatrixArray(int rows, int columns)
    {
      float[][] result = new float[rows][];
      for (int i = 0; i <= rows-1; i++)
        result[i] = new float[columns];
      return result;
    }

    /// <summary>
    /// Same shape as CreateMatrixArray, repeated count times, giving count × rows × columns floats.
    /// </summary>
    public static float[][][] CreateCurbMatrixArray(int count, int rows, int columns)
    {
      float[][][] result = new float[count][][];
      for (int n = 0; n <= count-1; n++)
      {
        result[n] = new float[rows][];
        for (int i = 0; i <= rows-1; i++)
          result[n][i] = new float[columns];
      }
      return result;
    }

    /// <summary>
    /// Array.Copy treats overlapping ranges in one array as if the source were saved first, so
    /// shifting within an array is safe.
    /// </summary>
    public static void GenericMove(int[] Source, int SourceIndex, ref int[] Dest, int DestIndex, int Count)
    {
      Array.Copy(Source, SourceIndex, Dest, DestIndex, Count);
    }

    public static void CopyArray(int[] Src, int[] Dest)
    {
      // Dest must be at least as long as Src.
      Array.Copy(Src, 0, Dest, 0, Src != null ? Src.Length : 0);
    }

    //----------------------------------------------------------------------------

    public static double BlockDouble(ref TRWMemoryStream block, uint offset)
    {
      // The seek is absolute from the start, so the value read does not depend on where the stream
      // was left by an earlier call.
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      return block.ReadDouble();
    }

    public static byte BlockByte(ref TRWMemoryStream block, uint offset)
    {
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      return block.ReadByte();
    }

    public static short BlockSmallInt(ref TRWMemoryStream block, uint offset)
    {
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      return block.ReadInt16();
    }

    public static float BlockSingle(ref TRWMemoryStream block, uint offset)
    {
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      return block.ReadSingle();
    }

    public static int BlockInt(ref TRWMemoryStream block, uint offset)
    {
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      return block.ReadInt32();
    }

    public static uint BlockLongWord(ref TRWMemoryStream block, uint offset)
    {
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      return block.ReadUInt32();
    }

    public static uint GetTickCount()
    {
      // Environment.TickCount wraps negative after about 24.9 days; the cast keeps the bits, so
      // the result keeps rising and wraps at 2^32.
      return (uint)System.Environment.TickCount;
    }

    public static void Reverse(ref uint a)
    {
      // Reverses the four bytes, e.g. 0x11223344 becomes 0x44332211; addition works because each
      // shifted piece fills a different byte.
      a = ((a & 0xFF)<<24)+((a & 0xFF00)<<8) + ((a & 0xFF0000) >> 8)+((a & 0xFF000000) >> 24);
    }

    public static uint Color2MIColor(uint A)
    {
      // Swaps the lowest and third bytes, keeps the middle one and drops the top byte, e.g.
      // 0x12AABBCC gives 0x00CCBBAA.
      return ((A & 0xFF) << 16)+(A & 0xFF00)+((A & 0xFF0000) >> 16);
    }

    // e.g. $AABBCC  -> $CCBBAA

    public static int PosR(string substr, string s)
    {
      return BitSetHelpers.TextHelpers.IndexOfLast(s, substr, '\u02F9', 739);
    }

    public static int scanRF(string Source)
    {
      // A null or empty string gives -1 here, so the loop is skipped and 0 is returned.
      int last = (Source == null ? 0 : Source.Length)-1;
      int result = 0;
      for (int n = last; n >= 0; n--)
      {
        // The result is the index just after the last comma, e.g. "a,b,c" gives 4; with no comma
        // it stays 0.
        if (Source[n] == ',')
        {
          result = n+1;
          break;
        }
      }
      return result;
    }

    public static string Floattostr2(double x)
    {
      return x.ToString(US_culture);
    }

    public static double Strtofloat2(string s)
    {
      double result;
      // Unparseable text yields 0, which cannot be told apart from a parsed "0".
      if (double.TryParse(s, NumberStyles.Any, US_culture, out result) == false)
        result = 0d;
      return result;
    }

    public static byte[] DecFormat(int width, int decimals, double value)
    {
      byte[] result = new byte[cMaxWidth];
      // The value is right-aligned in width characters with decimals places; only the first width
      // characters are copied, so a longer text is cut.
      string text = string.Format(US_culture, string.Concat(new object[] {"{0,", width, ":F", decimals, "}"}), value);
      // Alignment pads the text to at least width characters, so this loop never reads past its
      // end; e.g. width 8, decimals 2, 3.14159 gives "    3.14". Width must not exceed cMaxWidth.
      for (int i = 1; i <= width; i++)
        result[i-1] = (byte)text[i-1];
      return result;
    }

    public static double StrToFloatDef(string s, double Default)
    {
      double result;
      if (double.TryParse(s, NumberStyles.Any, US_culture, out result) == false)
        result = Default;
      return result;
    }

    public static string XMLEncode(string AString)
    {
      return TRWBufferedStream.EscapeXml(AString, '}', 78);
    }

    public static int TDHash(string aKey, int N)
    {
      int hash = 0;
      int last = (aKey == null ? 0 : aKey.Length)-1;
      for (int i = 0; i <= last; i++)
        hash = (hash*17 + aKey[i]) & N;
      return hash;
    }

    public static long Factorial(int n)
    {
      long result = 1;
      // For n below 2 the result is 1; results are exact only up to n = 20, because 21! exceeds
      // the range of long.
      for (int i = 2; i <= n; i++)
        result = result*i;
      return result;
    }

    public static void Deg2Rad(ref TFloatPoint P)
    {
      P.x = DegToRad(P.x);
      P.y = DegToRad(P.y);
    }

    public static void Grad2Rad(ref TFloatPoint P)
    {
      P.x = GradToRad(P.x);
      P.y = GradToRad(P.y);
    }

    public static void Rad2Deg(ref TFloatPoint P)
    {
      P.x = RadToDeg(P.x);
      P.y = RadToDeg(P.y);
    }

    public static void Rad2Grad(ref TFloatPoint P)
    {
      P.x = RadToGrad(P.x);
      P.y = RadToGrad(P.y);
    }

    public static TFloatPoint Deg2Rad_F(TFloatPoint P)
    {
      Deg2Rad(ref P);
      return P;
    }

    public static TFloatPoint Grad2Rad_F(TFloatPoint P)
    {
      Grad2Rad(ref P);
      return P;
    }

    public static TFloatPoint Rad2Deg_F(TFloatPoint P)
    {
      Rad2Deg(ref P);
      return P;
    }

    public static TFloatPoint Rad2Grad_F(TFloatPoint P)
    {
      Rad2Grad(ref P);
      return P;
    }

    public static double Rad2Km(double rad)
    {
      // The arc length on a sphere is the angle in radians times the radius.
      return rad*cEarthRadius;
    }

    public static bool ValidRad(TFloatPoint P)
    {
      // Longitude is limited to ±π and latitude to ±π/2; ValidDeg and ValidGrad apply the same
      // limits in their units, 400 grads making a full circle.
      return InRange(P.x, -PI, PI) && InRange(P.y, -0.5*PI, 0.5*PI);
    }

    public static bool ValidDeg(TFloatPoint P)
    {
      bool result;
      if (InRange(P.x, -180, 180))
      {
        result = InRange(P.y, -90, 90);
      }
      else
        result = false;
      return result;
    }

    public static bool ValidGrad(TFloatPoint P)
    {
      bool result;
      if (InRange(P.x, -200, 200))
      {
        result = InRange(P.y, -100, 100);
      }
      else
        result = false;
      return result;
    }

    public static string Bounds1(TFloatRect aMBR)
    {
      // Numbers go through Floattostr2, so the decimal point follows US_culture whatever the
      // machine locale.
      return TGISWriteMIF.JoinStrings(new string[] {"(", Floattostr2(aMBR.xmin), ", ", Floattostr2(aMBR.ymin), ") (", Floattostr2(aMBR.xmax), ", ", Floattostr2(aMBR.ymax), ")"}, 836, 855);
    }

    public static string Bounds2(double xmin, double ymin, double xmax, double ymax)
    {
      return TGISWriteMIF.JoinStrings(new string[] {"(", Floattostr2(xmin), ", ", Floattostr2(ymin), ") (", Floattostr2(xmax), ", ", Floattostr2(ymax), ")"}, 722, 705);
    }

  }
}
