/*
 * Provides the target-search tab, where the user enters vertical and horizontal search ranges.
 * Search saves the entries to the stack, and SearchMain persists them through SearchPrmIO and
 * rejects a non-prism target. SearchMain then starts TSControl.Search and waits in
 * CheckSearchFinshed, polling until the operation finishes, is cancelled, or the instrument stops
 * moving. IsTargetLocked then confirms a lock, and auto-focus may follow. The fields
 * SearchOperation, IsCancel and Errorcode connect these steps, SearchCancel and ShowMessage:
 * SearchCancel sets IsCancel and waits for the polling loop to clear SearchOperation, and
 * ShowMessage turns the final Errorcode into a message.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    public class UtilitySearchView : BaseView
    {
        #region == コンストラクタ ==

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="tsControl">トータルステーション管理</param>
        public UtilitySearchView(TSControl tsControl)
        {
            TSControl = tsControl;
            Initialize();
        }

        #endregion

        #region == 初期化処理 ==

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            LayoutType = LayoutType.Normal;

            // VA
            ViewVA = new ViewAngle();
            ViewVA.TextMain = Resources.UtilityHardwareSearch_VA;
            // Both fields accept angles between DmsToRadian(7200) and DmsToRadian(180000). This
            // matches the range noted on SearchPrmIO's defaults.
            ViewVA.Min = Angle.DmsToRadian(7200);
            ViewVA.Max = Angle.DmsToRadian(180000);
            ViewVA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewVA.StackPath
                = StackTool.GetStackPath
                    (null
                    , "Common" + StackTool.SplitKey
                              + "SearchRangeVA");
            ViewList.Add(ViewVA);

            // HA
            ViewHA = new ViewAngle();
            ViewHA.TextMain = Resources.UtilityHardwareSearch_HA;
            ViewHA.Min = Angle.DmsToRadian(7200);
            ViewHA.Max = Angle.DmsToRadian(180000);
            ViewHA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHA.StackPath
                = StackTool.GetStackPath
                    (null
                    , "Common" + StackTool.SplitKey
                              + "SearchRangeHA");
            ViewList.Add(ViewHA);
        }

        #endregion

        #region == 検索 ==

        #region == プロパティ ==

        /// <summary>
        /// サーチオペレーション
        /// </summary>
        private TsSearchOperation SearchOperation { get; set; }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        private bool IsCancel { get; set; }

        /// <summary>
        /// 総合観測操作制御
        /// </summary>
        private TSControl TSControl { get; set; }

        /// <summary>
        /// Records why the last search failed. SearchMain and CheckSearchFinshed set it, and
        /// ShowMessage reads it.
        /// </summary>
        private ErrorType Errorcode { get; set; }

        #endregion

        #region == 検索 ==

        public async Task<bool> Search(bool isConfirmLocked = true)
        {
            // Writing the stack first makes ViewVA.Item and ViewHA.Item reflect the stored entries
            // before SearchMain reads them.
            WriteStack();

            return await SearchMain(isConfirmLocked);
        }

        // ReSharper disable UnusedMember.Global
        public async Task<bool> ShowMessage(bool ret)
        {
            // On failure, only NotFindTarget and NonPrismTarget show a warning. None, Cancel and
            // CommunicationError return false silently; None is what remains, for example, when
            // the instrument was not connected.
            if (ret)
            {
                Sound.Play(Sound.CommonSound.TSC2_SearchCompleted);
                await MesBox.ShowOKAsync(Resources.UtilityHardwareSearchMessage_Succsess);
                return true;
            }

            {
                switch (Errorcode)
                {
                    case ErrorType.NotFindTarget:
                        MesBox.ShowWarning(Resources.UtilityHardwareSearchMessage_Failed);
                        break;

                    case ErrorType.NonPrismTarget:
                        MesBox.ShowWarning(Resources.UtilityHardwareSearchMessage_FailedNonPrism);
                        break;
                }

                return false;
            }
        }
        // ReSharper restore UnusedMember.Global

        /// <summary>
        /// 検索を行います。
        /// </summary>
        /// <param name="isConfirmLocked">ロック判断フラグ</param>
        private async Task<bool> SearchMain(bool isConfirmLocked = true)
        {
            // 検索設定のセット
            var prmSearch = new SearchPrmIO();
            // The entered range is persisted before the TSControl null check, so it is saved even
            // when no search can run.
            prmSearch.Read();
            prmSearch.SearchVA = ViewVA.Item;
            prmSearch.SearchHA = ViewHA.Item;
            prmSearch.Write();
            var prmHardware = new HardwarePrmIO();
            prmHardware.Read();

            if (TSControl == null)
            {
                return false;
            }

            // Errorcode and IsCancel are reset on each call, so a flag left by an earlier search
            // cannot end this one.
            Errorcode = ErrorType.None;

            IsCancel = false;

            // A TARGET_DR (non-prism) target ends the search before it starts. CheckTargetType can
            // switch the target to a prism beforehand.
            if (TSControl.TargetType == TSControl.MsrTarget.TARGET_DR)
            {
                Errorcode = ErrorType.NonPrismTarget;
                return false;
            }

            if (TSControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                // Angle updating stays enabled while CheckSearchFinshed reads MeasureAngleData,
                // and is disabled on both the failure and the success paths.
                TSControl.AngleUpdateEnabled = true;

                // 現在角度取得
                var orgHA = TSControl.MeasureAngleData.HA;
                var orgVA = TSControl.MeasureAngleData.VA;
                
                SearchOperation = TSControl.Search(ViewHA.Item, ViewVA.Item);
                
                // 検索が終わるまで待つ
                var lockRet = await CheckSearchFinshed(orgHA, orgVA);
                if (!lockRet)
                {
                    TSControl.AngleUpdateEnabled = false;
                    return false;
                }

                TSControl.AngleUpdateEnabled = false;

                // 検索情報の読み取りロック？
                var finded = await IsTargetLocked(TSControl);
                // A null result means the connection was lost while checking for a lock; false
                // means no lock within the polling limit.
                if (finded == null)
                {
                    Errorcode = ErrorType.CommunicationError;
                    return false;
                }

                if (finded.Value)
                {
                    // Auto-focus runs only when isConfirmLocked is true and the hardware setting
                    // enables it. The search returns true either way.
                    if (isConfirmLocked)
                    {
                        if (prmHardware.AutoFocus)
                        {
                            await Task.Run(() => TSControl.FocusAutoAdjustmentNoThread(false));
                        }
                    }

                    return true;
                }

                // This point is reached only when a connected search found no lock. A disconnected
                // instrument skips straight to false with Errorcode still None.
                Errorcode = ErrorType.NotFindTarget;
            }

            return false;
        }

        /// <summary>
        /// ターゲットタイプ指定を確認/選択させる
        /// </summary>
        /// <param name="targetSetData">[in/opt] ターゲットタイプ</param>
        /// <returns>true/false</returns>
        public async Task<bool> CheckTargetType(TargetSetData targetSetData)
        {
            // Non-prism targets prompt the user. Accepting switches the first target-set entry to
            // Prism, saves it and reapplies it to the instrument. Declining shows a warning and
            // returns false. Any other target type returns true unchanged.
            var ret = true;

            if (TSControl.TargetType == TSControl.MsrTarget.TARGET_DR)
            {
                if (await MesBox.ShowQuestionAsync(Resources.UtilityHardwareSearchMessage_ChangeToPrism))
                {
                    // 現在のターゲット情報の取得
                    TargetSetReg.SetCurrentIndex(0);
                    targetSetData = TargetSetReg.ReadCurrent();

                    // 1セル目をプリズムに
                    targetSetData.TargetType = TargetSetData.TargetTypeDefinition.Prism;

                    // レジストリ更新
                    TargetSetReg.WriteCurrent(targetSetData);

                    // 再度ターゲットセットを行う
                    TargetSetTool.SetTSControl(TSControl, targetSetData);

                    ret = true;
                }
                else
                {
                    // キャンセル:ダイアログ表示
                    MesBox.ShowWarning(Resources.UtilityHardwareSearchMessage_FailedNonPrism);

                    ret = false;
                }
            }

            // TargetSetData ends up as either the passed argument or the re-read, prism-switched
            // set when the user accepted.
            this.TargetSetData = targetSetData;
            return ret;
        }

        public string GetProgressMessage(TargetSetData targetSetData)
        {
            var prismType = targetSetData.TargetType;

            // Prism-type targets get a message that includes their prism ID, for example "target
            // ID, 3, searching" laid out by the format resource. Every other type gets the plain
            // searching text.
            switch (prismType)
            {
                case TargetSetData.TargetTypeDefinition.Prism:
                case TargetSetData.TargetTypeDefinition.Ts_350_HT:
                case TargetSetData.TargetTypeDefinition.Ref_30mmPrism1:
                case TargetSetData.TargetTypeDefinition.Ref_62mmPrism1:
                case TargetSetData.TargetTypeDefinition.Ref_62mmPrism2:
                    return string.Format(Resources.UtilityHardwareSearchMessage_ProgressMessageFormat, Resources.TargetSet_TargetID, targetSetData.PrismID, Resources.CommonMessage_ProgressSearching);

                default:
                    return Resources.CommonMessage_ProgressSearching;
            }
        }

        /// <summary>
        /// 検索が完了するまで待ちます。
        /// </summary>
        /// <returns>非同期ハンドラ</returns>
        private async Task<bool> CheckSearchFinshed(Angle originalHA, Angle originalVA)
        {
            var tsControl = TSControl;

            // Without a controller or a running operation there is nothing to wait for. The method
            // returns false and leaves Errorcode unchanged.
            if ((tsControl != null) && (SearchOperation != null))
            {
                // Five recent HA/VA samples are kept in a ring buffer to detect when the
                // instrument has stopped moving.
                const int CheckDataCount = 5;
                var checkDataHA = new Angle[CheckDataCount];
                var checkDataVA = new Angle[CheckDataCount];

                var ringCount = 0;
                var timeCount = 0;

                for (var i = 0; i < checkDataHA.Length; i++)
                {
                    // Filling the buffer with DataEmpty keeps the stillness test from passing
                    // until all five slots hold real samples.
                    checkDataHA[i] = Angle.DataEmpty;
                    checkDataVA[i] = Angle.DataEmpty;
                }

                // The loop polls every 500 ms and checks disconnection first, then cancellation,
                // then stillness.
                while (!SearchOperation.IsFinished())
                {
                    //接続状態判断
                    if (tsControl.ConnectionState != TSControl.TConnectionState.Connected)
                    {
                        SearchOperation = null;
                        Errorcode = ErrorType.CommunicationError;
                        return false;
                    }

                    // 検索キャンセル
                    if (IsCancel)
                    {
                        //キャンセルを戻り待ち状態で実行するとバグるのでキャンセルの処理完了を待つ
                        while (!SearchOperation.IsFinished())
                        {
                            await Task.Delay(10);
                            if (tsControl.ConnectionState != TSControl.TConnectionState.Connected)
                            {
                                break;
                            }
                        }

                        TurnTo(tsControl, originalHA, originalVA);

                        // Clearing SearchOperation is also the signal that lets SearchCancel's
                        // wait loop end.
                        SearchOperation = null;
                        Errorcode = ErrorType.Cancel;
                        return false;
                    }

                    // キャンセル・検索実施中に大きな角度移動が発生
                    if (timeCount > 20)
                    {
                        // Sampling starts only after timeCount exceeds 20, that is after 21 polls
                        // or roughly 10.5 s. Each later poll stores rounded angles at ringCount %
                        // 5. Once slots 0 and 4 are filled, five equal samples in a row (about 2 s
                        // without movement) cancel the operation and return success.
                        var pHA = tsControl.MeasureAngleData.HA;
                        var pVA = tsControl.MeasureAngleData.VA;
                        checkDataHA[ringCount % checkDataHA.Length] = RoundCalc.Round(pHA);
                        checkDataVA[ringCount % checkDataVA.Length] = RoundCalc.Round(pVA);

                        // ringCount wraps to 0 instead of overflowing. The modulo index stays
                        // within 0 to 4 either way.
                        if (ringCount == int.MaxValue)
                        {
                            ringCount = 0;
                        }
                        else
                        {
                            ringCount++;
                        }

                        // Slots 0 and 4 are first both non-empty after the fifth sample, so the
                        // full comparison runs only once the buffer is full.
                        if ((checkDataHA[0] != Angle.DataEmpty) && (checkDataHA[checkDataHA.Length - 1] != Angle.DataEmpty))
                        {
                            var isFinish = true;
                            for (var i = 1; i < checkDataHA.Length; i++)
                            {
                                if ((checkDataHA[0] != checkDataHA[i])
                                    || (checkDataVA[0] != checkDataVA[i]))
                                {
                                    isFinish = false;
                                    break;
                                }
                            }

                            if (isFinish)
                            {
                                SearchOperation.Cancel();
                                SearchOperation = null;
                                return true;
                            }
                        }
                    }
                    else
                    {
                        timeCount++;
                    }

                    await Task.Run(() => Thread.Sleep(500));
                }

                // A cancel that arrives just as the operation finishes on its own still turns the
                // instrument back and reports Cancel.
                if (IsCancel)
                {
                    TurnTo(tsControl, originalHA, originalVA);

                    SearchOperation = null;
                    Errorcode = ErrorType.Cancel;
                    return false;
                }

                // A normal finish returns true. Whether a target was actually locked is checked
                // afterwards by IsTargetLocked.
                SearchOperation = null;
                return true;
            }

            SearchOperation = null;
            return false;
        }

        /// <summary>
        /// プリズムをロックしているかどうかを返します。
        /// </summary>
        /// <returns>プリズムをロックしているかどうか。</returns>
        private static async Task<bool?> IsTargetLocked(TSControl tsControl)
        {
            if (tsControl != null)
            {
                var count = 0;
                // Polls every 100 ms. After 10 unsuccessful waits, about 1 s, it returns false. A
                // lost connection or a null controller returns null instead.
                while (!tsControl.IsTargetIdLocked)
                {
                    if (tsControl.ConnectionState != TSControl.TConnectionState.Connected)
                    {
                        return null;
                    }

                    if (count == 10) // 10回連続でロック数を超える場合
                    {
                        return false;
                    }

                    await Task.Run(() => Thread.Sleep(100));
                    count++;
                }

                return true;
            }
        
            return null;
        }

        private static void TurnTo(TSControl tsControl, Angle originalHA, Angle originalVA)
        {
            // The turn back runs only when both starting angles have values and the instrument is
            // still connected. It runs synchronously on the caller's thread.
            if ((tsControl != null)
                && originalHA.HasValue
                && originalVA.HasValue
                && (tsControl.ConnectionState == TSControl.TConnectionState.Connected))
            {
                tsControl.TurnTo(originalHA, originalVA, true);
            }
        }

        #endregion

        /// <summary>
        /// すべてのUIコントロールに対しデータを書き込みます。
        /// </summary>
        private void WriteStack()
        {
            ViewVA.WriteStack();
            ViewHA.WriteStack();

            // 画面を明示的に更新
            ViewVA.ReadStack();
            ViewHA.ReadStack();
        }

        #endregion

        #region == 検索キャンセル ==

        /// <summary>
        /// 検索キャンセル
        /// </summary>
        public async void SearchCancel()
        {
            try
            {
                // IsCancel is set before Cancel so the polling loop takes its cancel branch. The
                // method then waits until that loop clears SearchOperation.
                if (SearchOperation != null)
                {
                    IsCancel = true;

                    SearchOperation.Cancel();

                    while (SearchOperation != null)
                    {
                        // Because the method is async void, callers cannot await the wait, and any
                        // exception from the loop is swallowed by the catch below.
                        await Task.Run(() => { Thread.Sleep(100); });
                    }
                }
            }
            catch
            {
                //意味無し
            }
        }

        #endregion

        public ViewAngle ViewVA { get; private set; }

        public ViewAngle ViewHA { get; private set; }

        #region Property

        public TargetSetData TargetSetData { get; private set; }

        public enum OptionMenuItem
        {
            Joystick = 0,
            /// <summary>
            /// JoystickSearch is an alias with the same value, 0, as Joystick.
            /// </summary>
            JoystickSearch = Joystick,
        }

        private enum ErrorType
        {
            None,
            Cancel,
            NotFindTarget,
            NonPrismTarget,
            CommunicationError
        }

        public static string TabName
        {
            get { return Resources.UtilityHardwareSettingSubMenu_Search; }
        }

        #endregion

        public override void OnInitialzeView()
        {
            // The stored range, or the SearchPrmIO defaults when none is stored, fills both fields
            // each time the tab is shown.
            var prmSearch = new SearchPrmIO();
            prmSearch.Read();
            ViewVA.Item = prmSearch.SearchVA;
            ViewHA.Item = prmSearch.SearchHA;
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // The chosen stack entry goes to whichever angle field is selected; any other
            // selection is ignored.
            if (SelItem == ViewVA)
            {
                await ViewVA.SetStackItem(item);
            }
            else if (SelItem == ViewHA)
            {
                await ViewHA.SetStackItem(item);
            }
        }
    }
}
