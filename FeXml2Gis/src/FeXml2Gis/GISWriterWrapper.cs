/*
 * Wraps a TeldeRix TGISWrite writer chosen by format and sets its codepage, coordinate system and
 * file name from the FleetEngine output. Field definitions are collected with AddField and handed
 * to the writer in one go by StartHeader, so every AddField call must come before StartHeader. The
 * point, line, object and section calls pass straight through, and Dispose closes the writer.
 */
using System;
using System.Linq;
using System.Text;
using TeldeRix.Network;
using FleetEngine;

namespace FeXml2Gis
{
    internal class GISWriterWrapper : IDisposable
    {
        private TeldeRix.Network.TGISFormat gisFormat;
        TGISWrite _writer;
        FieldDescriptors _fieldDescriptors;
        private bool disposed = false;

        /// <summary>
        /// The MITAB writer is looked up by name in the telderix.giswriter assembly; Type.GetType
        /// returns null when that type cannot be found, which becomes the "not supported"
        /// exception. Any format not matched below, gfMIF included, gets a MIF writer.
        /// </summary>
        private static TGISWrite GetGISObject(TeldeRix.Network.TGISFormat Inp)
        {
            if (Inp == TeldeRix.Network.TGISFormat.gfMITAB)
            {
                Type typeByName = Type.GetType("TeldeRix.Network.TGISWriteMITAB, telderix.giswriter");
                if (typeByName == null)
                    throw new Exception("gfMITAB is not supported");
                else
                    return (TGISWrite)Activator.CreateInstance(typeByName);
            }
            if (Inp == TeldeRix.Network.TGISFormat.gfGML2)
                return new TGISWriteGML2();
            if (Inp == TeldeRix.Network.TGISFormat.gfKML2)
                return new TGISWriteKML2();
            if (Inp == TeldeRix.Network.TGISFormat.gfArray)
                return new TGISWriteArray();
            if (Inp == TeldeRix.Network.TGISFormat.gfSHP)
                return new TGISWriteSHP();
            if (Inp == TeldeRix.Network.TGISFormat.gfCSV)
                return new TGISWriteCSV();
            if (Inp == TeldeRix.Network.TGISFormat.gfDBF)
                return new TGISWriteDBF();
            else
                return new TGISWriteMIF();
        }

        public GISWriterWrapper(
            TeldeRix.Network.TGISFormat gisFormat,
            FleetEngineOutputResultCoordinateInformation aCoordinateInformation,
            string aFileName)
        {
            this.gisFormat = gisFormat;
            _writer = GetGISObject(gisFormat);
            _fieldDescriptors = new FieldDescriptors();
            // Text is encoded with the process default encoding, not a codepage taken from the
            // XML.
            _writer.Codepage = Encoding.Default;
            _writer.CoordSys = aCoordinateInformation.CoordSys;
            _writer.epsg = aCoordinateInformation.EPSG;
            _writer.PRJ = aCoordinateInformation.PRJ;
            _writer.FileName = aFileName;
        }

        /// <summary>
        /// The header receives the field count and every field collected so far; fields added after
        /// this call are not written to it.
        /// </summary>
        internal void StartHeader(TObjectTypes aObjectTypes)
        {
            _writer.StartHeader(_fieldDescriptors.Items.Count, aObjectTypes);
            foreach (FieldDescriptor fd in _fieldDescriptors.Items)
                _writer.AddField(fd.Name, fd.Type, fd.Width, fd.Decimals);
        }

        /// <summary>
        /// Width and Decimals default to 0 and are only stored here until StartHeader passes them
        /// to the writer.
        /// </summary>
        internal void AddField(string Name, TGISField Type, byte Width = 0, byte Decimals = 0)
        {
            _fieldDescriptors.Add(Name, Type, Width, Decimals);
        }
 
        /// <summary>
        /// The disposed flag turns repeated Dispose calls into no-ops, so the writer is closed only
        /// once.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                _writer.Close();
                disposed = true;
            }
        }

        internal void AddPoint(double X, double Y, string Attrib)
        {
            _writer.AddPoint(X, Y, Attrib);
        }

        internal void AddObject(int NumParts, string Attrib)
        {
            _writer.AddObject(NumParts, Attrib);
        }

        internal void AddLine(double X1, double Y1, double X2, double Y2, string Attrib)
        {
            _writer.AddLine(X1, Y1, X2, Y2, Attrib);
        }

        /// <summary>
        /// The points are passed by ref, so the writer's AddSection may change the caller's array.
        /// </summary>
        internal void AddSection(int Index, ref TFloatPointArrayEx aPoints)
        {
            _writer.AddSection(Index, ref aPoints);
        }

        internal void AddSection2(int Index, double X1, double Y1, double X2, double Y2)
        {
            _writer.AddSection2(Index, X1, Y1, X2, Y2);
        }
    }
}
