/*
 * Edits the span of a standard cross-section by choosing its start and end points on the centre
 * line. Turning the use-cumulative flag on or off stores it in DataCenter. It also refills both
 * points from the stored cumulative distances, falling back to the first or last alignment
 * element. DoWork checks the two coordinates and turns each one back into a cumulative distance by
 * dropping a perpendicular onto the horizontal alignment. It then writes the flag and both
 * distances to DataCenter and saves the input history. DataCenter is shared state: the change
 * handler writes the flag to it at once, before DoWork runs.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 標準横断スパン設定ビュークラス
    /// </summary>
    public class XSectionSpanSelectView : BaseReferencePositionView
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public XSectionSpanSelectView(DataCenter dataCenter)
        {
            // Views are built before DataCenter is stored. The change handler reads the stored
            // property, so it relies on the assignment that follows.
            Initialize(dataCenter);

            DataCenter = dataCenter;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dataCenter"></param>
        private void Initialize(DataCenter dataCenter)
        {
            // Builds the flag toggle and the start and end coordinate inputs in display order.
            // Both inputs search centre points and keep separate input histories.
            ViewList = new System.Collections.Generic.List<Common.BaseViewObject>();

            // 画面タイトル
            ViewTitle = Properties.Resources.CommonDetail_XSectionSpanSettings;
            LayoutType = Common.LayoutType.Normal;

            // 中心線累加標を使用する
            ViewIsUseCumulative = new Common.ViewBool();
            ViewIsUseCumulative.TextMain = Properties.Resources.CommonDetail_XSectionSpanSettings;
            // Each change of the toggle recomputes both points through the handler below.
            ViewIsUseCumulative.SelectedChanged += ViewIsUseCumulative_SelectedChanged;
            ViewList.Add(ViewIsUseCumulative);

            // 開始点
            ViewCoordBP = new Common.ViewSurveyCoordinate(dataCenter);
            ViewCoordBP.SearchPointType = CoordSelectModule.Type.CenterPoint;
            ViewCoordBP.TextMain = Properties.Resources.CommonDetail_StartPoint;
            ViewCoordBP.StackPath = Common.StackTool.GetStackPath(dataCenter, @"XSectionSpan\CoordBP");
            ViewList.Add(ViewCoordBP);

            // 終了点
            ViewCoordEP = new Common.ViewSurveyCoordinate(dataCenter);
            ViewCoordEP.SearchPointType = CoordSelectModule.Type.CenterPoint;
            ViewCoordEP.TextMain = Properties.Resources.CommonDetail_EndPoint;
            ViewCoordEP.StackPath = Common.StackTool.GetStackPath(dataCenter, @"XSectionSpan\CoordEP");
            ViewList.Add(ViewCoordEP);
        }

        /// <summary>
        /// 中心線累加標を使用するの変更時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ViewIsUseCumulative_SelectedChanged(object sender, System.EventArgs e)
        {
            // Stores the new flag and refills both points from DataCenter.CumulativeBP and
            // CumulativeEP. The start point falls back to the first element's start and the end
            // point to the last element's end.
            try
            {
                // 中心線累加標 
                bool isUseCumulative = ViewIsUseCumulative.Item;
                DataCenter.IsUseCumulative = isUseCumulative;

                // 開始点、終了点の座標算出
                ViewCoordBP.Item = GetCoordinateFromCumulative(DataCenter, DataCenter.CumulativeBP);
                ViewCoordEP.Item = GetCoordinateFromCumulative(DataCenter, DataCenter.CumulativeEP, true);

                // The point inputs can be edited only while the flag is on; when it is off they
                // show computed values but cannot be changed.
                ViewCoordBP.Enabled = isUseCumulative;
                ViewCoordEP.Enabled = isUseCumulative;
            }
            catch (System.Exception ex)
            {
                // Any exception is shown to the user as an unexpected error instead of leaving the
                // handler.
                Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 中心線累加標から座標を求める
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="cumulative"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        private static SurveyCoordinate GetCoordinateFromCumulative(DataCenter dataCenter, Common.Distance cumulative, bool flag = false)
        {
            // Looks for an element point first, then an intermediate point, whose cumulative
            // distance equals the given value under RoundCalc comparison. It returns the first
            // match as a survey coordinate.
            if ((dataCenter != null) && (dataCenter.CoordinateControlList != null))
            {
                // 要素点から座標を探す
                if (dataCenter.CoordinateControlList.ListEM != null)
                {
                    DBManager.DbElementPnt dbCoord = dataCenter.CoordinateControlList.ListEM.Find(
                        delegate(DBManager.DbElementPnt input)
                    {
                        // Compare returning 0 means equal under RoundCalc's rounding, not exact
                        // equality of doubles.
                        return Common.RoundCalc.Compare(input._CumulativeDist, cumulative) == 0;
                    }
                    );

                    if (dbCoord != null)
                    {
                        return Common.CoordinateControl.ConvertToSurveyCoordinate(dbCoord);
                    }
                }

                // 中間点から座標を探す
                if (dataCenter.CoordinateControlList.ListMid != null)
                {
                    DBManager.DbIntermediatePnt dbCoord = dataCenter.CoordinateControlList.ListMid.Find(
                        delegate(DBManager.DbIntermediatePnt input)
                    {
                        return Common.RoundCalc.Compare(input.CumulativeDist, cumulative) == 0;
                    }
                    );

                    if (dbCoord != null)
                    {
                        return Common.CoordinateControl.ConvertToSurveyCoordinate(dbCoord);
                    }
                }

                // With no matching point, the start or end of the horizontal alignment is used
                // instead, chosen by flag.
                return GetCoordinateStartEnd(dataCenter, flag);
            }

            // Returns null when there is no data center or coordinate list.
            return null;
        }

        /// <summary>
        /// 平面線形GM要素の始点または終点の座標を返します。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        private static SurveyCoordinate GetCoordinateStartEnd(DataCenter dataCenter, bool flag)
        {
            // flag false takes the first GM element and its start point; flag true takes the last
            // element and its end point. The point is then read from the job database by ID.
            if ((dataCenter != null) && (dataCenter.CoordinateControlList != null) && (dataCenter.CoordinateControlList.ListGM != null))
            {
                System.Collections.Generic.List<DBManager.DbGmElement> listGM = dataCenter.CoordinateControlList.ListGM;
                // Example: with 5 GM elements, flag true gives index 4, and that element's
                // EndPntID is looked up.
                int elementIndex = flag ? listGM.Count - 1 : 0;
                DBManager.DbGmElement gm = Common.Util.Find(listGM, elementIndex);
                if (gm != null)
                {
                    int pntID = flag ? gm.EndPntID : gm.StartPntID;
                    DBManager.DbElementPnt dbPnt = DBManager.DbElementPnt.SearchDB(dataCenter.DBConnection, pntID);
                    if (dbPnt != null)
                    {
                        return Common.CoordinateControl.ConvertToSurveyCoordinate(dbPnt);
                    }
                }
            }

            // Null when the GM list, the element or the database point cannot be found.
            return null;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// データセンター
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 中心線累加標を使用する
        /// </summary>
        public Common.ViewBool ViewIsUseCumulative { get; private set; }

        /// <summary>
        /// 開始点
        /// </summary>
        public Common.ViewSurveyCoordinate ViewCoordBP { get; private set; }

        /// <summary>
        /// 終了点
        /// </summary>
        public Common.ViewSurveyCoordinate ViewCoordEP { get; private set; }

        #endregion

        #region 一時保管座標登録

        /// <summary>
        /// 書込み処理実行
        /// </summary>
        /// <returns></returns>
        public bool DoWork()
        {
            // Nothing is written unless validation passes. On success the flag and both cumulative
            // distances go to DataCenter and the coordinate histories are saved.
            if (CheckInputData(DataCenter, ViewCoordBP.Item, ViewCoordEP.Item))
            {
                // 開始点
                DataCenter.IsUseCumulative = ViewIsUseCumulative.Item;
                // The cumulative distances are computed again from the coordinates; the values
                // from validation are not reused.
                DataCenter.CumulativeBP = GetCumulativeFromCoord(DataCenter, ViewCoordBP.Item);

                // 終了点
                DataCenter.CumulativeEP = GetCumulativeFromCoord(DataCenter, ViewCoordEP.Item);

                ViewCoordBP.WriteStack();
                ViewCoordEP.WriteStack();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 入力データチェック
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="coordBP">開始点</param>
        /// <param name="coordEP">終了点</param>
        /// <returns></returns>
        private static bool CheckInputData(DataCenter dataCenter, SurveyCoordinate coordBP, SurveyCoordinate coordEP)
        {
            // データが存在するか
            if (!Common.CoordinateControl.CheckCoordinate(coordBP.Coordinate))
            {
                // Each point needs coordinate data; a missing start point is reported before the
                // end point is checked.
                Common.MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCoordData);
                return false;
            }
            if (!Common.CoordinateControl.CheckCoordinate(coordEP.Coordinate))
            {
                Common.MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCoordData);
                return false;
            }

            // 等しくないか
            if (!ReferencePotionTool.CheckNotEqualCoordinate(coordBP, coordEP))
            {
                // Returns false when the two points are the same coordinate. No warning is shown
                // at this point in this method.
                return false;
            }

            // 中心線累加標距離を座標から算出する
            Common.Distance cumulativeBP = GetCumulativeFromCoord(dataCenter, coordBP);
            Common.Distance cumulativeEP = GetCumulativeFromCoord(dataCenter, coordEP);

            // 距離計算
            if ((double)(cumulativeEP - cumulativeBP) < 0)
            {
                // The end must not lie before the start along the centre line. Example: BP at
                // 120.0 and EP at 80.0 give -40, so a warning is shown. Equal distances pass.
                Common.MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 中心線累加標距離を座標から算出して返す
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="coord">調査した座標</param>
        /// <returns>中心線累加標</returns>
        private static Common.Distance GetCumulativeFromCoord(DataCenter dataCenter, SurveyCoordinate coord)
        {
            // Projects the coordinate onto the horizontal alignment within its own range. Example:
            // a start distance of 100 and a length of 250 limit the search to 100 through 350.
            if ((dataCenter != null) && (coord != null))
            {
                // 計算開始距離 (平面線形の始点中心線累加標距離)
                Common.Distance start = dataCenter.Horizontal.CumulativeDist;

                // 計算終了距離 (始点距離 + 距離)
                Common.Distance end = dataCenter.Horizontal.CumulativeDist + dataCenter.Horizontal.Length;

                // 垂線を降ろした位置の情報を返す
                RoadPosition ret = RoadCalc.CalcAsBuilt(dataCenter, coord.Coordinate, start, end);
                // The cumulative distance of the foot of the perpendicular is returned. When no
                // position is found, the result is the empty distance.
                if (ret != null)
                {
                    return ret.CumulativeDist;
                }
            }

            return Common.Distance.DataEmpty;
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// 画面表示初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // 開始点の座標がなければ、中心線累加標を使用するの設定を反映する
            if ((DataCenter != null) && !(ViewCoordBP.Item.IsExist2D()))
            {
                // The saved flag is restored only when the start point has no 2D coordinate, so
                // points already entered are not replaced on redisplay.
                ViewIsUseCumulative.Item = DataCenter.IsUseCumulative;
            }
        }

        /// <summary>
        /// 画面データ取得
        /// </summary>
        public override void OnGetViewData()
        {
            // Do Nothing
        }

        /// <summary>
        /// ポップアップメニュー取得
        /// </summary>
        /// <param name="input"></param>
        /// <param name="is3DChecked"></param>
        /// <returns></returns>
        public override System.Collections.Generic.List<Common.SelectItemData> GetPopupMenu(Common.BaseViewObject input, ref bool is3DChecked)
        {
            // Returns a one-item menu with coordinate selection; input and is3DChecked are not
            // used.
            var popupMenu = new System.Collections.Generic.List<Common.SelectItemData>();

            Common.SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_CoordSelect, PopupMenuItem.CoordSelect, ref popupMenu);

            return popupMenu;
        }

        #endregion
    }
}
