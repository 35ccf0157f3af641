using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断データ
    /// </summary>
    /// <remarks>
    /// A worked-out cross section with the build forms it was made from.
    /// </remarks>
    public class XSectionData
    {
        public XSectionData(XSection xSection)
        {
            this.XSection = xSection;
            this.BuildForm = (xSection.BuildForm != null) ? xSection.BuildForm : new List<DbBuildForm>();
        }

        /// <summary>
        /// 横断面
        /// </summary>
        public XSection XSection { get; private set; }

        /// <summary>
        /// 形状リスト
        /// </summary>
        public List<DbBuildForm> BuildForm { get; private set; }
    }
}
