/*
 * Converts between coordinate unit enum values and their short text names, and maps charset names
 * to numeric code pages. CoordinateUnit2String and String2CoordinateUnit are inverses over the 18
 * names listed: every string the first returns is parsed back to the same enum value by the
 * second. Unmatched input gets a sentinel rather than an exception: null for a unit with no name,
 * cuUnknown for an unknown unit string, and 0 for an unknown charset.
 */
namespace TeldeRix.Network
{
  public static partial class __Global
  {
    /// <summary>
    /// Each case returns a fixed lowercase name; "us ft" is the only name containing a space, so
    /// consumers that split on whitespace must allow for it.
    /// </summary>
    public static string CoordinateUnit2String(TCoordinateUnit c)
    {
      switch (c)
      {
        case TCoordinateUnit.cuRad :
          return "rad";
        case TCoordinateUnit.cuDeg :
          return "deg";
        case TCoordinateUnit.cuGrad :
          return "grad";
        case TCoordinateUnit.cuMm :
          return "mm";
        case TCoordinateUnit.cuCm :
          return "cm";
        case TCoordinateUnit.cuDm :
          return "dm";
        case TCoordinateUnit.cuM :
          return "m";
        case TCoordinateUnit.cuKm :
          return "km";
        case TCoordinateUnit.cuPoint :
          return "point";
        case TCoordinateUnit.cuInch :
          return "inch";
        case TCoordinateUnit.cuLink :
          return "link";
        case TCoordinateUnit.cuFt :
          return "ft";
        case TCoordinateUnit.cuYard :
          return "yard";
        case TCoordinateUnit.cuChain :
          return "chain";
        case TCoordinateUnit.cuRod :
          return "rod";
        case TCoordinateUnit.cuMiles :
          return "miles";
        case TCoordinateUnit.cuSurveyft :
          return "us ft";
        case TCoordinateUnit.cuNmi :
          return "nmi";
        // Reached by cuUnknown and any other unlisted value, so callers must handle a null result
        // before writing it out.
        default :
          return null;
      };
    }
    /// <summary>
    /// Matching is exact equality against whole names, so surrounding spaces or partial names fall
    /// through to cuUnknown.
    /// </summary>
    public static TCoordinateUnit String2CoordinateUnit(string c)
    {
      // All the literals compared below are lowercase, so matching relies on LowerCase reducing
      // mixed-case input, such as "KM", to "km".
      c = LowerCase(c);
      if (c == "mm")
        return TCoordinateUnit.cuMm;
      else if (c == "cm")
        return TCoordinateUnit.cuCm;
      else if (c == "dm")
        return TCoordinateUnit.cuDm;
      else if (c == "m")
        return TCoordinateUnit.cuM;
      else if (c == "km")
        return TCoordinateUnit.cuKm;
      else if (c == "inch")
        return TCoordinateUnit.cuInch;
      else if (c == "link")
        return TCoordinateUnit.cuLink;
      else if (c == "ft")
        return TCoordinateUnit.cuFt;
      else if (c == "us ft")
        return TCoordinateUnit.cuSurveyft;
      else if (c == "yard")
        return TCoordinateUnit.cuYard;
      else if (c == "chain")
        return TCoordinateUnit.cuChain;
      else if (c == "rod")
        return TCoordinateUnit.cuRod;
      else if (c == "miles")
        return TCoordinateUnit.cuMiles;
      else if (c == "nmi")
        return TCoordinateUnit.cuNmi;
      else if (c == "rad")
        return TCoordinateUnit.cuRad;
      else if (c == "deg")
        return TCoordinateUnit.cuDeg;
      else if (c == "grad")
        return TCoordinateUnit.cuGrad;
      else if (c == "point")
        return TCoordinateUnit.cuPoint;
      else
        return TCoordinateUnit.cuUnknown;
    }

    #region MIFCharsetToCodepage
    /// <summary>
    /// Returns 0 as a no-match sentinel, so callers must test for 0 before using the result as a
    /// real code page.
    /// </summary>
    public static ushort MIFCharsetToCodepage(string ACharSet)
    {
      // Every literal compared below is uppercase, so matching relies on UpperCase turning input
      // such as "cp850" into "CP850", which then returns 850.
      ACharSet = UpperCase(ACharSet);
      // Names are compared whole, which keeps "WE LATIN 2/EE 8-BIT" (1250) apart from "LATIN 2/EE
      // 8-BIT" (28592) even though one contains the other.
      if (ACharSet == "IBM GR")
        return 437;
      else if (ACharSet == "CP850")
        return 850;
      else if (ACharSet == "KAMENICKY")
        return 852;
      else if (ACharSet == "IBM CYR")
        return 855;
      else if (ACharSet == "CP857")
        return 857;
      else if (ACharSet == "CP860")
        return 860;
      else if (ACharSet == "CP861")
        return 861;
      else if (ACharSet == "CP863")
        return 863;
      else if (ACharSet == "IBM ARB")
        return 864;
      else if (ACharSet == "CP865")
        return 865;
      else if (ACharSet == "CP869")
        return 869;
      else if (ACharSet == "JAPANESE")
        return 932;
      else if (ACharSet == "CHRSIMPLIFIED")
        return 936;
      else if (ACharSet == "HANGUL")
        return 949;
      else if (ACharSet == "CHRTRADITIONAL")
        return 950;
      else if (ACharSet == "WE LATIN 2/EE 8-BIT")
        return 1250;
      else if (ACharSet == "CYRILLIC")
        return 1251;
      else if (ACharSet == "NEUTRAL")
        return 1252;
      else if (ACharSet == "GREEK")
        return 1253;
      else if (ACharSet == "CP1254")
        return 1254;
      else if (ACharSet == "HEBREW")
        return 1255;
      else if (ACharSet == "ARABIC")
        return 1256;
      else if (ACharSet == "CP28591")
        return 28591;
      else if (ACharSet == "LATIN 2/EE 8-BIT")
        return 28592;
      else if (ACharSet == "CP28593")
        return 28593;
      else if (ACharSet == "CP28594")
        return 28594;
      else if (ACharSet == "CP28595")
        return 28595;
      else if (ACharSet == "CP28596")
        return 28596;
      else if (ACharSet == "CP28597")
        return 28597;
      else if (ACharSet == "CP28598")
        return 28598;
      else if (ACharSet == "CP28599")
        return 28599;
      else if (ACharSet == "CP51932")
        return 51932;
      else
        return 0;
    }
    #endregion
  }
}
