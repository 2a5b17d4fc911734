/*
 * Turns a list of mixed values into one line of comma-separated attribute text for a GIS object.
 * MakeAttributes walks the values in order and picks a format for each type: quoted text and
 * timestamps, numbers formatted with Utils.GISNumberFormatInfo, and arrays spread over several
 * columns. Each piece is appended through AddWithComma, which treats a null accumulator as the
 * start of the line. Derived layer classes use these helpers as protected static members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldeRix;
using TeldeRix.Network;
using FleetEngine;

namespace FeXml2Gis
{    
    internal class BaseGisLayer
    {
        /// <summary>
        /// Each window becomes its own quoted column, so two windows give two quoted fields joined
        /// by a comma. A null entry still yields an empty quoted field, which keeps the column
        /// count equal to the array length.
        /// </summary>
        protected static string TimeWindowsToStr(JobTimeWindow[] jobTimeWindows)
        {
            return string.Join(",",
                (from i in jobTimeWindows select Quoted(i == null ? "" : i.ToString())).ToArray());
        }

        /// <summary>
        /// Copies the params array into a list and delegates, so both overloads format values
        /// identically.
        /// </summary>
        protected static string MakeAttributes(params object[] attributes)
        {
            return MakeAttributes(new List<object>(attributes));
        }

        /// <summary>
        /// Adds a comma before every value but the first, which is marked by a null accumulated
        /// text, so an empty first value still keeps its column.
        /// </summary>
        protected static string AddWithComma(string aString, string aSubstring)
        {
            string result = aString;
            if (result != null)
            {
                result += ",";
            }
            result += aSubstring;
            return result;
        }

        /// <summary>
        /// Wraps the text in double quotes and doubles any embedded quote, CSV style: a"b becomes
        /// "a""b".
        /// </summary>
        protected static string Quoted(string aString)
        {
            return "\"" + aString.Replace("\"", "\"\"") + "\"";
        }

        protected static string MakeAttributes(List<object> aAttributes)
        {
            // Starts as null, not "", so AddWithComma puts no leading comma before the first
            // value.
            string lResult = null;
            foreach (var attr in aAttributes.ToArray())
            {
                // A null value still adds an empty column, so the values after it keep their
                // positions.
                if (attr == null)
                {
                    lResult = AddWithComma(lResult, "");
                    continue;
                }

                if (attr is string)
                {
                    lResult = AddWithComma(lResult, Quoted(attr.ToString()));
                    continue;
                }

                if (attr is DateTime)
                {
                    // Written as a quoted 17-digit timestamp with milliseconds, with no separators
                    // between its parts.
                    lResult = AddWithComma(lResult, Quoted(((DateTime)attr).ToString("yyyyMMddHHmmssfff")));
                    continue;
                }

                if (attr is sbyte)
                {
                    lResult = AddWithComma(lResult, attr.ToString());
                    continue;
                }

                // Uses Utils.GISNumberFormatInfo instead of the current culture, so the number
                // text does not change with the machine's locale.
                if (attr is double)
                {
                    lResult = AddWithComma(lResult, ((double)attr).ToString(Utils.GISNumberFormatInfo));
                    continue;
                }

                // Each element becomes its own unquoted column, so one attribute can fill several
                // columns.
                if (attr is double[])
                {
                    lResult = AddWithComma(lResult, string.Join(",",
                        (from i in (double[])attr select i.ToString(Utils.GISNumberFormatInfo)).ToArray()));
                    continue;
                }

                if (attr is FleetEngineOutputResourcePeriodJobsJobLoad[])
                {
                    // Loads are sorted by Ind before joining, so column order follows the index
                    // and not the order of the XML elements.
                    lResult = AddWithComma(lResult, string.Join(",",
                        (from i in ((FleetEngineOutputResourcePeriodJobsJobLoad[])attr).OrderBy(i => i.Ind) 
                            select i.Value.ToString(Utils.GISNumberFormatInfo)).ToArray()));
                    continue;
                }

                if (attr is FleetEngineInputJobsJobDemand[])
                {
                    lResult = AddWithComma(lResult, string.Join(",",
                        (from i in ((FleetEngineInputJobsJobDemand[])attr).OrderBy(i => i.Ind)
                         select i.Value.ToString(Utils.GISNumberFormatInfo)).ToArray()));
                    continue;
                }

                if (attr is JobTimeWindow[])
                {
                    lResult = AddWithComma(lResult, TimeWindowsToStr((JobTimeWindow[])attr));
                    continue;
                }

                if (attr is string[])
                {
                    // Joined with semicolons into a single unquoted column, so the column count
                    // does not grow with the array length.
                    lResult = AddWithComma(lResult, string.Join(";", (string[])attr));
                    continue;
                }

                // Any other type falls back to its unquoted ToString text.
                lResult = AddWithComma(lResult, attr.ToString());
            }
            // An empty attribute list returns "" instead of null.
            return lResult ?? "";
        }
    }
}
