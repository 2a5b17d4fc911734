// Stand-in for the mitab library's .NET binding (telderix.mitab): only the members this product
// names. The MapInfo TAB files are written for real by GDAL's "MapInfo File" driver (libgdal.so.32).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace telderix.mitab
{
    public enum Justification { Left, Center, Right }

    public enum LineSpacing { Single, OneAndHalf, Double }

    public delegate IntPtr mitab_c_open_delegate(string filename);
    public delegate IntPtr mitab_c_create_feature_delegate(IntPtr handle, int feature_type);
    public delegate void mitab_c_set_field_delegate(IntPtr feature, int field_index, string field_value);
    public delegate IntPtr _mitab_c_get_field_name_delegate(IntPtr handle, int field);
    public delegate double mitab_c_get_field_as_double_delegate(IntPtr feature, int field);
    public delegate IntPtr _mitab_c_get_mif_coordsys_delegate(IntPtr dataset);
    public delegate IntPtr mitab_c_get_projinfo_delegate(IntPtr dataset);
    public delegate int mitab_c_get_parts_delegate(IntPtr feature);
    public delegate double mitab_c_get_vertex_y_delegate(IntPtr feature, int part, int vertex);
    public delegate int mitab_c_get_text_bgcolor_delegate(IntPtr feature);
    public delegate double mitab_c_get_text_width_delegate(IntPtr feature);
    public delegate double mitab_c_get_text_angle_delegate(IntPtr feature);

    public static class MiApi
    {
        public const int TABFC_Point = 1, TABFC_Polyline = 5, TABFC_Region = 7;
        public const int TABFT_Char = 1, TABFT_Integer = 2, TABFT_SmallInt = 3, TABFT_Decimal = 4,
            TABFT_Float = 5, TABFT_Date = 6, TABFT_Logical = 7, TABFT_Time = 8, TABFT_DateTime = 9;

        const string Gdal = "libgdal.so.32";
        [DllImport(Gdal)] static extern void OGRRegisterAll();
        [DllImport(Gdal)] static extern IntPtr OGRGetDriverByName(string name);
        [DllImport(Gdal)] static extern IntPtr OGR_Dr_CreateDataSource(IntPtr driver, string name, IntPtr options);
        [DllImport(Gdal)] static extern IntPtr OSRNewSpatialReference(string wkt);
        [DllImport(Gdal)] static extern int OSRImportFromMICoordSys(IntPtr srs, string coordsys);
        [DllImport(Gdal)] static extern IntPtr OGR_DS_CreateLayer(IntPtr ds, string name, IntPtr srs, int type, IntPtr options);
        [DllImport(Gdal)] static extern void OGR_DS_Destroy(IntPtr ds);
        [DllImport(Gdal)] static extern IntPtr OGR_Fld_Create(string name, int type);
        [DllImport(Gdal)] static extern void OGR_Fld_SetWidth(IntPtr field, int width);
        [DllImport(Gdal)] static extern void OGR_Fld_SetPrecision(IntPtr field, int precision);
        [DllImport(Gdal)] static extern void OGR_Fld_Destroy(IntPtr field);
        [DllImport(Gdal)] static extern int OGR_L_CreateField(IntPtr layer, IntPtr field, int approx);
        [DllImport(Gdal)] static extern IntPtr OGR_L_GetLayerDefn(IntPtr layer);
        [DllImport(Gdal)] static extern int OGR_L_CreateFeature(IntPtr layer, IntPtr feature);
        [DllImport(Gdal)] static extern IntPtr OGR_F_Create(IntPtr defn);
        [DllImport(Gdal)] static extern void OGR_F_Destroy(IntPtr feature);
        [DllImport(Gdal)] static extern void OGR_F_SetFieldString(IntPtr feature, int field, string value);
        [DllImport(Gdal)] static extern int OGR_F_SetGeometryDirectly(IntPtr feature, IntPtr geometry);
        [DllImport(Gdal)] static extern IntPtr OGR_G_CreateGeometry(int type);
        [DllImport(Gdal)] static extern void OGR_G_AddPoint_2D(IntPtr geometry, double x, double y);
        [DllImport(Gdal)] static extern int OGR_G_AddGeometryDirectly(IntPtr geometry, IntPtr part);
        [DllImport(Gdal)] static extern void OGR_G_CloseRings(IntPtr geometry);

        class Dataset { public IntPtr Ds, Layer; public int Fields; }
        class Feature { public int Type; public IntPtr Geometry; }
        static readonly Dictionary<IntPtr, Dataset> Datasets = new Dictionary<IntPtr, Dataset>();
        static readonly Dictionary<IntPtr, Feature> Features = new Dictionary<IntPtr, Feature>();

        public static int mitab_c_getlibversion()
        {
            OGRRegisterAll();
            return 1007000;
        }

        /// <summary>
        /// This stub ignores the four bounds and mif_or_tab, and creates a TAB layer through GDAL's
        /// MapInfo driver. The mitab library instead sets the given bounds when any of them is
        /// non-zero, and writes a MIF file when "mif" is requested.
        /// </summary>
        public static IntPtr mitab_c_create(string filename, string mif_or_tab, string mif_projection,
            double north, double south, double east, double west)
        {
            OGRRegisterAll();
            IntPtr ds = OGR_Dr_CreateDataSource(OGRGetDriverByName("MapInfo File"), filename, IntPtr.Zero);
            if (ds == IntPtr.Zero)
                return IntPtr.Zero;
            IntPtr srs = OSRNewSpatialReference(null);
            if (string.IsNullOrEmpty(mif_projection) || OSRImportFromMICoordSys(srs, mif_projection) != 0)
                srs = IntPtr.Zero;
            string name = System.IO.Path.GetFileNameWithoutExtension(filename);
            Datasets[ds] = new Dataset { Ds = ds, Layer = OGR_DS_CreateLayer(ds, name, srs, 0, IntPtr.Zero) };
            return ds;
        }

        /// <summary>
        /// This stub ignores the indexed flag. The mitab library builds an index for a field added
        /// with a non-zero indexed value.
        /// </summary>
        public static int mitab_c_add_field(IntPtr handle, string field_name, int field_type, int width,
            int precision, int indexed, int unique)
        {
            Dataset d = Datasets[handle];
            int ogrType = field_type == TABFT_Integer || field_type == TABFT_SmallInt ? 0
                : field_type == TABFT_Float || field_type == TABFT_Decimal ? 2
                : field_type == TABFT_Date ? 9 : field_type == TABFT_Time ? 10
                : field_type == TABFT_DateTime ? 11 : 4;
            IntPtr field = OGR_Fld_Create(field_name, ogrType);
            OGR_Fld_SetWidth(field, width);
            OGR_Fld_SetPrecision(field, precision);
            int err = OGR_L_CreateField(d.Layer, field, 1);
            OGR_Fld_Destroy(field);
            return err == 0 ? d.Fields++ : -1;
        }

        public static IntPtr mitab_c_create_feature(IntPtr handle, int feature_type)
        {
            IntPtr f = OGR_F_Create(OGR_L_GetLayerDefn(Datasets[handle].Layer));
            Features[f] = new Feature { Type = feature_type };
            return f;
        }

        public static void mitab_c_set_points(IntPtr feature, int part, int vertex_count, double[] x, double[] y)
        {
            Feature f = Features[feature];
            // Points stand alone; polyline parts gather in a multi-line, region rings in a polygon.
            int partType = f.Type == TABFC_Point ? 1 : f.Type == TABFC_Region ? 101 : 2;
            IntPtr g = OGR_G_CreateGeometry(partType);
            for (int i = 0; i < vertex_count; i++)
                OGR_G_AddPoint_2D(g, x[i], y[i]);
            if (f.Type == TABFC_Point)
            {
                f.Geometry = g;
                return;
            }
            if (f.Geometry == IntPtr.Zero)
                f.Geometry = OGR_G_CreateGeometry(f.Type == TABFC_Region ? 3 : 5);
            OGR_G_AddGeometryDirectly(f.Geometry, g);
            if (f.Type == TABFC_Region)
                OGR_G_CloseRings(f.Geometry);
        }

        public static void mitab_c_set_field(IntPtr feature, int field_index, string field_value)
        {
            OGR_F_SetFieldString(feature, field_index, field_value);
        }

        public static int mitab_c_write_feature(IntPtr handle, IntPtr feature)
        {
            Feature f = Features[feature];
            if (f.Geometry != IntPtr.Zero)
                OGR_F_SetGeometryDirectly(feature, f.Geometry);
            f.Geometry = IntPtr.Zero;
            return OGR_L_CreateFeature(Datasets[handle].Layer, feature) == 0 ? 1 : 0;
        }

        public static void mitab_c_destroy_feature(IntPtr feature)
        {
            Features.Remove(feature);
            OGR_F_Destroy(feature);
        }

        public static void mitab_c_close(IntPtr handle)
        {
            Datasets.Remove(handle);
            OGR_DS_Destroy(handle);
        }
    }
}
