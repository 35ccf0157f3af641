/*
 * Builds the coordinate-settings tab, which has two selection lists: one for the coordinate system
 * label and one for the display order of the axes. OnInitialzeView loads the stored values through
 * CoordinatePrmIO and selects the matching items. DoWork reads the whole parameter set again and
 * overwrites the label and order with the current selections. It then derives the north/east order
 * from the chosen label and writes everything back. Because DoWork calls Read before Write, fields
 * this view does not edit are written back as they were read.
 */
#region

using System.Collections.Generic;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「座標の初期設定」画面 クラス
    /// </summary>
    public class InitSettCoordView : BaseView
    {
        #region == コンストラクタ ==

        public InitSettCoordView()
        {
            Initialize();
        }

        #endregion

        #region == 初期化処理 ==

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // ViewList is rebuilt from scratch, so the two selectors appear in the order they are
            // added below: coordinate system first, then axis order.
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;

            // タイトル
            ViewTitle = Resources.MainMenu_Utility_InitSett;

            #region 座標の表示順

            // Each SelectItemData pairs a CoordinatePrmIO.TypeLabel value with its display text.
            // DoWork casts the selected item's Data back to TypeLabel, so this list must hold only
            // TypeLabel values.
            ViewCoordSys = new ViewObject();
            ViewCoordSys.ViewControlType = ViewControlType.Select;
            ViewCoordSys.StackList.Add
                (new SelectItemData
                  (CoordinatePrmIO.TypeLabel.XYZ
                  , Resources.UtilityInitSettCoord_CoordSysSurveyXYZ));

            ViewCoordSys.StackList.Add
                (new SelectItemData
                  (CoordinatePrmIO.TypeLabel.NEH
                  , Resources.UtilityInitSettCoord_CoordSysSurveyNEZ));

            ViewCoordSys.StackList.Add
                (new SelectItemData
                  (CoordinatePrmIO.TypeLabel.YXZ
                  , Resources.UtilityInitSettCoord_CoordSysMathXYZ));

            ViewCoordSys.TextMain = Resources.UtilityInitSettCoord_CoordSys;

            ViewCoordSys.IsGoneIcon = true;

            ViewList.Add(ViewCoordSys);

            #endregion

            #region XY Z 上下順

            // This list's values are CoordinatePrmIO.TypeCoordZOrder. DoWork casts the selected
            // Data to that type, so no other value type may be added here.
            ViewOrder = new ViewObject();
            ViewOrder.ViewControlType = ViewControlType.Select;
            ViewOrder.StackList.Add
                (new SelectItemData
                  (CoordinatePrmIO.TypeCoordZOrder.XYZ
                  , Resources.UtilityInitSettCoord_OrderXYZ));

            ViewOrder.StackList.Add
                (new SelectItemData
                  (CoordinatePrmIO.TypeCoordZOrder.ZXY
                  , Resources.UtilityInitSettCoord_OrderZXY));

            ViewOrder.TextMain = Resources.UtilityInitSettCoord_Order;

            ViewOrder.IsGoneIcon = true;

            ViewList.Add(ViewOrder);

            #endregion
        }

        #endregion

        // ReSharper disable MemberCanBePrivate.Global
        #region Property

        /// <summary>
        /// 使用する座標系
        /// 000 x, y, z
        /// 001 y, x, z
        /// 002 n, e, z
        /// </summary>
        public ViewObject ViewCoordSys { get; private set; }

        /// <summary>
        /// X Y Z の表示順序
        /// 000: x, y, z : x, y, zの順で表示する
        /// 001: z, x, y : z, x, yの順で表示する
        /// </summary>
        public ViewObject ViewOrder { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Coord; }
        }

        #endregion
        // ReSharper restore MemberCanBePrivate.Global

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            var prmCoordinate = new CoordinatePrmIO();
            prmCoordinate.Read();

            // The selection is driven by assigning the stored enum value to Data, which must equal
            // one of the values added in Initialize.
            ViewCoordSys.SelectItemData.Data = prmCoordinate.DspLabel;
            ViewOrder.SelectItemData.Data = prmCoordinate.CoordListOrder;
        }

        /// <summary>
        /// レジストリ書込み
        /// </summary>
        public void DoWork()
        {
            // Read runs first so the CoordinatePrmIO instance holds every stored field before the
            // two edited fields and Order are replaced.
            var prmCoordinate = new CoordinatePrmIO();
            prmCoordinate.Read();

            // 南北方向
            prmCoordinate.DspLabel = (CoordinatePrmIO.TypeLabel)ViewCoordSys.SelectItemData.Data;

            prmCoordinate.CoordListOrder = (CoordinatePrmIO.TypeCoordZOrder)(ViewOrder.SelectItemData.Data);

            // The label decides the north/east order. For example, a YXZ selection gives
            // Descending, while XYZ and NEH both give Ascending. A label outside these three cases
            // leaves Order at the value Read loaded.
            switch (prmCoordinate.DspLabel)
            {
                    // x,y,z
                case CoordinatePrmIO.TypeLabel.XYZ:
                    prmCoordinate.Order = CoordinatePrmIO.TypeCoordNEOrder.Ascending;
                    break;

                    // y,x,z
                case CoordinatePrmIO.TypeLabel.YXZ:
                    prmCoordinate.Order = CoordinatePrmIO.TypeCoordNEOrder.Descending;
                    break;

                    // n,e,z
                case CoordinatePrmIO.TypeLabel.NEH:
                    prmCoordinate.Order = CoordinatePrmIO.TypeCoordNEOrder.Ascending;
                    break;
            }

            // One Write persists the label, the axis order and the derived Order together.
            prmCoordinate.Write();
        }

        #endregion
    }
}
