using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理対象
    /// </summary>
    /// <remarks>
    /// One form-control target (controlled item, scope and region) of the cross-section set. A
    /// target made by hand (new FormCtrlTarget()) has no DB record and FormCtrlTargetID 0.
    /// </remarks>
    public class FormCtrlTarget
    {
        public FormCtrlTarget()
        {
            this.DbFormCtrlTarget = new DbFormCtrlTarget();
        }

        public FormCtrlTarget(DbFormCtrlTarget dbFormCtrlTarget)
        {
            this.DbFormCtrlTarget = dbFormCtrlTarget ?? new DbFormCtrlTarget();
        }

        /// <summary>
        /// DB情報
        /// </summary>
        public DbFormCtrlTarget DbFormCtrlTarget { get; private set; }

        /// <summary>
        /// 主キー
        /// </summary>
        public int FormCtrlTargetID { get { return this.DbFormCtrlTarget.FormCtrlTargetID; } }

        /// <summary>
        /// 管理項目
        /// </summary>
        public FormCtrlItemType ControlItem
        {
            get { return this.DbFormCtrlTarget.ControlItem; }
            set { this.DbFormCtrlTarget.ControlItem = value; }
        }

        /// <summary>
        /// 対象範囲名
        /// </summary>
        public string TargetScope { get { return this.DbFormCtrlTarget.TargetScope; } }

        /// <summary>
        /// 対象区域名
        /// </summary>
        public string TargetRegio { get { return this.DbFormCtrlTarget.TargetRegio; } }

        /// <summary>
        /// 横断面セットの全ての管理対象を取得する (無いときはnull)
        /// </summary>
        public static List<FormCtrlTarget> GetFormCtrlTargetListAllFromDB(DBConnection dbConnection, int xSectionsID)
        {
            List<DbFormCtrlTarget> list = DbFormCtrlTarget.GetFormCtrlTargetListAllFromDB(dbConnection, xSectionsID);
            if (list == null)
            {
                return null;
            }
            return list.ConvertAll(input => new FormCtrlTarget(input));
        }
    }
}
