using ObveDex.Mobile.Common;


namespace ObveDex.Mobile.App
{
    #region *** Class BasicMeasurePrmIO ***
    /// <summary>
    /// Interaction logic for the BasicMeasurePrmIO class which provides functionality 
    /// for basic measure settings
    /// </summary>
    public class BasicMeasurePrmIO
    {
        #region --- Constant ---
        // レジストリキー
        private const string m_Key = "Settings\\BasicMeasure";
        /// <summary>
        /// This is the registry value name; renaming it makes Read return OFF for settings already
        /// saved.
        /// </summary>
        private const string m_OutputType = "OutputType";
        #endregion

        #region --- Public Methods(Property) ---
        /// <summary>
        /// Output Method
        /// </summary>
        public SerialOutputType OutputType { get; set; }
        #endregion

        #region --- Public Methods ---
        /// <summary>
        /// read from config
        /// </summary>
        public void Read()
        {
            // When nothing is stored, the output method is OFF.
            OutputType = RegistryMgr.GetValue<SerialOutputType>(m_Key, m_OutputType, DefaultValue.OutputType);
        }

        /// <summary>
        /// write to config
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue(m_Key, m_OutputType, this.OutputType, DefaultValue.OutputType);
        }
        #endregion
        #region Class DefaultValue
        private class DefaultValue
        {
            /// <summary>
            /// OFF is used both as the read fallback and as the default passed to Write.
            /// </summary>
            public static readonly SerialOutputType OutputType = SerialOutputType.OFF;
        }

        #endregion
    }
    #endregion
}
