using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// BGI Import IO Class
    /// </summary>
    public class BGIImportIO
    {
        #region Public Methods

        /// <summary>
        /// Expand DXF Blocks
        /// </summary>
        public bool DxfExpandBlocks
        {
            get;
            set;
        }

        /// <summary>
        /// Expand DXF Texts
        /// </summary>
        public bool DxfImportText
        {
            get;
            set;
        }

        /// <summary>
        /// Read values from register
        /// </summary>
        public void Read()
        {
            // Both DXF options default to on when nothing is stored.
            DxfExpandBlocks = RegistryMgr.GetValue<bool>(RegKey, RegDxfExpandBlocksEnt, true);
            DxfImportText = RegistryMgr.GetValue<bool>(RegKey, RegDxfImportTextEnt, true);
        }

        /// <summary>
        /// write values to register
        /// </summary>
        public void Write()
        {
            // The literal true here must match the fallback in Read.
            RegistryMgr.SetValue<bool>(RegKey, RegDxfExpandBlocksEnt, DxfExpandBlocks, true);
            RegistryMgr.SetValue<bool>(RegKey, RegDxfImportTextEnt, DxfImportText, true);
        }
        #endregion

        #region Private Member Variables
        //IMPORTANT---------------------------
        //Please also check for Composite File Section
        private const string RegKey = "Settings\\BGIImport";
        /// <summary>
        /// These names are the stored value names under Settings\BGIImport.
        /// </summary>
        private const string RegDxfExpandBlocksEnt = "DxfExpandBlocks";
        private const string RegDxfImportTextEnt = "DxfImportText";
        #endregion
    }
}
