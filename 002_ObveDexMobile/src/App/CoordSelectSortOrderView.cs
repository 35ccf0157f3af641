/*
 * Lets the user pick the sort key (coordinate ID or point name) and the sort direction for the
 * coordinate list. The constructor's mode flag picks the wording: true uses cumulative-distance
 * labels such as start and end, false uses record labels such as new and old. Both selection rows
 * keep the mode, and changing the sort key relabels the direction row through Reinitialize and may
 * raise Invalidate. OnInitialzeView loads the saved order and key from SortItemData, and
 * WriteParameter saves them back, so OnInitialzeView must run first.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標データ一覧のソート種別を選択するビューです。
    /// </summary>
    /// <seealso cref="../Common/BaseView.cs" />
    /// <seealso cref="CoordSelectSortAttributeView.cs" />
    /// <seealso cref="CoordSelectSortColumnView.cs" />
    /// <seealso cref="CoordSelectSortTypeView.cs" />
    public class CoordSelectSortOrderView : BaseReferencePositionView
    {
        /// <summary>
        /// The owner sets this callback, and it is invoked only when it is non-null.
        /// </summary>
        public Action Invalidate;
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordSelectSortOrderView"/> class.
        /// </summary>
        private CoordSelectSortOrderView() 
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordSelectSortOrderView"/> class.
        /// </summary>
        /// <param name="dataCenter">The Data center.</param>
        /// <param name="mode">ReferencePoint:true / Cumulative:false</param>
        public CoordSelectSortOrderView(DataCenter dataCenter,bool mode)
        {
            // The rows are built before DataCenter is stored, and the mode is passed on to both
            // selection rows.
            Initialize(mode);
            DataCenter = dataCenter;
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
        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="mode">The <see cref="bool" />
        /// ReferencePoint:true
        /// Cumulative:false</param>
        private void Initialize(bool mode)
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewSortType = new View_SortType(mode);
            ViewSortType.TextMain = Resources.DataOperationSortTab_Order;
            // The handler is attached before the row is added, so later changes to the sort key
            // always relabel the direction row.
            ViewSortType.SelectedChanged += OnSortTypeChanged;
            ViewList.Add(ViewSortType);

            // The direction row gets the same mode so its labels follow the same wording as the
            // key row.
            ViewSortOrder = new View_SortOrder(mode);
            ViewSortOrder.TextMain = Resources.DataOperationSortOrder_Order;
            ViewList.Add(ViewSortOrder);
        }

         /// <summary>
         /// Keeps the direction labels in step with the chosen sort key, and asks the owner to
         /// redraw only when the selection differs.
         /// </summary>
         private void OnSortTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Both direction entries are relabelled for the current key. For example, in
                // cumulative mode with PointName selected, they read A to Z and Z to A; with
                // CoordID they read start and end.
                ViewSortOrder.Reinitialize(ViewSortType.Item);

                // Invalidate is raised only when SelectItemData.IsSame is false.
                if(!ViewSortType.SelectItemData.IsSame)
                    this.Invalidate?.Invoke();
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a message box so they do not escape the selection event.
                MesBox.ShowUnexpected(ex);
            }
        }

        #region <View>

        /// <summary>
        /// 並び替え条件
        /// </summary>
        public View_SortType ViewSortType { get; set; }
        /// <summary>
        /// 並び替え順序
        /// </summary>
        public View_SortOrder ViewSortOrder { get; set; }
        #endregion

        /// <summary>
        /// 偏角の検索条件で検索するのかを判定します。
        /// JOB設定始・終点画面から呼ばれた場合にdefCodeを設定します。
        /// 座標データ一覧画面で検索条件を表示している場合はnullを設定します。
        /// 線形計算で点名一覧から値を選択する画面ではCPを表示するが若番の検索するデータにはCPを含まないため、
        /// nullを設定します。
        /// </summary>
        public CoordSelectModule.Type SearchPointType { get; set; }

        /// <summary>
        /// 座標データ一覧画面で表示するリボンのタブ項目名
        /// </summary>
        public static string TabName { get { return Resources.DataOperationSortTab_Order; } }
        #endregion

        #region <Method>
        #region <BaseView>
        /// <summary>
        /// 表示時のViewDataの設定を行います。
        /// </summary>
        public override void OnInitialzeView()
        {
            // A new SortItemData is read from saved settings each time the view is shown.
            SortItem = new SortItemData();
            SortItem.ReadSortOrder();

            // The direction is set before the key. The label it gets from its own setter always
            // uses the coordinate ID wording.
            ViewSortOrder.Item = SortItem.SortOrder;
            ViewSortType.Item = SortItem.SortType;
        }

        /// <summary>
        /// FormMapを呼び、ソート種別選択画面のMap表示処理を実行します。
        /// </summary>
        /// <returns></returns>
        public bool DoWork()
        {
            // The work is delegated to CoordSelectSortTypeView with this view's data center.
            return CoordSelectSortTypeView.DoWork(DataCenter);
        }

        /// <summary>
        /// ビューパラメータをソートパラメータに実装する
        /// </summary>
        /// <returns></returns>
        public bool WriteParameter()
        {
            // SortItem must already have been created by OnInitialzeView.
            SortItem.SortOrder = ViewSortOrder.Item;
            SortItem.SortType = ViewSortType.Item;
            SortItem.WriteSortOrder();
            return true;
        }
        #endregion
        #region <ViewObject>

        /// <summary>
        /// Gets the view data.
        /// </summary>
        /// <returns></returns>
        public override void OnGetViewData()
        {
        }
        /// <summary>
        /// 並び順の並び替え条件
        /// </summary>
        public class View_SortType : ViewObject
        {
            /// <summary>
            /// The mode is kept so the Item setter can choose the same wording the constructor
            /// used.
            /// </summary>
            private bool m_Mode;
            /// <summary>
            /// Initializes a new instance of the <see cref="View_SortType"/> class.
            /// </summary>
            public View_SortType(bool mode)
            {
                m_Mode = mode;
                // Only the label for the coordinate ID key differs between modes: record wording
                // when false, cumulative wording when true. Point name looks the same in both.
                if (!mode )
                {
                    StackList.Add(new SelectItemData(Sort_Type.CoordID, ToStringNormal(Sort_Type.CoordID)));
                    StackList.Add(new SelectItemData(Sort_Type.PointName, ToStringNormal(Sort_Type.PointName)));
                }
                else
                {
                    StackList.Add(new SelectItemData(Sort_Type.CoordID, ToStringCumulative(Sort_Type.CoordID)));
                    StackList.Add(new SelectItemData(Sort_Type.PointName, ToStringCumulative(Sort_Type.PointName)));
                }
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Gets or sets the item.
            /// </summary>
            /// <value></value>
            public Sort_Type Item
            {
                // The getter casts the selected entry's data back to Sort_Type.
                get { return (Sort_Type)SelectItemData.Data; }
                set
                {
                    SetData(value, ToString(value, m_Mode));
                }
            }

            /// <summary>
            /// テキストを取得する
            /// </summary>
            /// <returns>テキスト</returns>
            override public string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// テキストを取得する
            /// </summary>
            /// <param name="sortTyep">並び替え条件</param>
            /// <returns></returns>
            private static string ToString(Sort_Type sortTyep, bool mode )
            {
                // A false mode uses record wording; otherwise cumulative wording is used.
                if(!mode)
                    return ToStringNormal(sortTyep);

                return ToStringCumulative(sortTyep);
            }

            private static string ToStringNormal(Sort_Type sortTyep)
            {
                switch (sortTyep)
                {
                    case Sort_Type.PointName:
                        return Resources.DataOperationSortOrder_PointName;
                    // Any key other than PointName falls back to the record label.
                    default:
                        return Resources.DataOperationSortOrderRecord;
                }
            }

            private static string ToStringCumulative(Sort_Type sortTyep)
            {
                switch (sortTyep)
                {
                    case Sort_Type.PointName:
                        return Resources.DataOperationSortOrder_PointName;
                    default:
                        // Any key other than PointName falls back to the cumulative label.
                        return Resources.CommonRoad_Cumulative;
                }
            }
        }
        /// <summary>
        /// 並び順
        /// </summary>
        public class View_SortOrder : ViewObject
        {
            /// <summary>
            /// The mode decides which label set Reinitialize and the Item setter use.
            /// </summary>
            bool m_Mode;
            /// <summary>
            /// Initializes a new instance of the <see cref="View_SortOrder"/> class.
            /// </summary>
            public View_SortOrder(bool mode)
            {
                m_Mode = mode;
                // Both entries start with empty text and get their labels when Item is set or
                // Reinitialize runs. Index 0 is New and index 1 is Old, which Reinitialize relies
                // on.
                StackList.Add(new SelectItemData(Sort_Order.New, string.Empty));
                StackList.Add(new SelectItemData(Sort_Order.Old, string.Empty));
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Gets or sets the item.
            /// </summary>
            /// <value></value>
            public Sort_Order Item
            {
                // The getter casts the selected entry's data back to Sort_Order.
                get { return (Sort_Order)SelectItemData.Data; }
                set
                {
                    // The label is worked out without knowing the current sort key, so it always
                    // uses the coordinate ID wording.
                    SetData(value, ToString(value, m_Mode));
                }
            }

            /// <summary>
            /// テキストを取得する
            /// </summary>
            /// <returns>テキスト</returns>
            override public string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// テキストを取得する
            /// </summary>
            /// <param name="order">並び順</param>
            /// <returns></returns>
            private static string ToString(Sort_Order order,bool mode)
            {
                // The sort key is fixed to CoordID here, so New shows as new or start, and Old
                // shows as old or end.
                if (!mode)
                {
                    return ToStringNormal(order, Sort_Type.CoordID);
                }

                return ToStringCumulative(order, Sort_Type.CoordID);
            }
            

            private static string ToStringNormal(Sort_Order order, Sort_Type sortType)
            {
                switch(sortType)
                {
                    // With point name sorting, New reads A to Z and any other order reads Z to A.
                    case Sort_Type.PointName:
                        switch (order)
                        {
                            case Sort_Order.New:
                                return Resources.DataOperationSortOrder_FromA;
                            default:
                                return Resources.DataOperationSortOrder_FromZ;
                        }

                    // Any other key gives new or old wording.
                    default:
                        switch (order)
                        {
                            case Sort_Order.New:
                                return Resources.DataOperationSortOrder_New;
                            default:
                                return Resources.DataOperationSortOrder_Old;
                        }
                }
            }

            private static string ToStringCumulative(Sort_Order order, Sort_Type sortType)
            {
                switch (sortType)
                {
                    case Sort_Type.PointName:
                        switch (order)
                        {
                            case Sort_Order.New:
                                return Resources.DataOperationSortOrder_FromA;
                            default:
                                return Resources.DataOperationSortOrder_FromZ;
                        }
                    // In cumulative mode, any key other than point name gives start or end
                    // wording, for example Old with CoordID shows end.
                    default:
                        switch (order)
                        {
                            case Sort_Order.New:
                                return Resources.DataOperationSortOrder_Start;
                            default:
                                return Resources.DataOperationSortOrder_End;
                        }
                }
            }

            /// <summary>
            /// Reinitializes the specified sort type
            /// </summary>
            /// <param name="sortType">Type of the sort.</param>
            public void Reinitialize(Sort_Type sortType)
            {
                // Both entries are relabelled by index, matching the order used in the
                // constructor. This changes only the texts, not the current selection's data.
                if (m_Mode)
                {
                    StackList[0].Text = ToStringCumulative(Sort_Order.New, sortType);
                    StackList[1].Text = ToStringCumulative(Sort_Order.Old, sortType);
                }
                else
                {
                    StackList[0].Text = ToStringNormal(Sort_Order.New, sortType);
                    StackList[1].Text = ToStringNormal(Sort_Order.Old, sortType);
                }
            }
        }
        #endregion
        #endregion
    }
}
