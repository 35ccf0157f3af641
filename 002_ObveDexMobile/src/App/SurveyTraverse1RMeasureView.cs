/*
 * Runs the first-face (Face1) measuring screen of a traverse session, from proposing a point name
 * to recording the shot and choosing the next page. The shared TraverseData object carries the
 * state: SvyData.PointIndex and PointDataList decide whether the current shot is the back sight
 * (index 0) or a later point. That choice changes the option menu, the name stack, the default
 * name and how the record is stored. DoWork is the recording path: it checks the face and the
 * input, fills the raw reading, stores it, logs it, advances the point name and returns the next
 * page. OnMeasureCompleted raises ButtonOKClick on its own when the target's record type is
 * Record.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using static ObveDex.Mobile.Common.Sound;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 追加求点 1Rバックボード View クラス
    /// </summary>
    public class SurveyTraverse1RMeasureView : BaseTraverseMeasureView
    {
        #region <<< フィールド変数 >>>

        /// <summary>OKボタンの初期有効状態</summary>
        private bool _InitialButtonOKEnabled = true;
        #endregion <<< フィールド変数 >>>
        #region <<< コンストラクタ・デストラクタ >>>

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンタークラス</param>
        /// <param name="tsControl">TS制御クラス</param>
        /// <param name="targetSet">対象データ</param>
        /// <param name="traverseData">追加求点データ</param>
        public SurveyTraverse1RMeasureView(
            DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, TraverseData traverseData)
            : base(dataCenter, tsControl, targetSet, traverseData)
        {
            // View名称
            ViewTitle = GetTitleString(TraverseData.FaceDirectionType.Face1);

            // 点名テキストボックス用
            PointName.StackPath = StackTool.GetStackPath(DataCenter, "TraverseMeasure\\PointName");
        }

        #endregion <<< コンストラクタ・デストラクタ >>>

        #region <<< パブリックプロパティ >>>
        /// <summary>
        /// Starts true and is set false by DoWork after a successful record, so later screens built
        /// from this instance can start with OK disabled.
        /// </summary>
        public override bool InitialButtonOKEnabled { get { return _InitialButtonOKEnabled; } }
        /// <summary>観測次元を返します。</summary>
        public override Dimention Dimention
        {
            get
            {
                // This view always measures in 3D, whatever the target settings.
                return Dimention.Dimention_3D;
            }
        }

        /// <summary>トップ画面の表示形式を返します。</summary>
        public override MeasureTopViewType MeasureTopViewType
        {
            get
            {
                // The top area of this screen is a point-name input, so PointName is the main
                // field the user edits.
                return MeasureTopViewType.PointNameInput;
            }
        }

        /// <summary>オプションメニューリスト</summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Starts from the base menu and appends to it, so the base items always come
                // first.
                List<SelectItemData> ids = base.OptionMenuDatas;

                TraverseData tData = TraverseData;
                if (tData != null)
                {
                    // The back-sight shot (index 0) gets only the HA0 setup item; the auto-measure
                    // start/stop items are offered only from the second point on, and only when
                    // IsAddAutoItems allows them for this TSControl.
                    if (tData.SvyData.PointIndex == 0)
                    {
                        SelectItemData.AddMenuItem(Properties.Resources.HASetupTitle_HA0,
                            OptionMenuItem.HA0Set, ref ids);
                    }
                    else if (IsAddAutoItems(TSControl))
                    {
                        // OFF offers Start, while ALL and Half both offer Stop; any other AutoMode
                        // value adds neither item.
                        switch (tData.AutoMode)
                        {
                            case TraverseData.AutoModeType.OFF:
                                SelectItemData.AddMenuItem(Properties.Resources.SurveyTraverseMenuItem_AutoMsrStart,
                                    OptionMenuItem.AutoModeON, ref ids);
                                break;

                            case TraverseData.AutoModeType.ALL:
                            case TraverseData.AutoModeType.Half:
                                SelectItemData.AddMenuItem(Properties.Resources.SurveyTraverseMenuItem_AutoMsrStop,
                                    OptionMenuItem.AutoModeOff, ref ids);
                                break;
                        }
                    }
                }

                // Flip is appended in every case, even when TraverseData is null, so it is always
                // the last item.
                SelectItemData.AddMenuItem(Properties.Resources.SurveyTraverseMenuItem_Flip,
                    OptionMenuItem.Flip, ref ids);
                return ids;
            }
        }
        #endregion <<< パブリックプロパティ >>>

        #region <<< パブリックメソッド >>>

        /// <summary>
        /// 画面初期化時の処理を行います
        /// </summary>
        public override void OnInitialzeView()
        {
            base.OnInitialzeView();

            // pName starts as the current entry, so the field keeps its value when neither default
            // rule applies.
            string pName = PointName.Item;
            // 後視距離用の入力文字を取得
            if (GetBSDefaultPointName(TraverseData, ref pName) == true)
            {
                // The back-sight name from the station wins first; it applies only when no point
                // has been recorded yet and a station exists.
                PointName.Item = pName;
            }
            else if (TraverseData.SvyData.IsRLMode == true)
            {
                // In RL mode a later point gets the name that follows the last recorded point;
                // this can be an empty string, which then clears the field.
                GetDefaultPointName(TraverseData, ref pName);
                PointName.Item = pName;
            }

            // This screen always measures Face1, whatever face an earlier screen left in
            // TraverseData.
            TraverseData.FaceDirection = TraverseData.FaceDirectionType.Face1;
        }

        #endregion <<< パブリックメソッド >>>

        #region <<< プライベート関数 >>>
        /// <summary>
        /// 後視距離用の入力文字、Stackデータを、取得
        /// </summary>
        /// <param name="traverseData">追加求点データ</param>
        /// <param name="pointName">点名（前回の点名を自動採番して返ります）</param>
        private static bool GetBSDefaultPointName(TraverseData traverseData, ref string pointName)
        {
            // Returns true only when traverseData is not null, the point list is empty after the
            // sync below, and a station is set; pointName is untouched otherwise.
            if (traverseData != null)
            {
                // Side effect: PointIndex is forced to the list count even when the caller only
                // wants a name. For example, a PointIndex of 2 with 3 stored points becomes 3.
                if (traverseData.SvyData.PointIndex != traverseData.SvyData.PointDataList.Count)
                {
                    // Traverseデータを編集を想定し、データベースと合わせる
                    traverseData.SvyData.PointIndex = traverseData.SvyData.PointDataList.Count;
                }

                // After the sync, index 0 means the point list is empty, so the next shot is the
                // back sight.
                if (traverseData.SvyData.PointIndex == 0)
                {
                    // 器械点指定の場合の初期化
                    TsuikaiStation tStation = traverseData.TraverseStation;
                    if (tStation != null)
                    {
                        pointName = tStation.BackSightName;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 次点名前を取得
        /// </summary>
        /// <param name="traverseData">追加求点データ</param>
        /// <param name="pointName">点名（前回の点名を自動採番して返ります）</param>
        private static void GetDefaultPointName(TraverseData traverseData, ref string pointName)
        {
            // The result is empty unless a last point is found; the incoming value is never kept.
            pointName = string.Empty;
            TraverseSvyData tSvData = traverseData.SvyData;

            TsuikaiStation tStation = traverseData.TraverseStation;

            // Looks up the last recorded point by index Count - 1 and derives the next free name
            // from its name.
            TraversePointData pointData = Util.Find(traverseData.SvyData.PointDataList,
                traverseData.SvyData.PointDataList.Count - 1);
            if (pointData != null)
            {
                // GetNextPointName skips names already in the list and the back-sight name.
                pointName = GetNextPointName(
                    traverseData.DataCenter, pointData.PointName, tSvData, tStation);
            }
        }

        /// <summary>
        /// PointName.StackListにTsuikaiStation.InstrumentNameをセット
        /// </summary>
        protected override void OnReadStackPointName()
        {
            // For the back sight the stack lists instrument names from the stored stations, not
            // previously typed point names.
            if (TraverseData.SvyData.PointIndex == 0)
            {
                PointName.StackList = GetStationStackList(DataCenter);
            }
            else
            {
                base.OnReadStackPointName();
            }
        }

        /// <summary>
        /// 器械番号スタッグリスト作成
        /// </summary>
        /// <param name="dataCenter">データセンタークラス</param>
        private static List<SelectItemData> GetStationStackList(DataCenter dataCenter)
        {
            // The result is null when the station list is null, and the caller assigns that null
            // to StackList.
            List<TsuikaiStation> tsuikaiStationList = TsuikaiDataControl.GetTsuikaiStationList(dataCenter);
            if (tsuikaiStationList != null)
            {
                // For example, station IDs 3, 7, 5 come out as 7, 5, 3, so the most recent station
                // is at the top of the list.
                tsuikaiStationList.Sort(
                    (lhs, rhs) =>
                    {
                        // Sorts by StationID descending so the newest station comes first; equal
                        // IDs compare as 0.
                        return (lhs.StationID == rhs.StationID) ? 0 : (((lhs.StationID - rhs.StationID) > 0) ? -1 : 1);
                    });

                List<SelectItemData> slist = new List<SelectItemData>();
                foreach (TsuikaiStation pl in tsuikaiStationList)
                {
                    // Text and Data are both the instrument name, so choosing an entry sets the
                    // same string as shown and stored.
                    SelectItemData sItem = new SelectItemData(pl.InstrumentName, pl.InstrumentName);
                    slist.Add(sItem);
                }
                return slist;
            }

            // No list of stations means no stack list at all, as opposed to an empty one.
            return null;
        }

        /// <summary>
        /// スタックアイテム取得
        /// </summary>
        public override async System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // Selections for any other field are ignored here and never reach the base handler.
            if (SelItem == PointName)
            {
                if (TraverseData.SvyData.PointIndex == 0)
                {
                    // Matches on the displayed text and takes the first match; duplicate
                    // instrument names resolve to the earliest, which is the highest StationID
                    // after the sort.
                    int selIdx = PointName.StackList.FindIndex((input) =>
                    {
                        return input.Text == item.Text;
                    });

                    if (0 <= selIdx)
                    {
                        SelectItemData selitem = Util.Find(PointName.StackList, selIdx);
                        if (selitem != null)
                        {
                            // A text that is not in the list leaves PointName unchanged.
                            PointName.SetData(selitem.Data, selitem.Text);
                        }
                    }
                }
                else
                {
                    await base.OnSetStackItems(item);
                }
            }
        }

        /// <summary>
        /// 表示データ初期化
        /// </summary>
        internal override void OnInitViewItems()
        {
            // The list is rebuilt from scratch, so repeated calls do not stack up pages; this
            // screen has a single page.
            ListDspData.Clear();
            MeasureDataTool view1 = GetViewItems1(TraverseData, this);
            ListDspData.Add(view1);
        }
        #endregion <<< プライベート関数 >>>

        #region <<< イベント・デリゲート >>>
        /// <summary>
        /// Records one Face1 shot and returns the page to show next; every failed check returns
        /// Measure so the user stays on this screen. The steps run in order: copy the view's raw
        /// data into the session, check the face, validate the name, reset the session for a first
        /// point, fill the reading, store it, then update the stack, log, name, data and flags.
        /// </summary>
        public TraversePage DoWork()
        {
            if (TraverseData != null && TraverseTSRawData!= null)
            {
                TraverseData tData = TraverseData;
                // The view's latest reading is copied into the session's own raw-data object, and
                // the locals below work on that copy.
                tData.TraverseTSRawData.Copy(TraverseTSRawData);
                TraverseSvyData tSvData = tData.SvyData;
                TsuikaiStation tStation = tData.TraverseStation;
                TsuikaiTSRawData tTSRawData = tData.TraverseTSRawData;
                TraverseConformPrm tConformPrm = tData.CurrentTraverseConformPrm;
                // A reading taken on the wrong face is rejected before any validation or database
                // work.
                if (!CheckFaceDirection(tData.FaceDirection, tTSRawData))
                {
                    return TraversePage.Measure;
                }

                // CheckInputData shows its own warning, so a false result only needs to keep the
                // user here.
                if (CheckInputData(PointName.Item, tSvData, tStation, tConformPrm) == true)
                {
                    // InitTraverseData returns true only for the first point, so the settings log
                    // is written once per session, at the back sight.
                    if (InitTraverseData(ref tData) == true)
                    {
                        WriteToLog_TsuikaiSetting(DataCenter, tData.TraverseConformPrmList);
                    }

                    //観測データ取得
                    GetSvyData(tData, ref tTSRawData);

                    // Read once so the same mode goes to both the database write and the next-page
                    // choice.
                    TraverseData.MeasureMode msrMode = MsrMode;
                    // 追加求点観測データ書き込み
                    if (AddTsuikaiDataToDBFace1(ref tData, msrMode, ref tTSRawData))
                    {
                        //確定が押された後に登録するのでここに置く
                        if(tSvData.PointIndex != 0)
                        {
                            // Only names the user typed for later points go into the point-name
                            // stack; the back-sight name comes from the station list. Write then
                            // Read reloads the list so the new name shows at once.
                            PointName.WriteStack();
                            PointName.ReadStack();
                        }

                        WriteToLog_MeasureData(DataCenter, tTSRawData);

                        // A fresh copy is stored so the session no longer shares the object that
                        // ClearMsrData resets.
                        tData.TraverseTSRawData = new TsuikaiTSRawData(tTSRawData);
                        // The next name is derived from the name just recorded; it becomes an
                        // empty string when no free increment is found.
                        PointName.Item = GetNextPointName(DataCenter, PointName.Item, tSvData, tStation);
                        TraverseData = tData;

                        //測定データを削除
                        ClearMsrData(true);

                        MesBox.ShowToast(Properties.Resources.CommonMessage_RecordData, CommonSound.SKY_Stt);

                        // Flags the angle as changed and disables OK for the next entry, which is
                        // kept until a later check enables it.
                        TraverseAngleUpdate = true;
                        _InitialButtonOKEnabled = false;
                        //1R画面を抜けた時、2Rから始まるためここで判定
                        return GetNextPage1R(msrMode, ref tData);
                    }
                }
            }
            // Reached when TraverseData or TraverseTSRawData is null or a check fails.
            return TraversePage.Measure;
        }

        /// <summary>観測データを取得</summary>
        /// <param name="traverseData">TraverseData</param>
        /// <param name="traverseTSRawData">TsuikaiTSRawData</param>
        private void GetSvyData(TraverseData traverseData, ref TsuikaiTSRawData traverseTSRawData)
        {
            // Face1 is true only for Face1; both Face2 and None give false.
            TraverseData.FaceDirectionType faceDirection =
                TraverseDataTool.GetFaceDirectionType(traverseTSRawData);
            //読取値がNoneになるということは実際に使われることがないので気にしない方針に
            traverseTSRawData.Face1 = (faceDirection == TraverseData.FaceDirectionType.Face1);

            // Marks the slope distance and vertical angle as measured, not typed by hand.
            traverseTSRawData.InputSD = false;
            traverseTSRawData.InputVA = false;
            // An angle-only shot has no slope distance, so the prism constant is set to empty and
            // the time is stamped here in UTC. Shots with a distance keep their own values.
            if (traverseTSRawData.SlopeDistance == null)
            {
                traverseTSRawData.SetPrismConst(Distance.DataEmpty);
                traverseTSRawData.SetTimeStamp(DateTime.UtcNow);
            }
            traverseTSRawData.TsuikaiNumber = traverseData.CurrentTraverseNum;
            traverseTSRawData.SurveyType = traverseData.CurrentTraverseConformPrm.TkSurveyType;
            // The first shot of a session (index 0) is flagged as the back sight.
            traverseTSRawData.BackSignt = (traverseData.SvyData.PointIndex == 0);
            // The name and target height come from the view fields at the moment of recording, not
            // from the measured data.
            traverseTSRawData.PointName = PointName.Item;
            traverseTSRawData.ValidData = true;
            traverseTSRawData.RetryData = false;
            traverseTSRawData.TargetHeight = HeightTarget.Item;
        }

        #region 点名の登録可否
        /// <summary>点名の入力チェック</summary>
        /// <param name="pointName">点名</param>
        /// <param name="traverseSvData">TraverseSvyData</param>
        /// <param name="traverseStation">TsuikaiStation</param>
        /// <param name="traverseConformPrm">TraverseConformPrm</param>
        private static bool CheckInputData(
            string pointName, TraverseSvyData traverseSvData, TsuikaiStation traverseStation,
            TraverseConformPrm traverseConformPrm)
        {
            // The checks run in order and stop at the first failure: empty name, name equal to the
            // instrument station, name already used in this session, then the point limit. Each
            // failure shows its own warning. A null name is not caught by the first test.
            if (pointName == String.Empty)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
                return false;
            }

            // 器械局名称と一緒
            if (pointName == traverseStation.InstrumentName)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InstSameName);
                return false;
            }

            // 入力点名が既に登録されているかを確認
            if (SearchPointName(pointName, traverseSvData.PointDataList))
            {
                MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_SameName);
                return false;
            }

            // For example, with TraverseNumH 2 the limit is 16, so a 17th point is refused once 16
            // are in the list.
            int listMax = GetPointDataMax(traverseConformPrm);
            if (traverseSvData.PointDataList.Count >= listMax)
            {
                MesBox.ShowWarning(Properties.Resources.SurveyTraverseMessage_NoMoreCreateDirection);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 重複点名の検索
        /// </summary>
        /// <param name="pointName">点名</param>
        /// <param name="pointDataList">TraversePointDataのリスト</param>
        private static bool SearchPointName(string pointName, List<TraversePointData> pointDataList)
        {
            // Exact, case-sensitive string match over the points recorded in this session only.
            int listIndex = pointDataList.FindIndex(
                (input) =>
                {
                    return input.PointName == pointName;
                });

            return 0 <= listIndex;
        }
        #endregion

        #region ソフト構築時 観測データ設定
        /// <summary>追加求点観測データ読み込み時の初期化</summary>
        /// <param name="traverseData">TraverseData</param>
        private static bool InitTraverseData(ref TraverseData traverseData)
        {
            // Only at the back sight: the traverse number restarts at 1 and the survey data is
            // cleared before the first point is added.
            if (traverseData.SvyData.PointIndex == 0)
            {
                traverseData.CurrentTraverseNum = 1;
                traverseData.SvyData.Clear();
                return true;
            }

            return false;
        }

        /// <summary>パラメータセットを考慮した設定数を返す</summary>
        /// <param name="traverseConformPrm">TraverseConformPrm</param>
        private static int GetPointDataMax(TraverseConformPrm traverseConformPrm)
        {
            // The limit falls as TraverseNumH rises: 1 gives 48, 2 gives 16 and 3 gives 5. Any
            // other value, including 0, gives 999.
            switch (traverseConformPrm.TraverseNumH)
            {
                case 1:
                    return 48;

                case 2:
                    return 16;

                case 3:
                    return 5;

                default:
                    return 999;
            }
        }

        /// <summary>追加求点データベースへの登録</summary>
        /// <param name="traverseData">TraverseData</param>
        /// <param name="msrMode">MeasureMode</param>
        /// <param name="traverseTSRawData">TsuikaiTSRawData</param>
        private static bool AddTsuikaiDataToDBFace1(ref TraverseData traverseData,
            TraverseData.MeasureMode msrMode, ref TsuikaiTSRawData traverseTSRawData)
        {
            TraverseSvyData tSvData = traverseData.SvyData;
            TsuikaiStation tStation = traverseData.TraverseStation;
            // For the first point the raw horizontal angle becomes the session's initial angle and
            // the station is stored first. If storing the station fails, the point is not written.
            if (tSvData.PointDataList.Count == 0)
            {
                traverseData.SvyData.InitHAngle = traverseTSRawData.HorizontalAngle;
                if (!TsuikaiDataControl.AddTsuikaiStation(traverseData.DataCenter, tStation))
                {
                    return false;
                }
            }

            // Every point, including the first, is written through the shared main routine.
            return AddTsuikaiDataToDBMain(ref traverseData, msrMode, ref traverseTSRawData);
        }
        #endregion
        /// <summary>次点名</summary>
        /// <param name="dataCenter">データセンタークラス</param>
        /// <param name="pointName">変更する元の点名</param>
        /// <param name="traverseSvData">TraverseSvyData</param>
        /// <param name="traverseStation">TsuikaiStation</param>
        private static string GetNextPointName(
            DataCenter dataCenter, string pointName, TraverseSvyData traverseSvData,
            TsuikaiStation traverseStation)
        {
            // With only the back sight recorded, the next name is taken from the last point name
            // in the database, not derived from the back-sight name.
            if (traverseSvData.PointDataList.Count == 1)
            {
                return GetLastPointName(dataCenter);
            }

            // At most Count attempts are made, each incrementing the previous result. A name is
            // skipped when it is already in the list or equals the back-sight name. If every
            // attempt is taken, the result is an empty string.
            for (int i = 0; i < traverseSvData.PointDataList.Count; i++)
            {
                string rStr = PointNameUtility.IncrementPointName(pointName, 1);
                if (SearchPointName(rStr, traverseSvData.PointDataList))
                {
                    pointName = rStr;
                }
                else
                {
                    if (traverseStation.BackSightName == rStr)
                    {
                        pointName = rStr;
                    }
                    else
                    {
                        return rStr;
                    }
                }
            }

            return String.Empty;
        }

        private static string GetLastPointName(DataCenter dataCenter)
        {
            // Uses the station Util.Find returns for index 1 of the station list; a null result
            // gives an empty string.
            DbTkStation station = Util.Find(TraverseStationTool.GetListStation(dataCenter), 1);
            if (station != null)
            {
                string pointName = string.Empty;
                string prefix = string.Empty;
                // Only a positive return counts as found; zero or a negative value gives an empty
                // string.
                if (0 < TraverseStationTool.GetLastPointName(dataCenter, station, ref pointName, ref prefix))
                {
                    return PointNameUtility.IncrementPointName(pointName, 1);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }
        #region ログ
        /// <summary>TsuikaiSettingログ出力</summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <param name="traverseConformPrmList">TraverseConformPrmのリスト</param>
        private static void WriteToLog_TsuikaiSetting(
            DataCenter dataCenter, List<TraverseConformPrm> traverseConformPrmList)
        {
            // ログ
            LogRecord mLog = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
            // Writes one settings block containing three nested child blocks, Traverse, Border and
            // Radial, each with its own LogStart/LogEnd pair. Each block is filled from the
            // parameter set with the matching survey type.
            TagNo mTag = TagNo.SvyTsuikaiSetting;
            mLog.LogStart(mTag);
            TraverseConformPrm tconfPrm = null;
            for (int i = 0; i < 3; i++)
            {
                switch (i)
                {
                    case 0:
                        tconfPrm = traverseConformPrmList.Find((input) =>
                        {
                            return input.TkSurveyType == TkSurveyType.Traverse;
                        });
                        mLog.LogStart(TagNo.Traverse);
                        break;

                    case 1:
                        tconfPrm = traverseConformPrmList.Find((input) =>
                        {
                            return input.TkSurveyType == TkSurveyType.Brder;
                        });
                        mLog.LogStart(TagNo.Border);
                        break;

                    case 2:
                        tconfPrm = traverseConformPrmList.Find((input) =>
                        {
                            return input.TkSurveyType == TkSurveyType.Radial;
                        });
                        mLog.LogStart(TagNo.Radial);
                        break;
                }

                // The loop index i (0 to 2) is passed as the child's position, matching the
                // Traverse, Border, Radial order of the switch.
                mLog.LogChildObsTsuiSetting(
                    true, i, tconfPrm.TraverseNumH, tconfPrm.TraverseNumV,
                    tconfPrm.SdSetNum, tconfPrm.SdDokuteiNum, tconfPrm.LimitDiffBaikaku,
                    tconfPrm.LimitDiffKansoku, tconfPrm.LimitDiffJosuu, tconfPrm.LimitDiffHKakusa,
                    tconfPrm.LimitDiffSetnaiKakusa, tconfPrm.LimitDiffSetkanKakusa,
                    tconfPrm.JosusaOver60);
                mLog.LogEnd();
            }
            // Closes the outer SvyTsuikaiSetting block opened before the loop.
            mLog.LogEnd();
        }

        /// <summary>TagNo.TsuikaiObsDataログ出力</summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <param name="traverseTSRawData">TsuikaiTSRawData</param>
        internal static void WriteToLog_MeasureData(
            DataCenter dataCenter, TsuikaiTSRawData traverseTSRawData)
        {
            // Writes one observation record for the reading, using the current station as context.
            LogRecord mLog = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
            mLog.LogChildObsTsuiData(traverseTSRawData);
        }

        #endregion ログ
        public void SetLastPointName()
        {
            // Replaces the field even with an empty string when no name can be found.
            PointName.Item = GetLastPointNameModule();
        }
        private string GetLastPointNameModule()
        {
            // The next name after the last database point is preferred; the back-sight name is the
            // fallback.
            string returnValue = GetLastPointName(DataCenter);
            if (!string.IsNullOrEmpty(returnValue))
            {
                return returnValue;
            }
            else
            {
                // This fallback also syncs PointIndex to the point count as a side effect.
                if (GetBSDefaultPointName(TraverseData, ref returnValue) == true)
                {
                    return returnValue;
                }
                // Reached when GetBSDefaultPointName returns false.
                return string.Empty;
            }
        }
        #endregion <<< イベント・デリゲート >>>
        #region MeasurePresenter

        /// <summary>TS測定完了時のイベントハンドラ</summary>
        /// <param name="tsRawData">TS測定完了したデータ</param>
        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                // The base class processes the reading first, so the record triggered below sees
                // the updated data.
                base.OnMeasureCompleted(tsRawData);

                if (TargetSetData.RecordType == TargetSetData.TargetRecordType.Record)
                {
                    // In Record mode the OK click is raised here, so the shot is recorded without
                    // the user pressing OK; it runs only if a handler is attached.
                    ButtonOKClick?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the OK handler, is shown to the user rather
                // than passed on.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>Get1RData</summary>
        /// <param name="traverseTSRawData">TsuikaiTSRawData</param>
        public void Get1RDataForTest(ref TsuikaiTSRawData traverseTSRawData)
        {
            // Only readings with a slope distance get a new UTC time stamp; angle-only readings
            // are left unchanged.
            if (traverseTSRawData.SlopeDistance != null)
            {
                traverseTSRawData.SetTimeStamp(DateTime.UtcNow);
            }
        }

        #endregion
    }
}
