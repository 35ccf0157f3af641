using ObveDex.Mobile.Common;
using System.IO;
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Import/export parameters.
    /// </summary>
    public class DataExchangePrmIO
    {
        #region Constats
        /// <summary>
        /// Section.
        /// </summary>
        const string RegProjectKey = "Project";
        /// <summary>
        /// Value names under the "Project" key; renaming one orphans the value already stored under
        /// the old name.
        /// </summary>
        const string RegImportPath = "ImportPath";
        const string RegImportPathUSB = "ImportPathUSB";
        const string RegExportPath = "ExportPath";
        const string RegExportPathUSB = "ExportPathUSB";
        #endregion

        /// <summary>
        /// Import Path.
        /// </summary>
        public string PathImport { get; set; }

        /// <summary>
        /// Import usb path.
        /// </summary>
        public string PathImportUSB { get; set; }


        /// <summary>
        /// Export path.
        /// </summary>
        public string PathExport { get; set; }

        /// <summary>
        /// Export Usb path.
        /// </summary>
        public string PathExportUSB { get; set; }

        /// <summary>
        /// Read from storage area.
        /// </summary>
        public void Read()
        {
            // General paths fall back to the application folder from PathDefault, while the USB
            // paths fall back to an empty string.
            this.PathImport = RegistryMgr.GetValue<string>(RegProjectKey, RegImportPath, PathDefault);
            this.PathImportUSB = RegistryMgr.GetValue<string>(RegProjectKey, RegImportPathUSB, string.Empty);

            this.PathExport = RegistryMgr.GetValue<string>(RegProjectKey, RegExportPath, PathDefault);
            this.PathExportUSB = RegistryMgr.GetValue<string>(RegProjectKey, RegExportPathUSB, string.Empty);
        }

        /// <summary>
        /// Write to storage area.
        /// </summary>
        public void Write()
        {
            // All four values are written on every call, including the side that was not changed.
            RegistryMgr.SetValue(RegProjectKey, RegImportPath, this.PathImport);
            RegistryMgr.SetValue(RegProjectKey, RegImportPathUSB, this.PathImportUSB);
            RegistryMgr.SetValue(RegProjectKey, RegExportPath, this.PathExport);
            RegistryMgr.SetValue(RegProjectKey, RegExportPathUSB, this.PathExportUSB);
        }

        /// <summary>
        /// Sets export path.
        /// </summary>
        /// <param name="path">一般パス</param>
        public void SetExportPath(string path)
        {
            // Choosing a general export path clears the USB export path, so only one of the two is
            // held at a time.
            this.PathExport = path;
            this.PathExportUSB = string.Empty;
            this.Write();
        }

        /// <summary>
        /// Sets import path.
        /// </summary>
        /// <param name="path">一般パス</param>
        public void SetImportPath(string path)
        {
            // Choosing a general import path clears the USB import path in the same way before
            // both are saved.
            this.PathImport = path;
            this.PathImportUSB = string.Empty;
            this.Write();
        }


        /// <summary>
        /// Default path
        /// </summary>
        public static string PathDefault
        {
            get
            {
                // Worked out on each access, so it follows whatever ConstantData.AppPath holds at
                // that moment.
                return JobLogic.GetFolderPath(ConstantData.AppPath);
            }
        }
    }
}
