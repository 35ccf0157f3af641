/*
 * Keeps the location of the code list file in a settings store through RegistryMgr under the
 * Settings\CodeList key. Read loads a saved full path and falls back to CodeList.xml in the asset
 * folder when nothing is stored or the file no longer exists. Write rebuilds FullPath from Path
 * and FileName and saves it.
 */
using System.IO;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Document list parameters.
    /// </summary>
    public class CodeListPrmIO
    {
        const string CodeListReg = @"Settings\CodeList";
        const string FullPathReg = "FullPath";

        /// <summary>
        /// Whole path.
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        /// File name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Path.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 記憶領域から読込
        /// 
        /// </summary>
        public void Read()
        {
            // An empty string is the fallback when no value is stored, so a missing entry and a
            // stored empty value both end up with the defaults.
            string fullPath = Mobile.Common.RegistryMgr.GetValue(CodeListReg, FullPathReg, string.Empty);
            if (fullPath == string.Empty)
            {
                this.SetDefaultPrm();
                return;
            }

            // FileInfo splits the saved path so that Path and FileName stay consistent with
            // FullPath; a saved path whose file is gone falls through to the defaults.
            var file = new FileInfo(fullPath);
            if (file.Exists)
            {
                this.FullPath = file.FullName;
                this.Path = file.DirectoryName;
                this.FileName = file.Name;
                return;
            }
            this.SetDefaultPrm();
        }

        private void SetDefaultPrm()
        {
            // The default location is CodeList.xml in the folder Utility.GetAssertFolder returns,
            // with FullPath combined from the two parts.
            this.Path = Utility.GetAssertFolder();

            this.FileName = "CodeList.xml";
            this.FullPath = System.IO.Path.Combine(this.Path, this.FileName);
        }

        /// <summary>
        /// 記憶領域へ書込む
        /// </summary>
        public void Write()
        {
            // FullPath has a private setter while Path and FileName are public, so callers move
            // the file by setting those two and calling Write, which recomputes FullPath here
            // before saving it.
            this.FullPath = System.IO.Path.Combine(this.Path, this.FileName);
            Mobile.Common.RegistryMgr.SetValue(CodeListReg, FullPathReg, this.FullPath);
        }
    }
}
