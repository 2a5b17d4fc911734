/*
 * Keeps an INI-style file in memory as a map from section name to a map of key to value. The
 * constructor loads the file, and Dispose writes the whole map back. Every typed read and write
 * goes through ReadString or WriteString, turning values into text with ToString and back with
 * TryParse. Changes reach the disk only when Dispose is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TeldeRix.Network
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TINIFile : IDisposable
    {
        /// <summary>
        /// Section name to key/value map. Both levels ignore case, so "[Main]" and "[MAIN]" merge
        /// into one section.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> FContents;
        private string FFileName;

        public TINIFile(string AFileName)
        {
            this.FFileName = AFileName;
            this.FContents = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            // A missing file leaves the map empty, and Dispose later creates the file.
            if (!File.Exists(this.FFileName))
                return;
            string[] data = File.ReadAllLines(this.FFileName);
            // Keys that appear before any header go into section "", which Dispose writes back
            // under a "[]" header.
            string section = "";
            for (int index = 0; index < data.Length; index++)
            {
                string line = data[index];
                // Whitespace around the line is not trimmed first, so " [A]" is not a header and
                // is skipped unless it contains "=".
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (!(line.StartsWith("#") || line.StartsWith(";")) && line.Contains("="))
                {
                    // The line is split at its first '=', so "a=b=c" gives key "a" and value
                    // "b=c". A repeated key keeps its last value.
                    string Key = line.Substring(0, line.IndexOf('=')).Trim();
                    string Data = line.Substring(line.IndexOf('=') + 1).Trim();
                    this.WriteString(section, Key, Data);
                }
            }
        }

        public virtual double ReadFloat(string ASection, string AName, double ADefaultValue)
        {
            string value = this.ReadString(ASection, AName, "");
            double result;
            // TryParse and WriteFloat's ToString both use the current culture. Under a comma
            // culture, 1.5 is written as "1,5" and still reads back.
            if (double.TryParse(value, out result))
                return result;
            return ADefaultValue;
        }

        public virtual void WriteFloat(string ASection, string AName, double AValue)
        {
            this.WriteString(ASection, AName, AValue.ToString());
        }

        public virtual string ReadString(string ASection, string AName, string ADefaultValue)
        {
            try
            {
                // A null section or name makes ContainsKey throw ArgumentNullException, which the
                // catch turns into ADefaultValue.
                if (!this.FContents.ContainsKey(ASection))
                    return ADefaultValue;
                if (!this.FContents[ASection].ContainsKey(AName))
                    return ADefaultValue;
                return this.FContents[ASection][AName];
            }
            catch (Exception)
            {
                return ADefaultValue;
            }
        }

        public virtual void WriteString(string ASection, string AName, string AValue)
        {
            // Sections are created when first needed. A null section or name throws here, because
            // this method has no catch.
            if (!this.FContents.ContainsKey(ASection))
                this.FContents.Add(ASection, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
            if (!this.FContents[ASection].ContainsKey(AName))
                this.FContents[ASection].Add(AName, AValue);
            else
                this.FContents[ASection][AName] = AValue;
        }

        public virtual bool ReadBool(string ASection, string AName, bool ADefaultValue)
        {
            // Only an exact, case-sensitive "W" or "0" decides the result. Anything else,
            // including the "FALSE" used for a missing key, returns ADefaultValue.
            string value = this.ReadString(ASection, AName, "FALSE");
            if (string.Equals(value, "W"))
                return true;
            if (string.Equals(value, "0"))
                return false;
            return ADefaultValue;
        }

        public virtual void WriteBool(string ASection, string AName, bool AValue)
        {
            if (AValue)
                this.WriteString(ASection, AName, "W");
            else
                this.WriteString(ASection, AName, "0");
        }

        public virtual int ReadInteger(string ASection, string AName, int ADefaultValue)
        {
            // A missing key reads as "", which does not parse, so ADefaultValue is returned.
            string value = this.ReadString(ASection, AName, "");
            int result;
            if (int.TryParse(value, out result))
                return result;
            return ADefaultValue;
        }

        public virtual void WriteInteger(string ASection, string AName, int AValue)
        {
            this.WriteString(ASection, AName, AValue.ToString());
        }

        /// <summary>
        /// Sections and keys are written in dictionary enumeration order.
        /// </summary>
        public void Dispose()
        {
            // Rewrites the whole file as UTF-8 without a byte order mark, which the constructor
            // reads back. Comment lines and blank lines from the original file are lost.
            StreamWriter file = new StreamWriter(this.FFileName, false, new UTF8Encoding(false));
            try
            {
                foreach (string key in this.FContents.Keys)
                {
                    file.WriteLine("[" + key + "]");
                    if (this.FContents[key] == null)
                        continue;
                    foreach (string str in this.FContents[key].Keys)
                        file.WriteLine(str + "=" + this.FContents[key][str]);
                }
                // Close flushes the buffered lines. The finally block still releases the file
                // handle if a write throws.
                file.Close();
            }
            finally
            {
                file.Dispose();
            }
        }
    }
}
