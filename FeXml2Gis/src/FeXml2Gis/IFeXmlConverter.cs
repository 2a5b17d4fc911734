/*
 * Declares the COM-visible conversion contract: overloads take the input and output plans either
 * as file paths or as XML text, plus layer flags, a target folder, a GIS format and optional layer
 * file names.
 */
using System.Runtime.InteropServices;
using TeldeRix.Network;

namespace TeldeRix.Plugins
{
    /// <summary>
    /// COM has no overloading, so overloads exported to COM get decorated names.
    /// </summary>
    [ComVisible(true)]
    public interface IFeXmlConverter
    {
        void CreateGIS(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXmlPath, string aOutputXmlPath, string aOutputPath, TGISFormat aGISFormat);
        void CreateGIS(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXmlPath, string aOutputXmlPath, string aOutputPath, TGISFormat aGISFormat, string aJobsFileName, string aRoutesFileName);
        void CreateGISFromString(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXml, string aOutputXml, string aOutputPath, TGISFormat aGISFormat);
        void CreateGISFromString(bool aCreateJobsTable, bool aCreateRoutesTable, string aInputXml, string aOutputXml, string aOutputPath, TGISFormat aGISFormat, string aJobsFileName, string aRoutesFileName);
    }
}
