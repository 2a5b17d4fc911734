/*
 * Collects the input and output XML paths, target folder, format, layer choices and file names,
 * and passes them to FeXmlConverter.CreateGIS in a single call. The browse buttons only fill text
 * boxes and nothing is validated beforehand, so empty or bad paths show up as exceptions from the
 * converter.
 */
using System;
using System.Windows.Forms;
using FeXml2Gis;
using TeldeRix.Network;

namespace FleetEngine
{
    /// <summary>
    /// Turns a plan (input and output XML) into Jobs and Routes GIS layers.
    /// </summary>
    public partial class frmFeXml2Gis : Form
    {
        public frmFeXml2Gis()
        {
            InitializeComponent();
            // The items are boxed TGISFormat values, which btnConvert_Click casts back from
            // SelectedItem; an item of any other type would make that cast throw.
            cbFormat.Items.AddRange(new object[] { TGISFormat.gfMIF, TGISFormat.gfDBF, TGISFormat.gfSHP, TGISFormat.gfCSV,
                TGISFormat.gfArray, TGISFormat.gfMITAB, TGISFormat.gfGML2, TGISFormat.gfKML2 });
            // Preselecting index 0 (gfMIF) keeps SelectedItem non-null for the cast in
            // btnConvert_Click.
            cbFormat.SelectedIndex = 0;
        }

        private void btnBrowseInput_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                tbInputXml.Text = openFileDialog1.FileName;
        }

        private void btnBrowseOutput_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                tbOutputXml.Text = openFileDialog1.FileName;
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                tbOutputFolder.Text = folderBrowserDialog1.SelectedPath;
        }

        /// <summary>
        /// Errors reach Program's ThreadException handler, which shows them.
        /// </summary>
        private void btnConvert_Click(object sender, EventArgs e)
        {
            lblStatus.Text = "Converting...";
            Cursor = Cursors.WaitCursor;
            try
            {
                new FeXmlConverter().CreateGIS(cbJobs.Checked, cbRoutes.Checked, tbInputXml.Text, tbOutputXml.Text, tbOutputFolder.Text,
                    (TGISFormat)cbFormat.SelectedItem, tbJobsFileName.Text, tbRoutesFileName.Text);
                lblStatus.Text = "Done";
            }
            finally
            {
                // If CreateGIS throws, "Done" was never set, so the status is cleared instead of
                // staying at "Converting..."; the exception still propagates once the cursor is
                // restored.
                if (lblStatus.Text != "Done") lblStatus.Text = "";
                Cursor = Cursors.Default;
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (frmAbout about = new frmAbout("FeXml2Gis"))
                about.ShowDialog(this);
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            VersionInfo.UIVersionCheck();
        }
    }
}
