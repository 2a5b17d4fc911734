/*
 * Drives the frmFeXml2Gis window as a user would. The test fills in the two XML paths and the
 * output folder, picks the SHP format, names the routes layer "Legs" and clicks Convert. It then
 * checks the status label and that both layers were written as full shapefile sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FleetEngine;
using Xunit;

namespace Tests
{
    public class FormTests
    {
        /// <summary>
        /// Searches all nested controls by name. Single throws if no control, or more than one, has
        /// that name.
        /// </summary>
        public static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Fact]
        public void FeXml2GisWindowConvertsThePlan()
        {
            string dir = GisFiles.TempDir();
            using (var form = new frmFeXml2Gis())
            {
                form.Show();
                Find<TextBox>(form, "tbInputXml").Text = ConverterTests.Data("plan-input.xml");
                Find<TextBox>(form, "tbOutputXml").Text = ConverterTests.Data("plan-output.xml");
                Find<TextBox>(form, "tbOutputFolder").Text = dir;
                Find<ComboBox>(form, "cbFormat").SelectedItem = TeldeRix.Network.TGISFormat.gfSHP;
                Find<TextBox>(form, "tbRoutesFileName").Text = "Legs";
                Find<Button>(form, "btnConvert").PerformClick();
                Assert.Equal("Done", Find<Label>(form, "lblStatus").Text);
            }
            // The ordinal sort puts upper-case ".DBF" before the lower-case extensions, which
            // matches the expected order.
            Assert.Equal(new[] { "Jobs.DBF", "Jobs.prj", "Jobs.shp", "Jobs.shx", "Legs.DBF", "Legs.prj", "Legs.shp", "Legs.shx" },
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
