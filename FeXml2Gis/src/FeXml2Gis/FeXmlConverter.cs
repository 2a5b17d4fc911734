/*
 * Turns FleetEngine input and output XML into GIS files for jobs and routes and is exposed to COM
 * through IFeXmlConverter. One pair of overloads takes XML text and the other takes file paths;
 * the shorter overload of each pair passes empty file names, which become "Jobs" and "Routes".
 * Each call checks its arguments and maps the caller's format to the TeldeRix.Network one. It then
 * deserializes the output XML (and the input XML only when jobs are requested) and requires a
 * result with coordinate information. A jobs table needs dynamic nodes from a RoutesLayer before
 * its JobLayer is built, and is written before the routes table.
 */
using System;
using System.Collections.Generic;
using TeldeRix;
using TeldeRix.Network;
using TeldeRix.Plugins;
using FleetEngine;
using System.Runtime.InteropServices;

namespace FeXml2Gis
{
    /// <summary>
    /// The Guid fixes the class identity that COM clients create the object by, and ComVisible
    /// exposes the class through COM interop.
    /// </summary>
    [Guid("bb82db41-5123-4eac-8f1c-595f79419db1"), ComVisible(true)]
    public class FeXmlConverter : IFeXmlConverter
    {
        /// <summary>
        /// COM activation needs a public parameterless constructor, so this one stays even though
        /// it does nothing.
        /// </summary>
        public FeXmlConverter()
        {
        }

        /// <summary>
        /// Maps each caller-facing format member to the native enum member of the same name. Any
        /// value not listed throws instead of falling back to a default.
        /// </summary>
        private static TeldeRix.Network.TGISFormat TGISFormatToNative(TGISFormat aFormat)
        {
            switch(aFormat)
            {
                case TGISFormat.gfMIF: return TeldeRix.Network.TGISFormat.gfMIF;
                case TGISFormat.gfDBF: return TeldeRix.Network.TGISFormat.gfDBF;
                case TGISFormat.gfSHP: return TeldeRix.Network.TGISFormat.gfSHP;
                case TGISFormat.gfCSV: return TeldeRix.Network.TGISFormat.gfCSV;
                case TGISFormat.gfArray: return TeldeRix.Network.TGISFormat.gfArray;
                case TGISFormat.gfMITAB: return TeldeRix.Network.TGISFormat.gfMITAB;
                case TGISFormat.gfGML2: return TeldeRix.Network.TGISFormat.gfGML2;
                case TGISFormat.gfKML2: return TeldeRix.Network.TGISFormat.gfKML2;
                default: throw new System.Exception("Invalid format " + aFormat.ToString());
            }
        }

        public void CreateGISFromString(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXml, string aOutputXml, string aOutputPath, TGISFormat aGISFormat)
        {
            // The empty names are replaced with "Jobs" and "Routes" in the full overload.
            CreateGISFromString(aCreateJobsTable, aCreateRoutesTable, aInputXml, aOutputXml, aOutputPath, aGISFormat, "", "");
        }

        public void CreateGISFromString(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXml, string aOutputXml, string aOutputPath, TGISFormat aGISFormat, string aJobsFileName, string aRoutesFileName)
        {
            FleetEngineInput XmlInput = null;

            // The format is converted before the XML arguments are checked, so an invalid format
            // is reported ahead of empty XML.
            TeldeRix.Network.TGISFormat GISFormat = TGISFormatToNative(aGISFormat);
            if (string.IsNullOrEmpty(aInputXml))
            {
                throw new ArgumentException("aInputXml cannot be empty");
            }
            if (string.IsNullOrEmpty(aOutputXml))
            {
                throw new ArgumentException("aOutputXml cannot be empty");
            }

            // Trim lets names made only of whitespace fall back to the default as well.
            if (aJobsFileName.Trim() == string.Empty)
            {
                aJobsFileName = "Jobs";
            }

            if (aRoutesFileName.Trim() == string.Empty)
            {
                aRoutesFileName = "Routes";
            }


            // The input XML is parsed only for the jobs table; otherwise XmlInput stays null, yet
            // aInputXml must still be non-empty to pass the check above.
            if (aCreateJobsTable)
            {
                XmlInput = TeldeRix.Utils.DeserializeFromString<FleetEngineInput>(aInputXml);
            }

            FleetEngineOutput XmlOutput = TeldeRix.Utils.DeserializeFromString<FleetEngineOutput>(aOutputXml);
            // Both checks run before any layer is built; GISWriterWrapper takes its coordinate
            // system, EPSG code and PRJ from CoordinateInformation.
            if (XmlOutput.Result == null)
            {
                throw new FEException("Output file does not contain a solution");
            }
            if (XmlOutput.Result.CoordinateInformation == null)
            {
                throw new FEException("No coordinate information found in output xml");
            }

            // The job layer needs dynamic nodes computed from the routes, so a RoutesLayer is
            // built here even when no routes table is requested; this instance is never written.
            if (aCreateJobsTable)
            {
                RoutesLayer lRouteLayer = new RoutesLayer(XmlOutput, GISFormat, aOutputPath, aRoutesFileName);
                List<DynamicNode> lDynamicNodes = lRouteLayer.GenerateDynamicNodes();

                JobLayer lJobLayer = new JobLayer(XmlInput, XmlOutput, lDynamicNodes, GISFormat, aOutputPath, aJobsFileName);
                lJobLayer.Write();
            }

            // The routes table is written by a fresh RoutesLayer, so with both flags set two
            // RoutesLayer objects are built from the same output.
            if (aCreateRoutesTable)
            {
                RoutesLayer lRouteLayer = new RoutesLayer(XmlOutput, GISFormat, aOutputPath, aRoutesFileName);
                lRouteLayer.Write();
            }
        }

        public void CreateGIS(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXmlPath, string aOutputXmlPath, string aOutputPath, TGISFormat aGISFormat)
        {
            CreateGIS(aCreateJobsTable, aCreateRoutesTable, aInputXmlPath, aOutputXmlPath, aOutputPath, aGISFormat, "", "");
        }

        /// <summary>
        /// Unlike the string variant, this one turns a null aOutputPath into "" before the layers
        /// receive it.
        /// </summary>
        public void CreateGIS(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXmlPath, string aOutputXmlPath, string aOutputPath, TGISFormat aGISFormat, string aJobsFileName, string aRoutesFileName)
        {
            if (string.IsNullOrEmpty(aInputXmlPath))
            {
                throw new ArgumentException("aInputXmlPath cannot be empty");
            }
            if (string.IsNullOrEmpty(aOutputXmlPath))
            {
                throw new ArgumentException("aOutputXmlPath cannot be empty");
            }
            
            if (aOutputPath == null)
            {
                aOutputPath = "";
            }

            if (aJobsFileName.Trim() == string.Empty) 
            {
                aJobsFileName = "Jobs";
            }

            if (aRoutesFileName.Trim() == string.Empty)
            {
                aRoutesFileName = "Routes";
            }

            FleetEngineInput XmlInput = null;
            // Here the format is converted only after the argument checks, so empty paths are
            // reported first.
            TeldeRix.Network.TGISFormat GISFormat = TGISFormatToNative(aGISFormat);

            if (aCreateJobsTable)
            {
                XmlInput = TeldeRix.Utils.DeserializeFromFile<FleetEngineInput>(aInputXmlPath);
            }
            
            // The output file is always read, while the input file is read only when the jobs
            // table is requested.
            FleetEngineOutput XmlOutput = TeldeRix.Utils.DeserializeFromFile<FleetEngineOutput>(aOutputXmlPath);

            if (XmlOutput.Result == null)
            {
                throw new FEException("Output file does not contain a solution");
            }
            if (XmlOutput.Result.CoordinateInformation == null)
            {
                // The message includes the output path so the caller can tell which file lacked
                // coordinates.
                throw new FEException("No coordinate information found in the file " + aOutputXmlPath);
            }

            // As in the string variant, dynamic nodes from a RoutesLayer must exist before the
            // JobLayer is created and written.
            if (aCreateJobsTable)
            {
                RoutesLayer lRouteLayer = new RoutesLayer(XmlOutput, GISFormat, aOutputPath, aRoutesFileName);
                List<DynamicNode> lDynamicNodes = lRouteLayer.GenerateDynamicNodes();

                JobLayer lJobLayer = new JobLayer(XmlInput, XmlOutput, lDynamicNodes, GISFormat, aOutputPath, aJobsFileName);
                lJobLayer.Write();
            }

            if (aCreateRoutesTable)
            {
                RoutesLayer lRouteLayer = new RoutesLayer(XmlOutput, GISFormat, aOutputPath, aRoutesFileName);
                lRouteLayer.Write();
            }
        }
   }
}
