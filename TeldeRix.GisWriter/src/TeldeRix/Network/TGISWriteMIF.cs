/*
 * Writes GIS features as a MapInfo Interchange pair: the .mif file gets the header, column
 * definitions, geometry and style clauses, and the .mid file gets one attribute row per feature.
 * StartHeader must run first, because it creates both writers and writes the header that ends with
 * the column count. AddField then writes one column line per call and starts the data section
 * after the last one. Geometry comes either part by part through WriteObject and WriteSection, or
 * as single features through AddLine, AddLine2 and AddPoint. Each finished feature writes its
 * attribute row and increments FWrittenRecords, and CompactMIF drops the Pen, Brush and Symbol
 * clauses.
 */
using System;
using System.Runtime.InteropServices;

namespace TeldeRix.Network
{
    /// <summary>
    /// MIF/MID writer built on TGISWrite, sharing the two writers in files across every output
    /// method.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TGISWriteMIF : TGISWrite
    {
        /// <summary>
        /// Mif is the stream for geometry and header, and Mid the stream for attribute rows. Both
        /// are created in StartHeader.
        /// </summary>
        private TGISWriteDBF.FieldPair files;

        /// <summary>
        /// Joins the parts in order with string.Concat, so a null array throws
        /// ArgumentNullException and an empty array gives an empty string.
        /// </summary>
        internal static string JoinStrings(string[] parts, int key1, int key2)
        {
            return string.Concat(parts);
        }

        private void WriteOutPen()
        {
            // A pen equal to PenDefault in width, pattern and color writes no Pen clause.
            if (Pen.Width == __Global.PenDefault.Width && Pen.pattern == __Global.PenDefault.pattern && Pen.Color == __Global.PenDefault.Color)
            {
                return;
            }
            // Widths 8 through 10 also write no Pen clause.
            int width = Pen.Width;
            if (width >= 8 & width <= 10)
            {
                return;
            }
            // Writes width, pattern and the color after Color2MIColor, with a trailing space; for
            // example, width 2 and pattern 2 give "Pen 2,2," followed by the converted color.
            files.Mif.WriteEncoded("Pen " + __Global.IntToStr(Pen.Width) + "," + __Global.IntToStr(Pen.pattern) + "," + __Global.IntToStr((int)__Global.Color2MIColor((uint)Pen.Color)) + " ");
        }

        private void WriteOutBrush()
        {
            // The brush is skipped only when background, foreground and pattern all equal
            // BrushDefault.
            if (Brush.bg_color == __Global.BrushDefault.bg_color && Brush.fg_color == __Global.BrushDefault.fg_color && Brush.pattern == __Global.BrushDefault.pattern)
            {
                return;
            }
            // The first value is fixed at 1, followed by pattern, foreground and background, both
            // colors passing through Color2MIColor.
            files.Mif.WriteEncoded("Brush (1," + __Global.IntToStr(Brush.pattern) + "," + __Global.IntToStr((int)__Global.Color2MIColor((uint)Brush.fg_color)) + "," + __Global.IntToStr((int)__Global.Color2MIColor((uint)Brush.bg_color)) + ") ");
        }

        protected override void WriteObject(int NumParts, string Attrib)
        {
            base.WriteObject(NumParts, Attrib);
            // A semicolon goes to the .mif only for an object with no parts or for an image
            // object.
            if (NumParts == 0 || FObjectTypes == TObjectTypes.ObImage)
            {
                files.Mif.WriteEncoded(";");
            }
            // The attribute row is written after base.WriteObject, so each object gets exactly one
            // .mid row.
            files.Mid.WriteViaEncoder(Attrib);
            checked
            {
                // Inside checked, an overflow of the record counter throws OverflowException.
                FWrittenRecords++;
            }
        }

        /// <summary>
        /// The code treats FWrittenParts == 1 as the first section of an object and FWrittenParts
        /// == FNumParts as the last.
        /// </summary>
        protected override void WriteSection(int Index, ref TFloatPointArrayEx Segments)
        {
            base.WriteSection(Index, ref Segments);
            // A polyline with one part of exactly two points is written as a single line carrying
            // both endpoints. For example, (1,2)-(3,4) gives one line with four coordinates, and
            // no point list follows.
            if (FWrittenParts == 1 && FNumParts == 1 && FObjectTypes == TObjectTypes.ObPolyLine && Segments.Count == 2)
            {
                files.Mif.WriteEncoded(TRWBufferedStream.DecodeString(null, 7, 2024578187, 2L) + __Global.Floattostr2(Segments.Pnt[0].x) + TGISWriteMITAB.DecodeString(null, 1L, 4, 664096863) + __Global.Floattostr2(Segments.Pnt[0].y) + TGISWriteMITAB.DecodeString(null, 0L, 4, 664096863) + __Global.Floattostr2(Segments.Pnt[1].x) + TGISWriteMITAB.DecodeString(null, 6L, 7, 664096860) + __Global.Floattostr2(Segments.Pnt[1].y));
            }
            else
            {
                // The object header is written only on the first section. Multi-part polylines and
                // polygons carry FNumParts in the header, and a single-part polyline gets its own
                // header line.
                if (FWrittenParts == 1)
                {
                    if (FNumParts > 1 && FObjectTypes == TObjectTypes.ObPolyLine)
                    {
                        files.Mif.WriteEncoded(TGISWriteGML2.DecryptString(4, 8, 12L, 1603585423) + __Global.IntToStr(FNumParts));
                    }
                    else if (FNumParts == 1 && FObjectTypes == TObjectTypes.ObPolyLine)
                    {
                        files.Mif.WriteLine(TGISWriteSHP.DecodeString(Index, 1, null, 944530300));
                    }
                    else if (FObjectTypes == TObjectTypes.ObPolygon)
                    {
                        files.Mif.WriteEncoded(Resources.TextLogWriter.DecodeString(6, null, 1841692851, 7L) + __Global.IntToStr(FNumParts));
                    }
                }
                // Every section writes its point count, then one "x y" line per point, so three
                // points give four lines.
                files.Mif.WriteEncoded(__Global.IntToStr(Segments.Count));
                for (int i = 0; i < Segments.Count; i++)
                {
                    files.Mif.WriteEncoded(__Global.Floattostr2(Segments.Pnt[i].x) + " " + __Global.Floattostr2(Segments.Pnt[i].y));
                }
            }
            // Styles follow the last section only. Polygons get a Brush and then a Pen, and
            // polylines get only a Pen.
            if (FWrittenParts == FNumParts && !CompactMIF)
            {
                if (FObjectTypes == TObjectTypes.ObPolygon)
                {
                    WriteOutBrush();
                }
                WriteOutPen();
            }
        }

        public override void AddField(string FieldName, TGISField Field, byte Width, byte decimals)
        {
            // Width is a byte, so only 255 reaches this cap. It is written as cMaxWidth.
            if (Width > __Global.cMaxWidth)
            {
                Width = __Global.cMaxWidth;
            }
            // The capped width is passed on to the base, so later width checks see the same value
            // written here.
            base.AddField(FieldName, Field, Width, decimals);
            // A field type not listed here writes no column line.
            switch (Field)
            {
                case TGISField.TGFString:
                    // String columns include the width, and float columns below include both width
                    // and decimals. The other types write only the name and a type text.
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(5, 4, FieldName, 944530288) + FieldName + Resources.TextLogWriter.DecodeString(2, null, 1841692801, 14L) + __Global.IntToStr(Width) + BitSetHelpers.StringLookup.ResolveCachedString(3, 510638086, typeof(TRWCustomMemoryStream)));
                    break;
                case TGISField.TGFInteger:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(13, 7, FieldName, 944530291) + FieldName + TGISWriteMITAB.DecodeString(null, 8L, 3, 664096860));
                    break;
                case TGISField.TGFSmallInt:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(7, 2, null, 944530294) + FieldName + TGISWriteGML2.DecryptString(10, 3, 15L, 1603585430));
                    break;
                case TGISField.TGFFloat:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(6, 3, null, 944530295) + FieldName + Resources.TextLogWriter.DecodeString(3, null, 1841692860, 3L) + __Global.IntToStr(Width) + TRWBufferedStream.DecodeString(null, 4, 2024578231, 2L) + __Global.IntToStr(decimals) + BitSetHelpers.StringLookup.ResolveCachedString(0, 510638085, typeof(telderix.mitab.mitab_c_get_text_bgcolor_delegate)));
                    break;
                case TGISField.TGFBoolean:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(11, 4, FieldName, 944530288) + FieldName + StringTable.DecodeString(null, 2, 1670735180));
                    break;
                case TGISField.TGFDate:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(7, 6, null, 944530290) + FieldName + TGISWriteMITAB.DecodeString(null, 6L, 8, 664096800));
                    break;
                case TGISField.TGFVarchar:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(0, 2, null, 944530294) + FieldName + BitSetHelpers.StringLookup.ResolveCachedString(6, 510638527, typeof(TMIPen)));
                    break;
                case TGISField.TGFMemo:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(12, 0, null, 944530292) + FieldName + StringTable.DecodeString(null, 3, 1670735168));
                    break;
                case TGISField.TGFDateTime:
                    files.Mif.WriteViaEncoder(TGISWriteSHP.DecodeString(2, 4, null, 944530288) + FieldName + BitSetHelpers.StringLookup.ResolveCachedString(4, 510638518, typeof(TGISField)));
                    break;
            }
            // The data section starts right after the last column definition.
            if (FWrittenFields == FNumFields)
            {
                files.Mif.WriteEncoded("Data");
            }
        }

        public override void AddLine(double X1, double Y1, double X2, double Y2, string Attrib)
        {
            // Called for any other object type, nothing is written to either file and the record
            // count stays unchanged.
            if (FObjectTypes == TObjectTypes.ObPolyLine)
            {
                files.Mif.WriteEncoded("Line " + __Global.Floattostr2(X1) + " " + __Global.Floattostr2(Y1) + " " + __Global.Floattostr2(X2) + " " + __Global.Floattostr2(Y2));
                if (!CompactMIF)
                {
                    WriteOutPen();
                }
                // The attribute row follows the geometry, keeping .mif objects and .mid rows in
                // the same order.
                files.Mid.WriteViaEncoder(Attrib);
                checked
                {
                    FWrittenRecords++;
                }
            }
        }

        public override void AddLine2(TFloatPoint P1, TFloatPoint P2, string Attrib)
        {
            // This is the same as AddLine, taking the endpoints as TFloatPoint values.
            if (FObjectTypes == TObjectTypes.ObPolyLine)
            {
                files.Mif.WriteEncoded("Line " + __Global.Floattostr2(P1.x) + " " + __Global.Floattostr2(P1.y) + " " + __Global.Floattostr2(P2.x) + " " + __Global.Floattostr2(P2.y));
                if (!CompactMIF)
                {
                    WriteOutPen();
                }
                files.Mid.WriteViaEncoder(Attrib);
                checked
                {
                    FWrittenRecords++;
                }
            }
        }

        public override void AddPoint(double X, double Y, string Attrib)
        {
            // Points are written only when the layer was started as a point layer.
            if (FObjectTypes == TObjectTypes.ObPoint)
            {
                files.Mif.WriteEncoded("Point" + " " + __Global.Floattostr2(X) + " " + __Global.Floattostr2(Y));
                if (!CompactMIF)
                {
                    // Symbol writes shape, color and size as raw integers, without the
                    // Color2MIColor conversion used for Pen and Brush.
                    files.Mif.WriteEncoded("Symbol " + __Global.IntToStr(Symbol.Shape) + "," + __Global.IntToStr(Symbol.Color) + "," + __Global.IntToStr(Symbol.Size) + " ");
                }
                files.Mid.WriteViaEncoder(Attrib);
                checked
                {
                    FWrittenRecords++;
                }
            }
        }

        public override void Close()
        {
            // base.Close runs first. The writers are disposed only while Fopen is set, and
            // clearing it makes a second Close do nothing here.
            base.Close();
            if (Fopen)
            {
                if (files.Mif != null)
                {
                    files.Mif.Dispose();
                }
                if (files.Mid != null)
                {
                    files.Mid.Dispose();
                }
                Fopen = false;
            }
        }

        public override void Drop()
        {
            base.Drop();
            // Both files are named from FileName plus an extension, matching the names created in
            // StartHeader.
            __Global.DeleteFile(FileName + ".mif");
            __Global.DeleteFile(FileName + ".mid");
        }

        public override void StartHeader(int NumFields, TObjectTypes ObjectTypes)
        {
            base.StartHeader(NumFields, ObjectTypes);
            // Both writers use the same Codepage, so header, geometry and attribute text share one
            // encoding.
            files.Mif = new Resources.EncodedFileWriter(FileName + ".mif", Codepage);
            files.Mid = new Resources.EncodedFileWriter(FileName + ".mid", Codepage);
            files.Mif.WriteEncoded("Version 300 ");
            string text = __Global.CodepageToMIFCharset((ushort)FEncoding.CodePage);
            // The Charset line is written only when CodepageToMIFCharset returns a non-empty name
            // for the encoding.
            if (text != "")
            {
                files.Mif.WriteEncoded("Charset " + "\"" + text + "\"");
            }
            files.Mif.WriteEncoded("Delimiter " + "\"" + "," + "\"");
            // The coordinate system line is skipped when CoordSys is empty or the object type is
            // an image.
            if (CoordSys != "" && FObjectTypes != TObjectTypes.ObImage)
            {
                files.Mif.WriteEncoded(CoordSys);
            }
            // The number of Columns must equal the AddField calls that follow. Once FWrittenFields
            // reaches FNumFields, the Data line is written.
            files.Mif.WriteEncoded("Columns " + __Global.IntToStr(FNumFields));
        }
    }
}
