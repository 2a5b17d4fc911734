/*
 * Helpers for loading XmlSerializer-typed objects from a file path or an XML string, an inclusive
 * range check, and a culture-independent number format for GIS attribute values.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TeldeRix
{
    static class Utils
    {
        /// <summary>
        /// Both bounds are inclusive: InRange(5, 1, 5) is true, InRange(0, 1, 5) is false.
        /// </summary>
        public static bool InRange(int val, int min, int max)
        {
            return val >= min && val <= max;
        }

        public static T DeserializeFromFile<T>(string aXmlFilePath)
        {
            using (XmlTextReader setReader = new XmlTextReader(new StreamReader(aXmlFilePath)))
            {
                // With no resolver, external resources referenced by the document, such as DTDs or
                // entities, are not fetched while reading.
                setReader.XmlResolver = null;
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // XmlSerializer throws InvalidOperationException when the XML does not match type
                // T.
                return (T)serializer.Deserialize(setReader);
            }
        }

        /// <summary>
        /// The string twin of DeserializeFromFile.
        /// </summary>
        public static T DeserializeFromString<T>(string aXml)
        {
            using (XmlTextReader setReader = new XmlTextReader(new StringReader(aXml)))
            {
                setReader.XmlResolver = null;
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(setReader);
            }
        }

        /// <summary>
        /// Numbers in GIS attributes: '.' as decimal separator and no grouping, whatever the
        /// machine's culture.
        /// </summary>
        public static readonly System.Globalization.NumberFormatInfo GISNumberFormatInfo = new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = ".", NumberGroupSeparator = "" };
    }
}
