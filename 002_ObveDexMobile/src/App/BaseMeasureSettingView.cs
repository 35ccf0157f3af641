/*
 * Builds the rows of a measurement-settings screen (average count, prism constant, target type,
 * target ID, target height, accuracy, auto relock, record type) and moves values between those
 * rows, a TargetSetData object and the TargetSetReg registry. The constructor keeps the passed
 * data and a baseline taken through Copy, then builds the rows. Picking a target type switches the
 * registry slot (1 for DirectReflection, 0 otherwise), reloads the data from that slot and
 * refreshes the dependent rows. Write pushes the row values back into the data and the registry,
 * DoWork hands the data to the TS, and IsChangeTartetType compares the data against the baseline.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using static ObveDex.Mobile.App.TargetSetData;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 観測設定ビュークラス
    /// </summary>
    public abstract class BaseMeasureSettingView : BaseView
    {
        #region Variable

        /// <summary>
        /// Baseline of the settings as they were when the view opened; it starts as a fresh
        /// instance so the constructor's Copy call has a target to fill.
        /// </summary>
        private TargetSetData TargetSetDataOld { get; set; } = new TargetSetData();

        /// <summary>
        /// 平均観測回数
        /// </summary>
        public ViewInt ViewAverageCount { get; private set; }

        /// <summary>
        /// プリズム定数
        /// </summary>
        public ViewDistance ViewPrismConst { get; private set; }

        /// <summary>
        /// ターゲットタイプ
        /// </summary>
        public View_TargetType ViewTargetType { get; private set; }

        /// <summary>
        /// ターゲットID
        /// </summary>
        public View_TargetID ViewTargetID { get; private set; }

        /// <summary>
        /// ターゲット高
        /// </summary>
        public ViewDistance ViewHeightTarget { get; private set; }

        /// <summary>
        /// 精度
        /// </summary>
        public View_Accuracy ViewAccuracy { get; private set; }

        /// <summary>
        /// 厳格な結果に自動的に再ロックする
        /// </summary>
        public ViewBool ViewMsrAccurateAutoLockChange { get; private set; }

        /// <summary>
        /// 観測レコードタイプ
        /// </summary>
        public View_RecordType ViewRecordType { get; private set; }

        /// <summary>
        /// 観測レコードタイプを表示、非表示するプロパティ
        /// </summary>
        public bool VisibleRecordType { get; set; }

        /// <summary>
        /// 観測条件データ
        /// </summary>
        public TargetSetData TargetSetData { get; private set; }

        /// <summary>
        /// TS制御クラスデータ
        /// </summary>
        protected TSControl TSControl { get; set; }

        #endregion


        #region Constractor

        /// <summary>
        /// 観測設定ビュークラスのコンストラクタ
        /// </summary>
        /// <param name="targetSetData">観測条件データ</param>
        /// <param name="tsControl">TS制御クラスデータ</param>
        public BaseMeasureSettingView(TargetSetData targetSetData, TSControl tsControl)
        {
            // Both fields are set before Initalize because View_TargetType, built there, uses
            // TSControl to decide which target types to list.
            TargetSetData = targetSetData;
            TSControl = tsControl;

            // The baseline is taken before any handler can replace TargetSetData with a registry
            // read, so IsChangeTartetType compares against the data the caller passed in.
            TargetSetDataOld.Copy(TargetSetData);

            Initalize();
        }

        #endregion


        #region Initalize

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        private void Initalize()
        {
            // ViewList is rebuilt here and rows are added in screen order, so the order of the Add
            // calls below is the order held in the list.
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.TSMeasure_MeasureSetting;
            LayoutType = LayoutType.Setting;

            // 平均観測回数
            ViewAverageCount = new ViewInt();
            ViewAverageCount.TextMain = Properties.Resources.TargetSet_AverageCount;
            ViewAverageCount.ImageItemMenu = AppResources.GetImage(DrawableType.UnderArrow);
            // Average count is limited to 0 through 99.
            ViewAverageCount.Min = 0;
            ViewAverageCount.Max = 99;
            // Each numeric row gets its own path under Measure, and WriteStack and ReadStack act
            // on that row.
            ViewAverageCount.StackPath = StackTool.GetStackPath(null, @"Measure\AverageCount");
            ViewList.Add(ViewAverageCount);

            // ターゲット定数
            ViewPrismConst = new ViewDistance();
            ViewPrismConst.TextMain = Properties.Resources.TargetSet_PrismConst;
            // IsDspMilli is set only on this row; with Round 1, the value range is -999 to 999.
            ViewPrismConst.IsDspMilli = true;
            ViewPrismConst.ImageItemMenu = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPrismConst.Round = 1;
            ViewPrismConst.Min = -999;
            ViewPrismConst.Max = 999;
            ViewPrismConst.StackPath = StackTool.GetStackPath(null, @"Measure\PrismConst");
            ViewList.Add(ViewPrismConst);

            // ターゲットタイプ
            ViewTargetType = new View_TargetType(TSControl);
            // The handler is attached after the row's constructor has already set Prism as the
            // default.
            ViewTargetType.SelectedChanged += TargetType_SelectedChanged;
            ViewList.Add(ViewTargetType);
            // ターゲットID
            ViewTargetID = new View_TargetID();
            // Hidden until VisibleTargetID decides, from the chosen type and the TS, that an ID
            // applies.
            ViewTargetID.Visible = false;
            ViewList.Add(ViewTargetID);

            // ターゲット高
            ViewHeightTarget = new ViewDistance();
            ViewHeightTarget.TextMain = Properties.Resources.TargetSet_HT;
            ViewHeightTarget.ImageItemMenu = AppResources.GetImage(DrawableType.UnderArrow);
            // Target height is limited to -9.99 through 99.99.
            ViewHeightTarget.Min = -9.99;
            ViewHeightTarget.Max = 99.99;
            ViewHeightTarget.StackPath = StackTool.GetStackPath(null, @"Measure\TargetHeight");
            ViewList.Add(ViewHeightTarget);

            // 精度
            ViewAccuracy = new View_Accuracy();
            // Accuracy changes only decide whether the auto relock row is shown.
            ViewAccuracy.SelectedChanged += ViewAccuracy_SelectedChanged;
            ViewList.Add(ViewAccuracy);

            // 厳格な結果に自動的に再ロックする
            ViewMsrAccurateAutoLockChange = new ViewBool();
            ViewMsrAccurateAutoLockChange.TextMain = Properties.Resources.TargetSet_MsrAccurateAutoLockChange;
            ViewList.Add(ViewMsrAccurateAutoLockChange);

            // 観測レコードタイプ
            ViewRecordType = new View_RecordType();
            ViewList.Add(ViewRecordType);
        }

        #endregion


        #region EventHandler

        /// <summary>
        /// ターゲットタイプの変更イベントハンドラ
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">オブジェクト</param>
        private void TargetType_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // DirectReflection uses registry slot 1 and every other type uses slot 0. For
                // example, choosing Prism360Degree selects slot 0.
                bool mode = ViewTargetType.Item == TargetTypeDefinition.DirectReflection;
                TargetSetReg.SetCurrentIndex(mode ? 1 : 0);

                // From here TargetSetData is the record read for that slot, so the average count
                // and height shown next come from that record and not from the previous selection.
                TargetSetData = TargetSetReg.ReadCurrent();
                OnSetViewAverageCount(TargetSetData.AverageCount);
                ViewHeightTarget.Item = TargetSetData.HeightTarget;

                // The height offset goes only into the data object and no row shows it. The lookup
                // takes both the type and the same slot number.
                TargetSetData.HeightTargetOffset = TargetSetReg.GetTargethHeightOffset(ViewTargetType.Item, mode ? 1 : 0);

                // Prism constant, ID visibility and relock visibility all depend on the type. The
                // accuracy handler is called directly because its result also depends on the
                // target type.
                SetPrismConst(ViewTargetType.Item);
                VisibleTargetID(ViewTargetType.Item);
                ViewAccuracy_SelectedChanged(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Any exception from the registry or the rows is shown to the user instead of
                // leaving the event handler.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ターゲットタイプを設定するメソッド
        /// </summary>
        /// <param name="type">ターゲットタイプ</param>
        protected void SetTargetType(TargetSetData.TargetTypeDefinition type)
        {
            // Searches the list for an entry whose data equals TargetSetData.TargetType. Types the
            // TS does not support were never added, so for them the first entry (Prism) is
            // selected. Otherwise the passed type is set.
            int index = ViewTargetType.StackList.FindIndex(input => (TargetSetData.TargetTypeDefinition)input.Data == TargetSetData.TargetType);
            if (index == -1)
            {
                ViewTargetType.SelectFirstStackList();
            }
            else
            {
                ViewTargetType.Item = type;
            }
        }

        /// <summary>
        /// プリズム定数を有効化、無効化するメソッド
        /// </summary>
        /// <param name="type">ターゲットタイプ</param>
        protected void SetPrismConst(TargetSetData.TargetTypeDefinition type)
        {
            // Only Prism and Prism360Degree leave the row editable. Prism360DegreePrismConst,
            // DirectReflection and the rest disable it.
            ViewPrismConst.Enabled = type switch
            {
                TargetTypeDefinition.Prism => true,
                TargetTypeDefinition.Prism360Degree => true,
                _ => false
            };

            // The value is looked up for the type and the current registry slot whether or not the
            // row is enabled, so a disabled row still shows the stored constant.
            ViewPrismConst.Item = TargetSetReg.GetPrismConstByTargetType(type, TargetSetReg.GetCurrentIndex());
        }

        /// <summary>
        /// ターゲットIDの表示、非表示メソッド
        /// </summary>
        /// <param name="type">ターゲットタイプ</param>
        private void VisibleTargetID(TargetSetData.TargetTypeDefinition type)
        {
            // Shown only when both checks pass. MultiTrack maps to a TS-supported MT1000 but is
            // not an ID type, so it stays hidden.
            ViewTargetID.Visible = IsSupportedTarget(TSControl, type) && IsSupportedIDTarget(type);
            // Once the row is visible, an ID below 1 is raised to 1, the first entry in its list.
            if (ViewTargetID.Visible && ViewTargetID.Item < 1)
            {
                ViewTargetID.Item = 1;
            }
        }

        /// <summary>
        /// TSがサポートするターゲットかどうか判定する。
        /// </summary>
        /// <param name="tsControl">TS制御クラス</param>
        /// <param name="type">ターゲット種類</param>
        /// <returns>サポートするかどうか</returns>
        internal static bool IsSupportedTarget(TSControl tsControl, TargetSetData.TargetTypeDefinition type)
        {
            // With no TS, nothing is supported, and View_TargetType then lists only Prism and
            // DirectReflection.
            if (tsControl is null)
            {
                return false;
            }

            // Maps the app's target types onto the instrument's. Several share one: T360LED and
            // T360SL_LED both map to RemoteTargetLED, MT1000 and MultiTrack to MT1000, and both
            // Prism360Degree variants to Prism360Degree. Prism and DirectReflection fall to
            // Unknown.
            TargetType target = type switch
            {
                TargetSetData.TargetTypeDefinition.Target360ID => TargetType.Target360ID,
                TargetSetData.TargetTypeDefinition.T360LED => TargetType.RemoteTargetLED,
                TargetSetData.TargetTypeDefinition.T360SL_LED => TargetType.RemoteTargetLED,
                TargetSetData.TargetTypeDefinition.MT1000 => TargetType.MT1000,
                TargetSetData.TargetTypeDefinition.Target360 => TargetType.Target360,
                TargetSetData.TargetTypeDefinition.MultiTrack => TargetType.MT1000,
                TargetSetData.TargetTypeDefinition.Prism360Degree => TargetType.Prism360Degree,
                TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst => TargetType.Prism360Degree,
                TargetSetData.TargetTypeDefinition.Cateye360Degree => TargetType.Cateye360Degree,
                TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker => TargetType.ReflectiveFoilSticker,
                _ => TargetType.Unknown
            };

            // The final answer comes from the TS for the mapped type, so two app types that share
            // a mapping are always supported together.
            return tsControl.IsSupportedTarget(target);
        }

        /// <summary>
        /// ターゲットIDがサポートする種類かどうか判定する。
        /// </summary>
        /// <param name="type">ターゲット種類</param>
        /// <returns>サポートするかどうか</returns>
        private static bool IsSupportedIDTarget(TargetSetData.TargetTypeDefinition type)
        {
            // The only types that carry a target ID are Target360ID, T360LED, T360SL_LED and
            // MT1000.
            return type switch
            {
                TargetSetData.TargetTypeDefinition.Target360ID or
                TargetSetData.TargetTypeDefinition.T360LED or
                TargetSetData.TargetTypeDefinition.T360SL_LED or
                TargetSetData.TargetTypeDefinition.MT1000 => true,
                _ => false,
            };
        }

        /// <summary>
        /// 精度の変更イベントハンドラ
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">オブジェクト</param>
        private void ViewAccuracy_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Example: Accurate with Prism outside data recorder mode shows the relock row.
                // Accurate with T360LED, or Normal with any type, hides it.
                bool accurate = ViewAccuracy.Item == MeasureAccuracy.Accurate;
                bool reflectMode = ViewTargetType.Item == TargetSetData.TargetTypeDefinition.DirectReflection
                    || ViewTargetType.Item == TargetSetData.TargetTypeDefinition.T360SL_LED
                    || ViewTargetType.Item == TargetSetData.TargetTypeDefinition.T360LED;
                // If TSControl is null, this access throws and the catch below shows the error.
                bool visibleAuto = TSControl.IsDataRecorderMode is false;

                ViewMsrAccurateAutoLockChange.Visible = accurate && reflectMode is false && visibleAuto;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion


        #region Task

        /// <summary>
        /// 選択スタックリストの中身を設定するタスク
        /// </summary>
        /// <param name="selItem">選択中のビューオブジェクト</param>
        /// <param name="item">設定するスタックリスト</param>
        public async Task SetStackItem(ViewObject selItem, SelectItemData item)
        {
            // ViewDistance is tested before ViewInt. item.Data must hold the matching type
            // (Distance or int), or the cast throws. Other row kinds keep their Item but still run
            // the stack calls.
            if (selItem is ViewDistance)
            {
                (selItem as ViewDistance).Item = (Distance)item.Data;
            }
            else if (selItem is ViewInt)
            {
                (selItem as ViewInt).Item = (int)item.Data;
            }

            // The stack work runs on the thread pool, and the write always comes before the read.
            await Task.Run(() =>
            {
                selItem.WriteStack();
                selItem.ReadStack();
            });
        }

        /// <summary>
        /// 現在設定している観測条件データを観測レジストリに書き込むメソッド
        /// </summary>
        public void Write()
        {
            // A local copy of the reference, so that the ref call below can swap the object
            // without touching the property. If there is no data, nothing is written at all.
            var targetSetData = TargetSetData;
            if (targetSetData is null)
            {
                return;
            }

            // Every row value except record type is copied into the data object here, so
            // TargetSetData matches the screen only after Write.
            targetSetData.AverageCount = ViewAverageCount.Item;
            targetSetData.PrismConst = ViewPrismConst.Item;
            targetSetData.TargetType = ViewTargetType.Item;
            targetSetData.PrismID = ViewTargetID.Item;
            targetSetData.HeightTarget = ViewHeightTarget.Item;
            targetSetData.Accuracy = ViewAccuracy.Item;
            targetSetData.IsMsrAccurateAutoLockChange = ViewMsrAccurateAutoLockChange.Item;

            // 子ビューの数値を入れる
            OnSetRecordType(ref targetSetData);

            // Picks the slot the same way as the type handler, so a DirectReflection record lands
            // in slot 1 and all others in slot 0.
            TargetSetReg.SetCurrentIndex(targetSetData.TargetType == TargetSetData.TargetTypeDefinition.DirectReflection ? 1 : 0);
            TargetSetReg.WriteCurrent(targetSetData);
            // Only the three numeric rows write their stacks; the selection rows have no StackPath
            // set here.
            ViewAverageCount.WriteStack();
            ViewPrismConst.WriteStack();
            ViewHeightTarget.WriteStack();
        }

        #endregion


        #region Method

        /// <summary>
        /// 観測レコードタイプを設定するメソッド
        /// </summary>
        /// <param name="targetSetData">観測条件データ</param>
        protected abstract void OnSetRecordType(ref TargetSetData targetSetData);

        /// <summary>
        /// TSの動作を実行するメソッド
        /// </summary>
        /// <returns>タスク</returns>
        public async Task DoWork()
        {
            // The laser pointer call is made only when a TS is present and the instrument reports
            // a green laser pointer.
            if (TSControl is not null && TSControl.InstInformation.LaserPointerGreen)
            {
                await TSControl.SetLaserPointerGreenStateAsync(null);
            }

            await VisionManager.ChangeFocusModeAsync(true);

            TargetSetData targetSetData = TargetSetData;
            // Sends the current data to the TS. TSControl is passed as is, even when it is null.
            TargetSetTool.SetTSControl(TSControl, targetSetData);
        }

        /// <summary>
        /// ターゲット変更チェック処理。
        /// </summary>
        /// <returns>変更の場合は真</returns>
        public bool IsChangeTartetType()
        {
            // ターゲットタイプをチェックする
            bool isChange = TargetSetData.TargetType != TargetSetDataOld.TargetType;
            // A changed target type alone is enough to report a change.
            if (isChange) return true;

            // Prism IDが表示されているとき
            if (ViewTargetID.Visible)
            {
                // Prism IDの前後の値を比較する
                isChange = TargetSetData.PrismID != TargetSetDataOld.PrismID;
                if (isChange) return true;
            }

            return false;
        }

        /// <summary>
        /// 子ビューに表示を合わせるメソッド
        /// </summary>
        /// <param name="averageCount"></param>
        protected virtual void OnSetViewAverageCount(int averageCount)
        {
            // Virtual so a subclass can route the count to its own rows.
            ViewAverageCount.Item = averageCount;
        }

        #endregion


        #region SubClass

        /// <summary>
        /// ターゲットタイプのスタックビューのクラス
        /// </summary>
        public class View_TargetType : ViewObject
        {
            #region Constractor

            /// <summary>
            /// ターゲットタイプのスタックビューのコンストラクタ
            /// </summary>
            public View_TargetType(TSControl tsControl)
            {
                // Prism and DirectReflection are always listed first. The other types follow in a
                // fixed order, and each appears only if the TS supports its mapped target.
                StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.Prism));
                StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.DirectReflection));
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.Target360))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.Target360));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.Target360ID))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.Target360ID));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.Cateye360Degree))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.Cateye360Degree));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.Prism360Degree))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.Prism360Degree));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.T360SL_LED))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.T360SL_LED));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.T360LED))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.T360LED));
                }
                if (IsSupportedTarget(tsControl, TargetSetData.TargetTypeDefinition.MT1000))
                {
                    StackList.Add(GetSelectItemData(TargetSetData.TargetTypeDefinition.MT1000));
                }
                TextMain = Properties.Resources.TargetSet_Target;
                // The default selection is Prism, which is always in the list.
                Item = TargetSetData.TargetTypeDefinition.Prism;
                ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(TargetSetData.TargetTypeDefinition type)
            {
                // Each entry keeps the enum value as Data and the display text as Text, and the
                // Item getter casts Data back.
                return new SelectItemData(type, ToString(type));
            }

            #endregion

            #region Property

            /// <summary>
            /// アイテム
            /// </summary>
            public TargetSetData.TargetTypeDefinition Item
            {
                get
                {
                    return (TargetSetData.TargetTypeDefinition)SelectItemData.Data;
                }
                set
                {
                    // Setting Item stores the value together with its display text, so ToString()
                    // always shows the text of the current value.
                    SetData(value, ToString(value));
                }
            }

            #endregion


            #region Override-Method

            /// <summary>
            /// 選択されたスタックアイテムをテキストへ変換するメソッド
            /// </summary>
            /// <returns>選択されたスタックアイテムのテキスト</returns>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            #endregion


            #region Method

            /// <summary>
            /// ターゲットタイプを文字列に変換するメソッド
            /// </summary>
            /// <param name="type">ターゲットタイプ</param>
            /// <returns>文字列に変換したターゲットタイプ</returns>
            private static string ToString(TargetSetData.TargetTypeDefinition type)
            {
                // Target360 and Prism360DegreePrismConst share one display text. MultiTrack and
                // any unlisted value map to an empty string.
                return type switch
                {
                    TargetSetData.TargetTypeDefinition.Prism => Properties.Resources.TargetSet_TargetTypePrism,
                    TargetSetData.TargetTypeDefinition.DirectReflection => Properties.Resources.TargetSet_TargetTypeDirectReflection,
                    TargetSetData.TargetTypeDefinition.Target360 => Properties.Resources.TargetSet_TargetTypePrism360,
                    TargetSetData.TargetTypeDefinition.Target360ID => Properties.Resources.TargetSet_TargetTypePrism360ID,
                    TargetSetData.TargetTypeDefinition.T360LED => Properties.Resources.TargetSet_TargetTypeT360LED,
                    TargetSetData.TargetTypeDefinition.T360SL_LED => Properties.Resources.TargetSet_TargetTypeT360SL_LED,
                    TargetSetData.TargetTypeDefinition.MT1000 => Properties.Resources.TargetSet_TargetTypeMT1000,
                    TargetSetData.TargetTypeDefinition.Prism360Degree => Properties.Resources.TargetSet_TargetTypePrism360Degree,
                    TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst => Properties.Resources.TargetSet_TargetTypePrism360,
                    TargetSetData.TargetTypeDefinition.Cateye360Degree => Properties.Resources.TargetSet_TargetTypeCateye360Degree,
                    TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker => Properties.Resources.TargetSet_TargetTypeReflectiveFoilSticker,
                    _ => string.Empty,
                };
            }

            #endregion
        }

        /// <summary>
        /// ターゲットIDのスタックビューのクラス
        /// </summary>
        public class View_TargetID : ViewObject
        {
            #region Constractor

            /// <summary>
            /// ターゲットIDのスタックビューのコンストラクタ
            /// </summary>
            public View_TargetID()
            {
                // Builds entries with Data 1 through 8; the loop index i runs 0 to 7 and each
                // entry stores i + 1.
                for (int i = 0; i < 8; i++)
                {
                    StackList.Add(new SelectItemData(i + 1, ToString(i + 1)));
                }
                TextMain = Properties.Resources.TargetSet_TargetID;
                // Starts at 1, the first entry.
                Item = 1;
                ViewControlType = ViewControlType.Select;
            }

            #endregion

            #region Property

            /// <summary>
            /// アイテム
            /// </summary>
            public int Item
            {
                get
                {
                    return (int)SelectItemData.Data;
                }
                set
                {
                    // Zero and negative values are ignored and the previous ID stays. Values above
                    // 8 are not filtered here.
                    if (value > 0)
                    {
                        SetData(value, ToString(value));
                    }
                }
            }

            #endregion

            #region Override-Method

            /// <summary>
            /// 選択されているアイテムをテキストへ変換するメソッド
            /// </summary>
            /// <returns>選択されているアイテムのテキスト</returns>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            #endregion

            #region Method

            /// <summary>
            /// ターゲットIDを文字列に変換するメソッド
            /// </summary>
            /// <param name="targetID">ターゲットID</param>
            /// <returns>文字列に変換したターゲットID</returns>
            private static string ToString(int targetID)
            {
                // The display text is the plain decimal number, so ID 3 shows as "3".
                return $"{targetID}";
            }

            #endregion
        }

        /// <summary>
        /// 精度のスタックビューのクラス
        /// </summary>
        public class View_Accuracy : ViewObject
        {
            #region Constractor

            /// <summary>
            /// 精度のスタックビューのコンストラクタ
            /// </summary>
            public View_Accuracy()
            {
                // Only Normal and Accurate can be picked. coarse has display text below but no
                // list entry.
                StackList.Add(new SelectItemData(MeasureAccuracy.Normal, ToString(MeasureAccuracy.Normal)));
                StackList.Add(new SelectItemData(MeasureAccuracy.Accurate, ToString(MeasureAccuracy.Accurate)));

                TextMain = Properties.Resources.TargetSet_Accuracy;
                // Defaults to Normal, which keeps the auto relock row hidden until Accurate is
                // chosen.
                Item = MeasureAccuracy.Normal;
                ViewControlType = ViewControlType.Select;
            }

            #endregion

            #region Property

            /// <summary>
            /// アイテム
            /// </summary>
            public MeasureAccuracy Item
            {
                get
                {
                    return (MeasureAccuracy)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            #endregion

            #region Override-Method

            /// <summary>
            /// 選択されているアイテムをテキストへ変換するメソッド
            /// </summary>
            /// <returns>選択されているアイテムのテキスト</returns>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            #endregion

            #region Method

            /// <summary>
            /// 精度を文字列へ変換するメソッド
            /// </summary>
            /// <param name="input">精度</param>
            /// <returns>文字列へ変換したアイテム</returns>
            private static string ToString(MeasureAccuracy input)
            {
                // A value without a match, including any unlisted enum value, shows as an empty
                // string.
                return input switch
                {
                    MeasureAccuracy.Accurate => Properties.Resources.TargetSet_AccuracyAccurate,
                    MeasureAccuracy.Normal => Properties.Resources.TargetSet_AccuracyNormal,
                    MeasureAccuracy.coarse => Properties.Resources.TargetSet_AccuracyCoarse,
                    _ => string.Empty,
                };
            }

            #endregion
        }

        /// <summary>
        /// 観測レコードタイプのスタックビューのクラス
        /// </summary>
        public class View_RecordType : ViewObject
        {
            #region Constractor

            /// <summary>
            /// 観測レコードタイプのスタックビューのコンストラクタ
            /// </summary>
            public View_RecordType()
            {
                // Starts with all three record types and Manual selected; AddStack can later
                // rebuild the list.
                StackList.Add(new SelectItemData(TargetRecordType.Manual, ToString(TargetRecordType.Manual)));
                StackList.Add(new SelectItemData(TargetRecordType.Check, ToString(TargetRecordType.Check)));
                StackList.Add(new SelectItemData(TargetRecordType.Record, ToString(TargetRecordType.Record)));

                TextMain = Properties.Resources.TargetSet_RecordType;
                Item = TargetRecordType.Manual;
                ViewControlType = ViewControlType.Select;
            }

            #endregion

            #region Property

            /// <summary>
            /// アイテム
            /// </summary>
            public TargetSetData.TargetRecordType Item
            {
                get
                {
                    return (TargetSetData.TargetRecordType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            #endregion

            #region Method

            /// <summary>
            /// スタックリストアイテムを設定するメソッド
            /// </summary>
            /// <param name="mode">確認を追加するかどうか</param>
            public void AddStack(bool mode)
            {
                // Rebuilds the list from scratch. With mode false the list holds Manual and
                // Record; with mode true, Check sits between them. The current Item is not changed
                // here.
                StackList.Clear();

                // 手動
                StackList.Add(new SelectItemData(TargetRecordType.Manual, ToString(TargetRecordType.Manual)));

                // 確認
                if (mode)
                {
                    StackList.Add(new SelectItemData(TargetRecordType.Check, ToString(TargetRecordType.Check)));
                }

                // 記録
                StackList.Add(new SelectItemData(TargetRecordType.Record, ToString(TargetRecordType.Record)));
            }

            #endregion

            #region Override-Method

            /// <summary>
            /// 選択されているアイテムをテキストへ変換するメソッド
            /// </summary>
            /// <returns>選択されているアイテムのテキスト</returns>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            #endregion

            #region Method

            /// <summary>
            /// 観測レコードタイプを文字列へ変換するメソッド
            /// </summary>
            /// <param name="input">観測レコードタイプ</param>
            /// <returns>文字列へ変換したアイテム</returns>
            private static string ToString(TargetSetData.TargetRecordType input)
            {
                // Same lookup pattern as the other rows: unknown values give an empty string.
                return input switch
                {
                    TargetRecordType.Manual => Properties.Resources.TargetSet_RecordTypeManual,
                    TargetRecordType.Check => Properties.Resources.TargetSet_RecordTypeCheck,
                    TargetRecordType.Record => Properties.Resources.TargetSet_RecordTypeRecord,
                    _ => string.Empty,
                };
            }

            #endregion
        }

        #endregion
    }
}
