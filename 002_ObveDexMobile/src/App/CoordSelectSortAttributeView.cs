/*
 * Lets the user choose which coordinate types to include, shown as on/off rows plus a selection
 * row for stakeout filtering. Initialize builds the rows once, and some rows are added to ViewList
 * only when the matching app packages are installed. OnInitialzeView reads a SortItemData for
 * SearchPointType and copies its use and enable flags into the rows. WriteParameter copies the row
 * values back and saves them under the same SearchPointType, so OnInitialzeView must run first.
 * VisibleUseStakeoutType decides whether the stakeout row is shown and whether its value is read
 * or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標データ一覧のソート種別を選択するビューです。
    /// </summary>
    /// <seealso cref="../Common/BaseView.cs" />
    /// <seealso cref="CoordSelectModule.cs" />
    public class CoordSelectSortAttributeView : BaseView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordSelectSortAttributeView"/> class.
        /// </summary>
        private CoordSelectSortAttributeView()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordSelectSortAttributeView"/> class.
        /// （IDによって初期化されました。）
        /// </summary>
        /// <param name="dataCenter">The Data center.</param>
        public CoordSelectSortAttributeView(DataCenter dataCenter)
        {
            // The rows are built before DataCenter is stored; Initialize does not use the data
            // center it is given.
            Initialize(dataCenter);
            DataCenter = dataCenter;
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="dataCenter">The data center.</param>
        private void Initialize(DataCenter dataCenter)
        {
            // Rows are added to ViewList in the order they appear on screen.
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;

            ViewUseCP = new ViewBool();
            // With the GNSS ledger package installed, the CP row uses the design-data label to set
            // it apart from the separate CP GNSS row.
            if (AppPackageTool.CheckPackage(AppPackage.GNSS_Ledger))
            {
                ViewUseCP.TextMain = Resources.CommonCoordType_CP_DesignData;
            }
            else
            {
                ViewUseCP.TextMain = Resources.CommonCoordType_CP;
            }
            ViewList.Add(ViewUseCP);

            // The CP GNSS row is always created, even when it is not added to ViewList, so
            // SetSortItem and WriteParameter can set and read it without null checks.
            ViewUseCP_GNSS = new ViewBool();
            ViewUseCP_GNSS.TextMain = Resources.CommonCoordType_CP_GNSS;
            if (AppPackageTool.CheckPackage(AppPackage.GNSS_Ledger))
            {
                ViewList.Add(ViewUseCP_GNSS);
            } 

            ViewUseBM = new ViewBool();
			ViewUseBM.TextMain = Resources.CommonCoordType_BM;
            ViewList.Add(ViewUseBM);

            ViewUseSS = new ViewBool();
            // The SS row uses the TS label only when both the TS and GNSS basic packages are
            // installed, which is also the case where the separate SS GNSS row is shown.
            if (AppPackageTool.CheckPackage(AppPackage.TSBasic)　&& AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
            {
                ViewUseSS.TextMain = Resources.CommonCoordType_SS_TS;
            }
            else
            {
                ViewUseSS.TextMain = Resources.CommonCoordType_SS;
            }
			ViewList.Add(ViewUseSS);

            // Like the CP GNSS row, the SS GNSS row always exists but is added to ViewList only
            // under that package condition.
            ViewUseSS_GNSS = new ViewBool();
			ViewUseSS_GNSS.TextMain = Resources.CommonCoordType_SS_GNSS;
            if (AppPackageTool.CheckPackage(AppPackage.TSBasic) && AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
            {
                ViewList.Add(ViewUseSS_GNSS);
            }

            ViewUseCC = new ViewBool();
			ViewUseCC.TextMain = Resources.CommonCoordType_CC;
            ViewList.Add(ViewUseCC);

            ViewUseEM = new ViewBool();
			ViewUseEM.TextMain = Resources.CommonCoordType_EM;
            ViewList.Add(ViewUseEM);

            ViewUseUDF = new ViewBool();
			ViewUseUDF.TextMain = Resources.CommonCoordType_UDF;
            ViewList.Add(ViewUseUDF);

            // The stakeout row starts hidden. Only SetSortItem makes it visible, and only when
            // VisibleUseStakeoutType is true.
            ViewUseStakeoutType = new View_UserStakeoutType();
			ViewUseStakeoutType.TextMain = Resources.CommonCoordType_StakeoutList;
            ViewUseStakeoutType.Visible = false;
            ViewList.Add(ViewUseStakeoutType);
        }

        #region <Definition>

        /// <summary>
        /// ソートパラメータ
        /// </summary>
        private SortItemData SortItem { get; set; }
        #region <ProgramLocal>

        /// <summary>
        /// DataCenterのビューモデル化した、クラス
        /// </summary>
        private DataCenter DataCenter { get; set; }

        #endregion

        #region <View>

        /// <summary>
        /// 列選択肢：BM
        /// </summary>
        public ViewBool ViewUseBM { get; private set; }
        /// <summary>
        /// 列選択肢：CC
        /// </summary>
        public ViewBool ViewUseCC { get; private set; }
        /// <summary>
        /// 列選択肢：UDF
        /// </summary>
        public ViewBool ViewUseUDF { get; private set; }
        /// <summary>
        /// 列選択肢：CP
        /// </summary>
        public ViewBool ViewUseCP { get; private set; }
        /// <summary>
        /// 列選択肢：CP_GNSS
        /// </summary>
        public ViewBool ViewUseCP_GNSS { get; private set; }
        /// <summary>
        /// 列選択肢：EM
        /// </summary>
        public ViewBool ViewUseEM { get; private set; }

        /// <summary>
        /// 列選択肢：SS
        /// </summary>
        public ViewBool ViewUseSS { get; private set; }
        /// <summary>
        /// 列選択肢：SS_GNSS
        /// </summary>
        public ViewBool ViewUseSS_GNSS { get; private set; }
        /// <summary>
        /// 列選択肢：UseStakeoutType
        /// </summary>
        public View_UserStakeoutType ViewUseStakeoutType { get; private set; }
        #endregion
        /// <summary>
        /// 偏角の検索条件で検索するのかを判定します。
        /// 座標データ一覧画面で検索条件を表示している場合はTrueを設定します。
        /// 線形計算で点名一覧から値を選択する画面ではCPを表示するが若番の検索するデータにはCPを含まないため、
        /// Falseを設定します。
        /// </summary>
        public CoordSelectModule.Type SearchPointType { get; set; }

        /// <summary>
        /// 旧条件絞込みも選択するを画面に表示するのかを設定します。
        /// </summary>
        public bool VisibleUseStakeoutType { get; set; }
        #endregion

        /// <summary>
        /// 座標データ一覧画面で表示するリボンのタブ項目名
        /// </summary>
        public static string TabName { get { return Resources.DataOperationSortTab_Attribute; } }

        #region <Method>
        #region <BaseView>
        /// <summary>
        /// 表示時のViewDataの設定を行います。
        /// </summary>
        public override void OnInitialzeView()
        {
            // A new SortItemData is read each time the view is shown, so edits that were not
            // written are discarded. VisibleUseStakeoutType and SearchPointType must be set before
            // this runs.
            SortItem = new SortItemData();
            SortItem.ReadSortAttribute(SearchPointType);

            SetSortItem(SortItem);
        }

        /// <summary>
        /// ビューパラメータを実装するソート形式の実装
        /// </summary>
        /// <param name="sortItem"></param>
        private void SetSortItem(SortItemData sortItem)
        {
            // A null sort item leaves every row as it was.
            if (sortItem != null)
            {
                ViewUseBM.Item = sortItem.UseBM;
                ViewUseBM.Enabled = sortItem.EnableBM;
                ViewUseCC.Item = sortItem.UseCC;
                ViewUseCC.Enabled = sortItem.EnableCC;
                // Without the GNSS ledger package, the hidden CP GNSS row copies CP's value and
                // enable state. WriteParameter then saves UseCP_GNSS equal to UseCP.
                if (AppPackageTool.CheckPackage(AppPackage.GNSS_Ledger))
                {
                    ViewUseCP.Item = sortItem.UseCP;
                    ViewUseCP.Enabled = sortItem.EnableCP;
                    ViewUseCP_GNSS.Item = sortItem.UseCP_GNSS;
                    ViewUseCP_GNSS.Enabled = sortItem.EnableCP_GNSS;
                }
                else
                {
                    ViewUseCP.Item = sortItem.UseCP;
                    ViewUseCP.Enabled = sortItem.EnableCP;
                    ViewUseCP_GNSS.Item = sortItem.UseCP;
                    ViewUseCP_GNSS.Enabled = sortItem.EnableCP;
                }
                ViewUseEM.Item = sortItem.UseEM;
                ViewUseEM.Enabled = sortItem.EnableEM;
                // The same mirroring applies to SS: without both packages, the hidden SS GNSS row
                // follows SS.
                if (AppPackageTool.CheckPackage(AppPackage.TSBasic) && AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
                {
                    ViewUseSS.Item = sortItem.UseSS;
                    ViewUseSS.Enabled = sortItem.EnableSS;
                    ViewUseSS_GNSS.Item = sortItem.UseSS_GNSS;
                    ViewUseSS_GNSS.Enabled = sortItem.EnableSS_GNSS;
                }
                else
                {
                    ViewUseSS.Item = sortItem.UseSS;
                    ViewUseSS.Enabled = sortItem.EnableSS;
                    ViewUseSS_GNSS.Item = sortItem.UseSS;
                    ViewUseSS_GNSS.Enabled = sortItem.EnableSS;
                }
                ViewUseUDF.Item = sortItem.UseUDF;
                ViewUseUDF.Enabled = sortItem.EnableUDF;
                // Visibility is only ever switched on here. When the flag is false, the row stays
                // hidden from Initialize and its stored value is not loaded.
                if (VisibleUseStakeoutType)
                {
                    ViewUseStakeoutType.Visible = VisibleUseStakeoutType;
                    ViewUseStakeoutType.Item = sortItem.UseStakeoutType;
                }
            }
        }

        /// <summary>
        /// FormMapを呼び、座標データ一覧画面のMap表示処理を実行します。
        /// </summary>
        /// <returns></returns>
        public bool DoWork()
        {
            // The work is delegated to CoordSelectSortTypeView with this view's data center.
            return CoordSelectSortTypeView.DoWork(DataCenter);
        }
        /// <summary>
        /// 座標データ一覧画面の値をソートパラメータに設定します。
        /// </summary>
        /// <returns></returns>
        public bool WriteParameter()
        {
            // SortItem comes from OnInitialzeView; calling this before the view is initialised
            // would dereference null.
            SortItem.UseBM = ViewUseBM.Item;
            SortItem.UseCC = ViewUseCC.Item;
            SortItem.UseCP = ViewUseCP.Item;
            SortItem.UseCP_GNSS = ViewUseCP_GNSS.Item;
            SortItem.UseEM = ViewUseEM.Item;
            SortItem.UseSS = ViewUseSS.Item;
            SortItem.UseSS_GNSS = ViewUseSS_GNSS.Item;
            SortItem.UseUDF = ViewUseUDF.Item;
            SortItem.UseBM = ViewUseBM.Item;
            // When the stakeout row is not shown, the UseStakeoutType value read earlier is
            // written back unchanged.
            if (VisibleUseStakeoutType)
            {
                SortItem.UseStakeoutType = ViewUseStakeoutType.Item;
            }
            // Saving under the same SearchPointType used for reading keeps settings separate for
            // each search type.
            SortItem.WriteSortAttribute(SearchPointType);
            return true;
        }
        #endregion
        #region <ViewObject>
        /// <summary>
        /// 旧条件
        /// </summary>
        public class View_UserStakeoutType : ViewObject
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="View_UserStakeoutType"/> class.
            /// </summary>
            public View_UserStakeoutType()
            {
                // Four options are listed, and their order here is the order the selection row
                // displays.
                StackList.Add(new SelectItemData(Use_StakeoutType.All, ToString(Use_StakeoutType.All)));
                StackList.Add(new SelectItemData(Use_StakeoutType.StakeoutPointAll, ToString(Use_StakeoutType.StakeoutPointAll)));
                StackList.Add(new SelectItemData(Use_StakeoutType.StakeoutPointMeasured, ToString(Use_StakeoutType.StakeoutPointMeasured)));
                StackList.Add(new SelectItemData(Use_StakeoutType.StakeoutPointNotMeasured, ToString(Use_StakeoutType.StakeoutPointNotMeasured)));
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Gets or sets the item.
            /// </summary>
            /// <value>
            /// The item.
            /// </value>
            public Use_StakeoutType Item
            {
                // The getter casts the selected entry's data back to the enum, so it depends on a
                // selection having been set.
                get { return (Use_StakeoutType)SelectItemData.Data; }
                set
                {
                    // The label is passed along with the value so the displayed text matches the
                    // chosen option.
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// テキストを取得する
            /// </summary>
            /// <returns>テキスト</returns>
            override public string ToString()
            {
                // The text of the current selection is returned, not the type name.
                return SelectItemData.Text;
            }

            /// <summary>
            /// テキストを取得する
            /// </summary>
            /// <param name="sortTyep">旧条件</param>
            /// <returns></returns>
            private static string ToString(Use_StakeoutType sortTyep)
            {
                switch (sortTyep)
                {
                    case Use_StakeoutType.StakeoutPointAll:
                        return Resources.CommonDetail_StakeoutPointAll;
                    case Use_StakeoutType.StakeoutPointMeasured:
                        return Resources.CommonDetail_StakeoutPointMeasured;
                    case Use_StakeoutType.StakeoutPointNotMeasured:
                        return Resources.CommonDetail_StakeoutPointNotMeasured;
                    // All, and any value without its own case, shows the generic "all" label.
                    default:
                        return Resources.CommonDetail_All;
                }
            }
        }
        #endregion
        #endregion
    }
}
