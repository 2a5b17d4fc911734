/*
 * Enumerations for the GIS writer: coordinate units, attribute field kinds, object types, output
 * formats and several output and routing options. Many members are aliases that share a value, so
 * spellings from different APIs map to one kind, and a switch can use only one name per value.
 */
namespace TeldeRix.Network
{
    public enum TCoordinateUnit
    {
        cuUnknown, cuRad, cuDeg, cuGrad, cuMm, cuCm, cuDm, cuM, cuKm,
        cuPoint, cuInch, cuLink, cuFt, cuSurveyft, cuYard, cuChain, cuRod, cuMiles, cuNmi,
        /// <summary>
        /// Aliases add no new values: cuRadian equals cuRad, which is 1.
        /// </summary>
        cuRadian = cuRad, cuDegree = cuDeg, cuGradian = cuGrad
    }

    public enum TGISField
    {
        gfChar, gfInteger, gfSmallInt, gfDecimal, gfFloat, gfDate, gfLogical, gfTime, gfDateTime,
        gfMemo, gfCurrency, gfVarchar, DMCCoord,
        /// <summary>
        /// Because aliases share values, ToString on such a value returns one of its names, and
        /// which one is not defined.
        /// </summary>
        TGFString = gfChar, ftString = gfChar, gisfString = gfChar,
        TGFInteger = gfInteger, ftSigned = gfInteger, gisfNumber = gfInteger,
        TGFSmallInt = gfSmallInt,
        // The routes layer's gisfLogical fields (distances, times, loads) hold real numbers.
        gfDouble = gfFloat, TGFFloat = gfFloat, ftDouble = gfFloat, gisfLogical = gfFloat,
        TGFDate = gfDate,
        gfBoolean = gfLogical, TGFBoolean = gfLogical, ftBool = gfLogical,
        TGFDateTime = gfDateTime, ftDateTime = gfDateTime, gisfDate = gfDateTime,
        TGFMemo = gfMemo, TGFVarchar = gfVarchar
    }

    /// <summary>The dBase field kinds TGISWriteDBF writes, as TGISField values.</summary>
    public static class AttributeDataType
    {
        /// <summary>
        /// Numeric maps to gfDecimal and Double to gfFloat, so the two remain distinct field kinds.
        /// </summary>
        public const TGISField Character = TGISField.gfChar;
        public const TGISField Memo = TGISField.gfMemo;
        public const TGISField Integer = TGISField.gfInteger;
        public const TGISField Numeric = TGISField.gfDecimal;
        public const TGISField Date = TGISField.gfDate;
        public const TGISField Currency = TGISField.gfCurrency;
        public const TGISField DMCCoord = TGISField.DMCCoord;
        public const TGISField Double = TGISField.gfFloat;
        public const TGISField Logic = TGISField.gfLogical;
    }

    public enum TObjectTypes
    {
        otNone, otPoint, otPline, otRegion, ObImage,
        ObPoint = otPoint,
        Polylines = otPline, ObPolyLine = otPline, otPolyLine = otPline, gisLines = otPline,
        Polygons = otRegion, ObPolygon = otRegion, otPolygon = otRegion
    }

    public enum TGISFormat
    {
        /// <summary>
        /// dxf (8) has no short alias, and the format list in frmFeXml2Gis does not offer it.
        /// </summary>
        gfMIF, gfDBF, gfSHP, gfCSV, gfArray, gfMITAB, gfGML2, gfKML2, dxf,
        DBF = gfDBF, SHP = gfSHP, CSV = gfCSV, Array = gfArray, MITAB = gfMITAB, GML2 = gfGML2, KML2 = gfKML2
    }

    public enum TTSPmode { tspRoundTrip, tspStartEnd, tspOpenEnd, tspOpenStart, tspOpen }

    public enum TTimeStampFormat { tfSkip, tf24hour, tf12hour, tfFloat }

    public enum TCDS { cdsSkip, cdsIncludeUntilFirst, cdsInclude }

    public enum TFloatFormat { ffGeneral, ffExponent, ffFixed, ffNumber, ffCurrency }
}
