using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面セット
    /// </summary>
    /// <remarks>
    /// The cross-section set of the selected alignment (DataCenter.XSections).
    /// </remarks>
    public class XSections
    {
        public XSections(DbXSections dbXSections)
        {
            this.DbXSections = dbXSections;
        }

        /// <summary>
        /// DB情報
        /// </summary>
        public DbXSections DbXSections { get; private set; }

        /// <summary>
        /// 主キー
        /// </summary>
        public int XSectionsID { get { return this.DbXSections.XSectionsID; } }

        /// <summary>
        /// 線形ID
        /// </summary>
        public int AlignmentID { get { return this.DbXSections.AlignmentID; } }

        /// <summary>
        /// 縦断ID
        /// </summary>
        public int? VerticalID { get { return this.DbXSections.VerticalID; } }
    }
}
