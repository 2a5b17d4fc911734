using System;
using System.Globalization;

namespace TeldeRix.Network
{
  public static partial class __Global
  {
    public static float[][] CreateMatrixArray(int a, int b)
    {
      float[][] _CreateMatrixArray = default(float[][]);
      int i = default(int);
      _CreateMatrixArray = new float[a][];
      for (i = 0; i <= a-1; i++)
        _CreateMatrixArray[i] = new float[b];
      return _CreateMatrixArray;
    }

    public static float[][][] CreateCurbMatrixArray(int a, int b, int c)
    {
      float[][][] _CreateCurbMatrixArray = default(float[][][]);
      int n = default(int);
      int i = default(int);
      _CreateCurbMatrixArray = new float[a][][];
      for (n = 0; n <= a-1; n++)
      {
        _CreateCurbMatrixArray[n] = new float[b][];
        for (i = 0; i <= b-1; i++)
          _CreateCurbMatrixArray[n][i] = new float[c];
      }
      return _CreateCurbMatrixArray;
    }

    public static void GenericMove(int[] Source, int SourceIndex, ref int[] Dest, int DestIndex, int Count)
    {
      Array.Copy(Source, SourceIndex, Dest, DestIndex, Count);
    }

    public static void CopyArray(int[] Src, int[] Dest)
    {
      // The count works out to Src.Length, and to 0 for a null Src. Dest must be at least as long
      // as Src.
      Array.Copy(Src, 0, Dest, 0, (Src != null ? Src.Length : 0)-1-0+1);
    }

    //----------------------------------------------------------------------------

    public static double BlockDouble(ref TRWMemoryStream block, uint offset)
    {
      double BlockDouble = default(double);
      // Every Block* reader seeks from the start before it reads, so calls can come in any order,
      // and each one leaves the stream just past the value it read.
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      BlockDouble = block.ReadDouble();
      return BlockDouble;
    }

    public static byte BlockByte(ref TRWMemoryStream block, uint offset)
    {
      byte BlockByte = default(byte);
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      BlockByte = block.ReadByte();
      return BlockByte;
    }

    public static short BlockSmallInt(ref TRWMemoryStream block, uint offset)
    {
      short BlockSmallInt = default(short);
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      BlockSmallInt = (short)block.ReadInt16();
      return BlockSmallInt;
    }

    public static float BlockSingle(ref TRWMemoryStream block, uint offset)
    {
      float BlockSingle = default(float);
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      BlockSingle = block.ReadSingle();
      return BlockSingle;
    }

    public static int BlockInt(ref TRWMemoryStream block, uint offset)
    {
      int BlockInt = default(int);
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      BlockInt = block.ReadInt32();
      return BlockInt;
    }

    public static uint BlockLongWord(ref TRWMemoryStream block, uint offset)
    {
      uint BlockLongWord = default(uint);
      uint a = default(uint);
      block.Seek(offset, System.IO.SeekOrigin.Begin);
      a = (uint)block.ReadUInt32();
      BlockLongWord = a;
      return BlockLongWord;
    }

    public static uint GetTickCount()
    {
      // Environment.TickCount wraps after about 24.9 days. Casting it to uint keeps differences
      // between two readings right across that wrap.
      uint GetTickCount = (uint)(System.Environment.TickCount);
      return GetTickCount;
    }

    public static void Reverse(ref uint a)
    {
      // Reverses the byte order of a 32-bit value in place, for example 0x11223344 becomes
      // 0x44332211. The & on 0xFF000000 keeps the shift unsigned, so no sign bits are carried
      // down.
      a = ((a & 0xFF)<<24)+((a & 0xFF00)<<8) + ((a & 0xFF0000) >> 8)+((a & 0xFF000000) >> 24);
    }

    public static uint Color2MIColor(uint A)
    {
      uint Color2MIColor = default(uint);
      uint a = default(uint);
      // Swaps the low and high bytes and keeps the middle byte, so 0x00AABBCC becomes 0x00CCBBAA.
      // The top byte of A is dropped.
      a = ((A & 0xFF) << 16)+(A & 0xFF00)+((A & 0xFF0000) >> 16);
      Color2MIColor = a;
      return Color2MIColor;
    }

    // e.g. $AABBCC  -> $CCBBAA

    public static int PosR(string substr, string s)
    {
      int PosR = default(int);
      PosR = BitSetHelpers.TextHelpers.IndexOfLast(s, substr, '\u02F9', 739);
      return PosR;
    }

    public static int scanRF(string Source)
    {
      int scanRF = default(int);
      int i = default(int);
      int n = default(int);
      i = ( Source == null ? 0 :  Source.Length)-1;
      scanRF = 0;
      // Scans from the end, so the result is one past the last comma. With "a,b,c" it returns 4.
      // If there is no comma, or Source is null or empty, it returns 0, which is the same as a
      // match at the very start.
      for (n = i; n >= 0; n--)
      {
        if (Source[n] == ',')
        {
          scanRF = n+1;
          break;
        }
      }
      return scanRF;
    }

    public static string Floattostr2(double x)
    {
      string Floattostr2 = default(string);
      // US_culture fixes the decimal point as '.', whatever culture the machine uses.
      Floattostr2 = x.ToString(US_culture);
      return Floattostr2;
    }

    public static double Strtofloat2(string s)
    {
      double Strtofloat2 = default(double);
      // Input that fails to parse, or a null s, gives 0, so a real 0 cannot be told apart from a
      // failure. Use StrToFloatDef where that matters.
      if (double.TryParse(s, NumberStyles.Any, US_culture, out Strtofloat2) == false)
        Strtofloat2 = 0d;
      return Strtofloat2;
    }

    public static byte[] DecFormat(int width, int decimals, double value)
    {
      byte[] DecFormat = default(byte[]);
      int i = default(int);

      // The buffer is always cMaxWidth bytes, so width must not exceed cMaxWidth. Bytes past width
      // stay zero. Each char is cut to its low byte.
      DecFormat = new byte[cMaxWidth];
      // The value is right-aligned in width characters with decimals places; only the first width
      // characters are copied, so a longer text is cut.
      string TempString2 = string.Format(US_culture, string.Concat(new object[] {"{0,", width, ":F", decimals, "}"}), value);
      for (i = 1; i <= width; i++)
        DecFormat[i-1] = (byte)(TempString2[i + 0 - 1]);
      return DecFormat;
    }

    public static double StrToFloatDef(string s, double Default)
    {
      double StrToFloatDef = default(double);
      if (double.TryParse(s, NumberStyles.Any, US_culture, out StrToFloatDef) == false)
        StrToFloatDef = Default;
      return StrToFloatDef;
    }

    public static string XMLEncode(string AString)
    {
      string XMLEncode = default(string);
      XMLEncode = TRWBufferedStream.NormalizeText(AString, '}', 78) as string;
      return XMLEncode;
    }

    public static int TDHash(string aKey, int N)
    {
      int TDHash = default(int);
      int i = default(int);
      int n = default(int);
      int s = default(int);
      int x = default(int);
      s = 0;
      i = 0;
      n = ( aKey == null ? 0 :  aKey.Length)-1;
      for (x = 0; x <= n; x++)
        s = (s*17 + aKey[x]) & N;
      TDHash = s;
      return TDHash;
    }

    public static long Factorial(int n)
    {
      long Factorial = default(long);
      int i = default(int);
      long a = default(long);
      int b = default(int);
      a = 1;
      i = 2;
      b = n;
      // The product is exact up to n = 20 (about 2.43e18) and overflows a long from 21 on without
      // a check. Any n below 2 returns 1.
      for (i = 2; i <= b; i++)
        a = a*i;
      Factorial = a;
      return Factorial;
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

    /// <summary>
    /// P is passed by value, so the caller's point is left unchanged and only the converted copy is
    /// returned.
    /// </summary>
    public static TFloatPoint Deg2Rad_F(TFloatPoint P)
    {
      TFloatPoint Deg2Rad_F = default(TFloatPoint);
      Deg2Rad(ref P);
      Deg2Rad_F = P;
      return Deg2Rad_F;
    }

    public static TFloatPoint Grad2Rad_F(TFloatPoint P)
    {
      TFloatPoint Grad2Rad_F = default(TFloatPoint);
      Grad2Rad(ref P);
      Grad2Rad_F = P;
      return Grad2Rad_F;
    }

    public static TFloatPoint Rad2Deg_F(TFloatPoint P)
    {
      TFloatPoint Rad2Deg_F = default(TFloatPoint);
      Rad2Deg(ref P);
      Rad2Deg_F = P;
      return Rad2Deg_F;
    }

    public static TFloatPoint Rad2Grad_F(TFloatPoint P)
    {
      TFloatPoint Rad2Grad_F = default(TFloatPoint);
      Rad2Grad(ref P);
      Rad2Grad_F = P;
      return Rad2Grad_F;
    }

    public static double Rad2Km(double rad)
    {
      double Rad2Km = default(double);
      // Arc length is the angle in radians times the radius, so the result is in the same unit as
      // cEarthRadius.
      Rad2Km = rad*cEarthRadius;
      return Rad2Km;
    }

    public static bool ValidRad(TFloatPoint P)
    {
      bool ValidRad = default(bool);
      // Longitude must lie in [-PI, PI] and latitude in [-PI/2, PI/2]. Whether the bounds are
      // inclusive depends on InRange.
      ValidRad = InRange(P.x, -PI, PI) && InRange(P.y, -0.5*PI, 0.5*PI);
      return ValidRad;
    }

    public static bool ValidDeg(TFloatPoint P)
    {
      bool ValidDeg = default(bool);
      if (InRange(P.x, -180, 180))
      {
        ValidDeg = InRange(P.y, -90, 90);
      }
      else
        ValidDeg = false;
      return ValidDeg;
    }

    public static bool ValidGrad(TFloatPoint P)
    {
      bool ValidGrad = default(bool);

      // 400 gradians make a full turn, so ±200 and ±100 match the ±180 and ±90 limits used for
      // degrees.
      if (InRange(P.x, -200, 200))
      {
        ValidGrad = InRange(P.y, -100, 100);
      }
      else
        ValidGrad = false;

      return ValidGrad;
    }

    public static string Bounds1(TFloatRect aMBR)
    {
      string Bounds1 = default(string);
      // Gives text such as "(1.5, 2) (3, 4)" with the US number format.
      Bounds1 = (string) TGISWriteMIF.JoinStrings(new string[] {"(", Floattostr2(aMBR.xmin), ", ", Floattostr2(aMBR.ymin), ") (", Floattostr2(aMBR.xmax), ", ", Floattostr2(aMBR.ymax), ")"}, 836, 855);
      return Bounds1;
    }

    public static string Bounds2(double xmin, double ymin, double xmax, double ymax)
    {
      string Bounds2 = default(string);
      Bounds2 = (string) TGISWriteMIF.JoinStrings(new string[] {"(", Floattostr2(xmin), ", ", Floattostr2(ymin), ") (", Floattostr2(xmax), ", ", Floattostr2(ymax), ")"}, 722, 705);
      return Bounds2;
    }

  }
}
