/*
 * Holds the product, service and contact constants read by the about box, the service installer
 * and Program, and checks for updates by downloading a per-product version text and comparing it
 * with the built-in version. DownloadVersion feeds CompareVersion, whose numeric code
 * UIVersionCheck turns into a message box.
 */
using System;
using System.Windows.Forms;

namespace FleetEngine
{
    public static class VersionInfo
    {
        public const string sCompanyName = "TeldeRix";
        public const string sCopyrightString = "(c) TeldeRix 2011-2020 ";
        public const string sURL = "www.fleetvendor.example";
        public const string sMailTo = "info@fleetvendor.example";

        public const string sWindowsServiceApplicationName = "FleetEngine";
        /// <summary>
        /// Program queries the service under this name.
        /// </summary>
        public const string sWindowsServiceName = "FleetEngineSvc";
        public const string sWindowsServiceDescription = "Provides fleet optimization capabilities";
        public const string sWindowsServiceDisplayName = "FleetEngine Optimization Service";

        public const string sProductName = "FleetEngine";
        public const string sProductVersion = "1.15r6";

        public const string sBuildString = "1.15r6";
        public const string sAssemblyVersion = "1.15.6";

        /// <summary>
        /// The product name is lower-cased to form the file name, so "FleetEngine" and
        /// "fleetengine" fetch the same text. Any exception, such as a network failure or a null
        /// product throwing on ToLower, is swallowed, and the empty string is returned.
        /// </summary>
        public static string DownloadVersion(string product)
        {
            string appVersion = "";
            try
            {
                System.Net.WebClient Client = new System.Net.WebClient();
                appVersion = Client.DownloadString("http://www.fleetvendor.example/versions/" + product.ToLower() + ".txt");
            }
            catch (Exception)
            {
            }
            return appVersion;
        }

        /// <summary>
        /// Returns 3 when nothing was fetched, 1 on an exact case-sensitive string match and 2
        /// otherwise, so an older or a newer remote version both count as an update. The text is
        /// not trimmed, so a download of "1.15r6" followed by a newline compared with "1.15r6"
        /// gives 2.
        /// </summary>
        public static int CompareVersion(string product, string version)
        {
            string appVersion = DownloadVersion(product);

            if (appVersion == "")
                return 3;
            if (appVersion == version)
                return 1;
            return 2;
        }

        /// <summary>
        /// The download runs synchronously, so the calling UI thread waits until it finishes or
        /// fails. A code outside 1 to 3 shows nothing.
        /// </summary>
        public static void UIVersionCheck()
        {
            switch (CompareVersion(sProductName, sProductVersion))
            {
                case 1:
                    MessageBox.Show("No updates available", "Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 2:
                    MessageBox.Show("Update is available - please contact TeldeRix", "Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 3:
                    MessageBox.Show("Could not determine availability of updates", "Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }
    }
}
