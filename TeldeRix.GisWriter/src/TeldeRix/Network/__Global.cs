/*
 * Holds the shared constants, enum aliases and small helpers used across the network and GIS
 * writing code, all as static members of one partial class. Most members are compile-time
 * constants or thin wrappers over System.Math and string and array calls, and they keep no state
 * between calls. The static constructor runs before any member is first used. It sets the default
 * pen, brush and symbol fields and the US culture, and it fills LangId_To_CodePage.
 * CodePage2LangID searches that table, and CodepageToMIFCharset maps a code page to a charset
 * name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using TeldeRix.Kernel;

namespace TeldeRix.Network
{
    
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static partial class __Global
    {
    
    public const string lastday = "31";
    public const char lastmonth = '8';
    public const string lastyear="2013";

    public const int cStrStart = 0;
    public const int cStrEnd = 1;
    public const float cSmallFloat = 1e-20f;
    public const float cBigFloat = 1e38f;
    /// <summary>
    /// Same value as int.MaxValue, as are cMaxInteger (held as uint) and maxInt.
    /// </summary>
    public const int cBigInteger = 0x7fffffff;
    public const int cBuckets = 256;
    public const int cBufferSize = 32768;
    public const int cDegreeLimit = 255;
    public const double cEarthRadius = 6378.13;
    public const string cFileExtension = ".bin";
    public const string cInternalDate = "2013-08-13";
    /// <summary>
    /// Multiply miles by this to get kilometres, e.g. 10 miles * 1.609344 = 16.09344.
    /// </summary>
    public const double cKmPerMile = 1.609344;
    public const float cLittleFloat = 1e-37f;
    public const uint cMaxInteger = 0x7FFFFFFF;
    public const uint cMaxLongword = 0xFFFFFFFF;
    public const int cMaxRoadFileID = 99;
    public const int cMaxNodesPerCell = 50;
    /// <summary>
    /// Equals 7 * 24 * 60.
    /// </summary>
    public const int cMinutesPerWeek = 10080;
    public const int cPrimeNumber = 65003;
    public const uint cProgressFrequency = 2000u;
    public const string cRWnetVersion = "4.15";
    public const int cVersionCode = 400;
    public const int cMaxWidth = 254;
    public const int cMaxListLengthSta = 300;
    public const int cMaxNetworkTopology = 10000;
    public static readonly BitSetHelpers.Set<byte> cNumericFields;
    public const int cEPSG = 4326;
    public const string cCoordSys = "CoordSys Earth Projection 1, 104";
    public const string cPRJ="GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137,298.257223563]],PRIMEM[\"Greenwich\",0],UNIT[\"Degree\",0.017453292519943295]]";
    /// <summary>
    /// Each of these constants re-exposes an enum member under a short name. Code can write cuDeg
    /// in place of TCoordinateUnit.cuDeg and get exactly the same value.
    /// </summary>
    public const TCoordinateUnit cuUnknown   = TCoordinateUnit.cuUnknown;
    // metric
    public const TCoordinateUnit cuRad       = TCoordinateUnit.cuRad;
    public const TCoordinateUnit cuDeg       = TCoordinateUnit.cuDeg;
    public const TCoordinateUnit cuGrad      = TCoordinateUnit.cuGrad;
    public const TCoordinateUnit MmUnit      = TCoordinateUnit.cuMm;
    public const TCoordinateUnit CmUnit      = TCoordinateUnit.cuCm;
    public const TCoordinateUnit cuDm        = TCoordinateUnit.cuDm;
    public const TCoordinateUnit MeterUnit   = TCoordinateUnit.cuM;
    public const TCoordinateUnit KmUnit      = TCoordinateUnit.cuKm;
    // non-metric
    public const TCoordinateUnit cuPoint     = TCoordinateUnit.cuPoint;
    public const TCoordinateUnit cuInch      = TCoordinateUnit.cuInch;
    public const TCoordinateUnit cuLink      = TCoordinateUnit.cuLink;
    public const TCoordinateUnit FootUnit    = TCoordinateUnit.cuFt;
    public const TCoordinateUnit cuSurveyFt  = TCoordinateUnit.cuSurveyft;
    public const TCoordinateUnit cuYard      = TCoordinateUnit.cuYard;
    public const TCoordinateUnit cuChain     = TCoordinateUnit.cuChain;
    public const TCoordinateUnit RodUnit     = TCoordinateUnit.cuRod;
    public const TCoordinateUnit cuMiles     = TCoordinateUnit.cuMiles;
    public const TCoordinateUnit cuNMi       = TCoordinateUnit.cuNmi;

    public static readonly BitSetHelpers.Set<TCoordinateUnit> cGeographic;
    public static readonly BitSetHelpers.Set<TCoordinateUnit> cMetric;
    public static readonly BitSetHelpers.Set<TCoordinateUnit> cMapInfoUnits;

    public const TDistanceUnit duKm = TDistanceUnit.duKm;
    public const TDistanceUnit duMiles = TDistanceUnit.duMiles;

    public const TRouteCriteria rcDist = TRouteCriteria.rcDist;
    public const TRouteCriteria rcTime = TRouteCriteria.rcTime;
    public const TRouteCriteria rcCost = TRouteCriteria.rcCost;

    public const TIsoChrone icNormal  = TIsoChrone.icNormal;
    public const TIsoChrone icList    = TIsoChrone.icList;
    public const TIsoChrone icListN   = TIsoChrone.icListN;
    public const TIsoChrone icNearest     = TIsoChrone.icNearest;
    public const TIsoChrone icNearestOpen = TIsoChrone.icNearestOpen;

    public const TCDS cdsSkip = TCDS.cdsSkip;
    public const TCDS cdsIncludeUntilFirst = TCDS.cdsIncludeUntilFirst;
    public const TCDS cdsInclude = TCDS.cdsInclude;

    public static TFloatPoint cFPnull = new TFloatPoint(0, 0);
    public static TFloatRect  cFRnull = new TFloatRect(0, 0, 0, 0);
    public static TFloatRect  cFRneg  = new TFloatRect(1e38, 1e38, -1e38, -1e38);
    public static bool MultiThreaded = false;
    public static bool PasswordSupplied = false;

    public const TApproach apIgnore  =  TApproach.apIgnore;
    public const TApproach apForward = TApproach.apForward;
    public const TApproach apReverse = TApproach.apReverse;

    public const TConcatenationMode cmCompact = TConcatenationMode.cmCompact;
    public const TConcatenationMode cmCompactOffRoad = TConcatenationMode.cmCompactOffRoad;
    public const TConcatenationMode cmDrivingDirections = TConcatenationMode.cmDrivingDirections;
    public const TConcatenationMode cmSeparate = TConcatenationMode.cmSeparate;

    public const TTimeStampFormat tfSkip    = TTimeStampFormat.tfSkip;
    public const TTimeStampFormat tf24hour  = TTimeStampFormat.tf24hour;
    public const TTimeStampFormat tf12hour  = TTimeStampFormat.tf12hour;
    public const TTimeStampFormat tfFloat   = TTimeStampFormat.tfFloat;

    public const TTSPmode tspRoundTrip = TTSPmode.tspRoundTrip;
    public const TTSPmode tspStartEnd  = TTSPmode.tspStartEnd;
    public const TTSPmode tspOpenEnd   = TTSPmode.tspOpenEnd;
    public const TTSPmode tspOpenStart = TTSPmode.tspOpenStart;
    public const TTSPmode tspOpen      = TTSPmode.tspOpen;

    /// <summary>
    /// Matches Math.PI to double precision, and MaxExtended equals double.MaxValue.
    /// </summary>
    public const double PI = 3.141592653589793;
    public const int maxInt = 2147483647;
    public const double MaxExtended = 1.7976931348623157E+308;

    public static string tmpPath;
    public static System.Globalization.CultureInfo US_culture;
    public static System.Globalization.CultureInfo DK_Culture;
    /// <summary>
    /// Has 256 entries, so any byte can index it directly. Only the static constructor fills it,
    /// and every index it does not list stays 0.
    /// </summary>
    public static readonly ushort[] LangId_To_CodePage;
    public const int MAX_PATH = 1024;
    public static int DefaultUnits;
    public static char[] Temppathbuf;
    public const string Codes64 = "456789AMNOPdefgBCDE0123FGHIwxyz+/JKQRSTUVWXYZabcLhiqrstujklmnopv";

    /// <summary>
    /// The same three seek origins in two forms: as int values 0, 1 and 2, and as the SeekOrigin
    /// members with those same underlying values.
    /// </summary>
    public const int soFromBeginning = 0;
    public const int soFromCurrent = 1;
    public const int soFromEnd = 2;
    public const SeekOrigin soBeginning = SeekOrigin.Begin;
    public const SeekOrigin soCurrent = SeekOrigin.Current;
    public const SeekOrigin soEnd = SeekOrigin.End;

    public const int fmCreate = 65535;
    public const int fmOpenRead = 0;
    public const int fmOpenWrite = 1;
    public const int fmOpenReadWrite = 2;
    public const int fmShareCompat = 0;
    public const int fmShareExclusive = 16;
    public const int fmShareDenyWrite = 32;
    public const int fmShareDenyRead = 48;
    public const int fmShareDenyNone = 64;

    public const string SReadError = "Stream read error";
    public const string SWriteError = "Stream write error";

    public static readonly int[] ColorList1;
    public static readonly int[] ColorList2;
    public static readonly int[] ColorList3;

    public const TGISField gfChar = TGISField.gfChar;
    public const TGISField gfInteger = TGISField.gfInteger;
    public const TGISField gfSmallInt = TGISField.gfSmallInt;
    public const TGISField gfDecimal = TGISField.gfDecimal;
    public const TGISField gfFloat = TGISField.gfFloat;
    public const TGISField gfDate = TGISField.gfDate;
    public const TGISField gfLogical = TGISField.gfLogical;
    public const TGISField gfTime = TGISField.gfTime;
    public const TGISField gfDateTime = TGISField.gfDateTime;

    public const TObjectTypes otPline = TObjectTypes.otPline;
    public const TObjectTypes otRegion = TObjectTypes.otRegion;
    public const TObjectTypes otPoint = TObjectTypes.otPoint;
    public const TObjectTypes otNone = TObjectTypes.otNone;

    public const TGISFormat gfMIF = TGISFormat.gfMIF;
    public const TGISFormat gfDBF = TGISFormat.gfDBF;
    public const TGISFormat gfSHP = TGISFormat.gfSHP;
    public const TGISFormat gfCSV = TGISFormat.gfCSV;
    public const TGISFormat gfArray = TGISFormat.gfArray;
    public const TGISFormat gfMITAB = TGISFormat.gfMITAB;
    public const TGISFormat gfGML2 = TGISFormat.gfGML2;
    public const TGISFormat gfKML2 = TGISFormat.gfKML2;

    public static readonly BitSetHelpers.Set<TGISFormat> cGISFormatVisible;
    public static readonly BitSetHelpers.Set<TGISFormat> cGISFormatTXT;
    public static readonly BitSetHelpers.Set<TGISField> cGISFieldNumeric;

    public static TMISymbol SymbolDefault;
    public static TMIBrush BrushDefault;
    public static TMIBrush OutlineOnly;
    public static TMIPen PenDefault;
    public static TMIPen PenInvisible;
    public static int MITAB_LoadErr;
    public const int Libversion = 1007000;

    /// <summary>
    /// The result grows linearly with the input, e.g. PI radians gives about 180 and 1 radian gives
    /// about 57.2958.
    /// </summary>
    public static double RadToDeg(double Radians)
    {
        return Radians * 57.29577951308232;
    }

    /// <summary>
    /// PI radians gives about 200.
    /// </summary>
    public static double RadToGrad(double Radians)
    {
        return Radians * 63.66197723675813;
    }

    /// <summary>
    /// The inverse of RadToDeg, e.g. 180 gives about PI.
    /// </summary>
    public static double DegToRad(double Degrees)
    {
        return Degrees * 0.017453292519943295;
    }

    /// <summary>
    /// The inverse of RadToGrad, e.g. 200 gives about PI.
    /// </summary>
    public static double GradToRad(double Grads)
    {
        return Grads * 0.015707963267948967;
    }

    public static double Sin(double a)
    {
        return Math.Sin(a);
    }

    public static double Cos(double a)
    {
        return Math.Cos(a);
    }

    public static double Sqrt(double a)
    {
        return Math.Sqrt(a);
    }

    public static double Sqr(double a)
    {
        return a * a;
    }

    /// <summary>
    /// Computes sqrt(x*x + y*y) without squaring the larger value directly, so inputs near
    /// double.MaxValue do not overflow. After the swap y is the larger magnitude, and x / y is at
    /// most 1.
    /// </summary>
    public static double hypot(double x, double y)
    {
        double swap, result;
        x = Abs(x);
        y = Abs(y);
        if (x > y)
        {
            swap = x;
            x = y;
            y = swap;
        }
        // When the smaller value is 0 the result is just the larger one, and this branch also
        // keeps (0, 0) from dividing zero by zero. Example (3, 4): 4 * Sqrt(1 + 0.5625) = 4 * 1.25
        // = 5.
        if (x != 0)
            result = y * Sqrt(1 + Sqr(x / y));
        else
            result = y;
        return result;
    }

    public static double arctan2(double y, double x)
    {
        return Math.Atan2(y, x);
    }

    public static double arctan(double a)
    {
        return Math.Atan(a);
    }

    /// <summary>
    /// Uses the change-of-base rule, e.g. X = 8 gives 3. Math.Log makes 0 give negative infinity
    /// and a negative X give NaN.
    /// </summary>
    public static double Log2(double X)
    {
        return Math.Log(X) / Math.Log(2);
    }

    /// <summary>
    /// On a tie b is returned.
    /// </summary>
    public static int Min(int a, int b)
    {
        int result;
        if (a < b) result = a;
        else result = b;
        return result;
    }

    /// <summary>
    /// Because any comparison with NaN is false, the result is b whenever either input is NaN. So
    /// Min(NaN, 1) is 1 but Min(1, NaN) is NaN. Max below behaves the same way.
    /// </summary>
    public static double Min(double a, double b)
    {
        double result;
        if (a < b) result = a;
        else result = b;
        return result;
    }

    public static int Max(int a, int b)
    {
        int result;
        if (a > b) result = a;
        else result = b;
        return result;
    }

    public static double Max(double a, double b)
    {
        double result;
        if (a > b) result = a;
        else result = b;
        return result;
    }

    /// <summary>
    /// The cast to int truncates toward zero, so -2.7 gives -2.0, and the value comes back as a
    /// double.
    /// </summary>
    public static double Int(double X)
    {
        return (int)X;
    }

    /// <summary>
    /// Math.Round without a MidpointRounding argument rounds halves to the even neighbour, so 2.5
    /// gives 2 and 3.5 gives 4.
    /// </summary>
    public static long Round(double Value)
    {
        return (long)Math.Round(Value);
    }

    /// <summary>
    /// The cast truncates toward zero, so -2.7 gives -2.
    /// </summary>
    public static long Trunc(double Value)
    {
        return (long)Value;
    }

    /// <summary>
    /// Keeps the sign of Value, because Trunc rounds toward zero: -2.7 - (-2) gives -0.7.
    /// </summary>
    public static double Frac(double Value)
    {
        return Value - Trunc(Value);
    }

    public static int Abs(int X)
    {
        return Math.Abs(X);
    }

    public static double Abs(double X)
    {
        return Math.Abs(X);
    }

    /// <summary>
    /// Positions are zero-based and -1 means not found. A null aStr throws NullReferenceException.
    /// </summary>
    public static int PosEx(string SubStr, string aStr, int StartIndex = 0)
    {
        return aStr.IndexOf(SubStr, StartIndex);
    }

    /// <summary>
    /// Null is treated as empty. A longer string is cut to length, and a shorter one is padded on
    /// the right with '\0' characters, so "ab" with length 4 becomes "ab\0\0".
    /// </summary>
    public static void SetLength( ref string S,  int length)
    {
        if (S == null)
            S = string.Empty;
        if (S.Length > length)
            S = S.Substring(0, length);
        else if (S.Length < length)
            S = S.PadRight(length, '\0');
    }

    /// <summary>
    /// Always allocates a new array, even when the length is unchanged. It copies the first
    /// min(old, new) elements, and any added tail keeps default(T). A null S gives an all-default
    /// array.
    /// </summary>
    public static void SetLength<T>(ref T[] S, int length)
    {
        Array result = Array.CreateInstance(typeof(T), length);
        int count;
        if (S != null)
        {
            if (S.Length <= length) count = S.Length;
            else count = length;
            Array.Copy(S, result, count);
        }
        S = result as T[];
    }

    /// <summary>
    /// Behaves exactly like the one-dimensional SetLength: a new array with the common prefix
    /// copied.
    /// </summary>
    public static void ReallocArray<T>(ref T[] S, int length)
    {
        Array result = Array.CreateInstance(typeof(T), length);
        int count;
        if (S != null)
        {
            if (S.Length <= length) count = S.Length;
            else count = length;
            Array.Copy(S, result, count);
        }
        S = result as T[];
    }

    /// <summary>
    /// Gives rows rows, each as long as the rows of S (none when S is null). Rows that already
    /// exist keep their elements.
    /// </summary>
    public static  void SetLength<T>( ref T[,] S,  int rows)
    {
        // IList.Count on a multi-dimensional array is its total element count. Array.Copy walks
        // both arrays in row-major order, and the column count is the same in both, so copying the
        // smaller total keeps whole leading rows. Example: 3x4 grown to 5 rows copies 12 of 20
        // elements, and shrunk to 2 rows copies 8.
        System.Collections.IList result = Array.CreateInstance(typeof(T), rows, S != null ? S.GetLength(1) : 0);
        int count;
        if (S != null)
        {
            if (S.Length <= result.Count) count = S.Length;
            else count = result.Count;
            Array.Copy(S, result as Array, count);
        }
        S = result as T[,];
    }

    /// <summary>
    /// Gives a jagged array of rows rows of columns elements each. Rows that already exist keep
    /// their leading elements. New rows, and rows that were null, are created with columns default
    /// elements, since Array.Resize allocates when its argument is null.
    /// </summary>
    public static  void SetLength<T>( ref T[][] S,  int rows,  int columns)
    {
        int row, last;
        if (S == null)
        {
            S = Array.CreateInstance(typeof(T[]), rows) as T[][];
            last = rows - 1;
            for (row = 0; row <= last; row++)
                S[row] = Array.CreateInstance(typeof(T), columns) as T[];
        }
        else
        {
            // Rows past the new count are dropped together with their contents.
            Array.Resize<T[]>( ref S,  rows);
            last = rows - 1;
            for (row = 0; row <= last; row++)
                Array.Resize<T>( ref S[row],  columns);
        }
    }

    /// <summary>
    /// ToLower uses the current culture, and null gives an empty string. UpperCase below does the
    /// same.
    /// </summary>
    public static string LowerCase(string S)
    {
        string result;
        if (S == null) result = string.Empty;
        else result = S.ToLower();
        return result;
    }

    public static string UpperCase(string S)
    {
        string result;
        if (S == null) result = string.Empty;
        else result = S.ToUpper();
        return result;
    }

    public static  int Pos( string SubStr,  string aStr)
    {
        return aStr.IndexOf(SubStr);
    }

    /// <summary>
    /// Out-of-range requests are clipped rather than rejected. Copy("abcdef", 2, 3) gives "cde",
    /// and Copy("abcdef", 4, 10) runs past the end, so it returns the rest, "ef". A null source, a
    /// start at or past the end, or a length below 1 gives "".
    /// </summary>
    public static string Copy(string Source, int StartIndex, int length)
    {
        string result;
        if (Source == null || StartIndex >= Source.Length || length < 1)
            result = string.Empty;
        else if (StartIndex + length < Source.Length)
            result = Source.Substring(StartIndex, length);
        else
            result = Source.Substring(StartIndex);
        return result;
    }

    /// <summary>
    /// Runs once, before the first access to any member of the class. That ensures the default
    /// drawing fields and LangId_To_CodePage are set before CodePage2LangID or any writer reads
    /// them.
    /// </summary>
    static __Global()
    {
        US_culture = new System.Globalization.CultureInfo("en-US");
        PenDefault.Width = 1;
        PenDefault.pattern = 2;
        BrushDefault.pattern = 2;
        BrushDefault.fg_color = 0xFFFFFF;
        BrushDefault.bg_color = 0xFFFFFF;
        SymbolDefault.Shape = 35;
        SymbolDefault.Size = 12;
        // dBase language driver byte (the index) to Windows code page.
        LangId_To_CodePage = new ushort[256];
        // A flat list of (language byte, code page) pairs, read two at a time by the loop below.
        // Even positions hold the index and odd positions hold the value stored at it.
        ushort[] pairs = { 0x01, 437, 0x02, 850, 0x03, 1252, 0x04, 10000, 0x08, 865, 0x13, 932, 0x1C, 863,
            0x1F, 852, 0x24, 860, 0x26, 866, 0x4D, 936, 0x4E, 949, 0x4F, 950, 0x50, 874, 0x67, 861,
            0x6A, 737, 0x6B, 857, 0x7D, 1255, 0x7E, 1256, 0xC8, 1250, 0xC9, 1251, 0xCA, 1254, 0xCB, 1253, 0xCC, 1257 };
        for (int i = 0; i < pairs.Length; i += 2)
            LangId_To_CodePage[pairs[i]] = pairs[i + 1];
    }

    /// <summary>
    /// Checks for the file first, so a missing file is not treated as an error.
    /// </summary>
    public static void DeleteFile(string FileName)
    {
        if (File.Exists(FileName))
            File.Delete(FileName);
    }

    /// <summary>
    /// bool.TryParse accepts only "true" or "false", in any case and with surrounding white space.
    /// Any other text, including "1" or null, gives false.
    /// </summary>
    public static bool StrToBool(string S)
    {
        bool b;
        return bool.TryParse(S, out b) && b;
    }

    /// <summary>
    /// Both bounds are inclusive. When Min is greater than Max the result is always false.
    /// </summary>
    public static bool InRange(double Value, double Min, double Max)
    {
        return Value >= Min && Value <= Max;
    }

    /// <summary>
    /// Course from P1 to P2 in degrees.
    /// </summary>
    public static double Bearing(TFloatPoint P1, TFloatPoint P2)
    {
        // CourseEarthRad gives the course in radians, and RadToDeg turns it into degrees.
        return RadToDeg(CourseEarthRad(P1, P2));
    }

    public static bool IsMITABLoaded()
    {
        // Defers entirely to TGISWrite.MITAB_supported.
        return TGISWrite.MITAB_supported();
    }

    /// <summary>
    /// The dBase language driver byte for a code page; 0 where none is known.
    /// </summary>
    public static byte CodePage2LangID(ushort CodePage)
    {
        // Returns the first index from 1 upward whose stored code page equals CodePage. A code
        // page stored at index i gives back (byte)i, and a miss (-1) becomes 0.
        int i = Array.IndexOf(LangId_To_CodePage, CodePage, 1);
        return (byte)(i < 0 ? 0 : i);
    }

    /// <summary>
    /// The reverse of MIFCharsetToCodepage; "" where no charset name is known.
    /// </summary>
    public static string CodepageToMIFCharset(ushort CodePage)
    {
        // Code pages with no named charset fall through to "CP" plus the number, e.g. 1254 gives
        // "CP1254". Anything not listed gives "".
        switch (CodePage)
        {
            case 437: return "IBM GR";
            case 850: return "CP850";
            case 852: return "KAMENICKY";
            case 855: return "IBM CYR";
            case 864: return "IBM ARB";
            case 932: return "JAPANESE";
            case 936: return "CHRSIMPLIFIED";
            case 949: return "HANGUL";
            case 950: return "CHRTRADITIONAL";
            case 1250: return "WE LATIN 2/EE 8-BIT";
            case 1251: return "CYRILLIC";
            case 1252: return "NEUTRAL";
            case 1253: return "GREEK";
            case 1255: return "HEBREW";
            case 1256: return "ARABIC";
            case 28592: return "LATIN 2/EE 8-BIT";
            case 857: case 860: case 861: case 863: case 865: case 869: case 1254: case 28591: case 28593:
            case 28594: case 28595: case 28596: case 28597: case 28598: case 28599: case 51932:
                return "CP" + CodePage;
            default: return "";
        }
    }
    }
}
