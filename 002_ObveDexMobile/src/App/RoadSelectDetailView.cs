/*
 * Shows the details of one horizontal alignment as name and value rows: its name, input method,
 * start cumulative distance, length, and main and sub station intervals. HorizontalID has to be
 * set before OnInitialzeView runs, because that method looks up the alignment and rebuilds the
 * list on every call.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／道路選択：路線の詳細（平面線形の名前・入力方法・開始累加距離・延長・測点間隔）
    /// </summary>
    public class RoadSelectDetailView : BaseView
    {
        public RoadSelectDetailView(DBConnection dbConnection)
        {
            DBConnection = dbConnection;
            ViewTitle = Properties.Resources.MainMenu_Job_RoadSelect;
            ViewList = new List<BaseViewObject>();
        }

        private DBConnection DBConnection { get; set; }

        /// <summary>
        /// 詳細を表示する路線（平面線形のID）
        /// </summary>
        public int HorizontalID { get; set; }

        public override void OnInitialzeView()
        {
            // The list is replaced first, so a missing connection or an unknown ID shows an empty
            // view rather than the rows of the previous route.
            ViewList = new List<BaseViewObject>();
            DbHorizontal horizontal = (DBConnection != null) ? DbHorizontal.SearchDB(DBConnection, HorizontalID) : null;
            if (horizontal == null)
            {
                return;
            }
            // AddList takes the list by ref, and C# cannot pass a property by ref, so ViewList is
            // read into a local variable first.
            List<BaseViewObject> list = ViewList;
            ListTool.AddList(Properties.Resources.RoadManagerHorizontal_Name, horizontal.Name, ref list);
            ListTool.AddList(Properties.Resources.RoadManagerHorizontal_Method, ViewHorizontalMethod.ToString(horizontal.Method), ref list);
            ListTool.AddList(Properties.Resources.RoadManagerHorizontal_CumulativeDist, horizontal.CumulativeDist, ref list);
            ListTool.AddList(Properties.Resources.RoadManagerHorizontal_Length, horizontal.Length, ref list);
            ListTool.AddList(Properties.Resources.RoadManagerHorizontal_Pitch, horizontal.IntervalMain, ref list);
            ListTool.AddList(Properties.Resources.RoadManagerHorizontal_PitchIntervalSub, horizontal.IntervalSub, ref list);
        }
    }
}
