/*
 * Runs a demonstration script against the instrument. Demo reads demo_default.scp from the asset
 * folder, parses it into commands, and runs them on a worker task through DemoControl, repeating
 * the whole list ViewCount times or endlessly when the count is 0. Stopping is cooperative:
 * DemoStop clears m_ThreadEnd under m_StopLock and spins until the worker sets the flag back. The
 * worker does this after it finishes a command, or during DoDemo's cleanup. The static m_Running
 * and m_ThreadEnd are shared by every instance. On exit DoDemo cancels a pending search, turns off
 * the laser pointer and track light, and restores the auto-lock state recorded when Demo started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Utility = ObveDex.Mobile.App.Utility;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 設定項目 アプリ設定 >デモ設定
    /// </summary>
    public class UtilityDemoView : BaseView
    {
        /// <summary>
        /// Holds the auto-lock state captured at the start of Demo; stopLight uses it when the demo
        /// ends.
        /// </summary>
        private bool m_IsAutoLock;

        #region メンバ変数
        /// <summary>
        /// Resolved once, when the type is first used, so every run reads this same script file.
        /// </summary>
        private static readonly string DefaultFile = Path.Combine(Utility.GetAssertFolder(), "demo_default.scp");

        //デモ制御
        private DemoControl m_Instance;

        /// <summary> デモ処理終了フラグ </summary>
        private static volatile bool m_ThreadEnd = false;

        /// <summary> True while DoDemo is running. </summary>
        private static bool m_Running = false;

        /// <summary> Guards m_Running and the stop request. </summary>
        private static readonly object m_StopLock = new object();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UtilityDemoView(TSControl tsControl)
        {
            TSControl = tsControl;
            ViewTitle = Properties.Resources.AppSettDemo_Demo;
            // Initialize must run before the list is built, because it creates the ViewCount and
            // ViewSound rows added below.
            Initialize();

            //ビューのリストをセット (リストに追加された順番で表示される)
            ViewList = new List<BaseViewObject>();
            ViewList.Add(ViewCount);
            ViewList.Add(ViewSound);
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        private void Initialize()
        {
            // デモ実行回数
            ViewCount = new ViewInt(0, 100, 0)
            {
                TextMain = Properties.Resources.AppSettDemo_Number,
                UnitString = Properties.Resources.AppSettDemo_NumberUnit,
            };
            // サウンド再生
            ViewSound = new ViewBool(false)
            {
                TextMain = Properties.Resources.AppSettDemo_Sound
            };
        }

        private TSControl TSControl { get; set; }
        #endregion

        #region プロパティ
        /// <summary>
        /// デモ実行回数
        /// </summary>
        public ViewInt ViewCount { get; private set; }
        /// <summary>
        /// サウンド再生選択
        /// </summary>
        public ViewBool ViewSound { get; private set; }

        /// <summary>
        /// デモ処理終了フラグ
        /// </summary>
        public static bool ThreadEnd
        {
            get { return m_ThreadEnd; }
        }

        /// <summary>
        /// デモ開始時の自動視準状態
        /// </summary>
        public bool IsAutoLock
        {
            get { return m_IsAutoLock; }
            private set { m_IsAutoLock = value; }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// デモの実行
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Demo()
        {
            if (TSControl == null)
            {
                return false;
            }
            // Recorded before the run so that stopLight can switch auto-lock back on if it was on.
            m_IsAutoLock = TSControl.IsAutoLockMode();
            var scriptList = new List<string>();

            // Read and parse errors are shown to the user inside ReadFile. Demo then returns false
            // without creating DemoControl or starting the worker.
            if (!ReadFile(ref scriptList))
            {
                return false;
            }

            m_Instance = new DemoControl(TSControl, ViewSound.Item);

            // m_ThreadEnd true means no stop has been requested. m_Running tells DemoStop whether
            // there is a worker to wait for.
            lock (m_StopLock)
            {
                m_ThreadEnd = true;
                m_Running = true;
            }

            // Demo completes only after the whole run has ended, cleanup included.
            await Task.Run(() => { DoDemo(scriptList); });

            return true;
        }

        /// <summary>
        /// 自動観測スクリプトの読み込み 読込のエラーは画面で表示する
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        private bool ReadFile(ref List<string> scriptList)
        {
            //自動観測スクリプトファイルの読込
            var analysis = new DemoScriptAnalysis();
            var scriptFileString = new List<string>();
            if (analysis.ReadScriptFile(DefaultFile, ref scriptFileString) == false)
            {
                MesBox.ShowError(Properties.Resources.AppSettDemo_ErrorMessageFailedLoadScriptFile);
                return false;
            }
            scriptList = new List<string>();
            var errLineno = 0;
            var errType = analysis.AnalysisList(scriptFileString, ref scriptList, ref errLineno);
            if (errType != DemoScriptAnalysis.ErrType.Noerr)
            {
                MesBox.ShowError("Error:" + errType + "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 自動観測スクリプトの実行
        /// </summary>
        /// <param name="listString"></param>
        private void DoDemo(List<string> listString)
        {
            if (listString == null)
            {
                return;
            }

            //マルチスレッドで同時にアクセスしてしまうコマンド回避対応
            TSControl.AngleUpdateEnabled = true;

            // An exception from a script command ends the run without a message, and the finally
            // block still does the cleanup.
            try
            {

                if (listString != null)
                {
                    // A count of 0 means repeat until stopped: count becomes 1 and i is never
                    // incremented. A count of 3 runs the list three times unless ProcCommandLoop
                    // reports a stop.
                    var isInfinite = ViewCount.Item == 0;
                    var count = isInfinite ? 1 : ViewCount.Item;
                    var i = 0;
                    while (i < count)
                    {
                        if (ProcCommandLoop(listString))
                        {
                            break;
                        }

                        if (!isInfinite)
                        {
                            i++;
                        }

                    }
                }
            }
            catch
            {
                //何もしない
            }
            finally
            {
                //検索処理を中止する
                if (m_Instance.TsSearchOperation != null)
                {
                    // A search that is still running is cancelled, and the reference is cleared
                    // either way.
                    if (!m_Instance.TsSearchOperation.IsFinished())
                    {
                        m_Instance.TsSearchOperation.Cancel();
                    }
                    m_Instance.TsSearchOperation = null;
                }

                stopLight();

                //戻し
                TSControl.AngleUpdateEnabled = false;

                // Setting m_ThreadEnd to true here also releases a DemoStop that is still
                // spinning.
                lock (m_StopLock)
                {
                    m_Running = false;
                    m_ThreadEnd = true;
                }
            }
        }

        /// <summary>
        /// コマンドのループ処理
        /// </summary>
        private bool ProcCommandLoop(List<string> listString)
        {
            if(listString == null)
            {
                return false;
            }
            foreach (var cmd in listString)
            {
                ProcCommand(m_Instance, cmd);

                // After each command a cleared flag means DemoStop asked to stop. The flag is set
                // back to true, which releases DemoStop's wait, and true is returned so DoDemo
                // leaves its loop. A stop is therefore noticed only between commands.
                if (!m_ThreadEnd)
                {
                    m_ThreadEnd = true;
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="sender">自分クラス</param>
        /// <param name="input">処理記述</param>
        private void ProcCommand(DemoControl sender, string input)
        {
            if (sender == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(input))
            {
                return;
            }

            var command = string.Empty;
            var cmdPrm = string.Empty;
            if (!DivideCommand(input, ref command, ref cmdPrm))
            {
                return;
            }

            // MESSAGE lines are skipped. Any other keyword is looked up in
            // DemoCommand.CmdTblDemoCommand and invoked with the parameter text.
            if (command == @"MESSAGE")
            {
                return;
            }

            DemoCommand.CmdTblDemoCommand[command].Invoke(sender, cmdPrm);
        }

        /// <summary>
        /// コマンドとコマンドパラメータを分割する
        /// </summary>
        /// <param name="input">表示通知メッセージ</param>
        /// <param name="keyword">コマンド ファンクションのキー</param>
        /// <param name="commandPrm">コマンドパラメータ</param>
        /// <returns></returns>
        private static bool DivideCommand(string input, ref string keyword, ref string commandPrm)
        {
            keyword = string.Empty;

            commandPrm = string.Empty;
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Splits at the first space, and the parameter keeps that leading space. For example,
            // "CMD a b" gives keyword "CMD" and parameter " a b". Text without a space becomes the
            // whole keyword with an empty parameter.
            var spaceIdx = input.IndexOf(" ");
            if (0 <= spaceIdx && spaceIdx < input.Length)
            {
                keyword = input.Substring(0, spaceIdx);
                commandPrm = input.Substring(spaceIdx, input.Length - spaceIdx);
            }
            else
            {
                keyword = input;
                commandPrm = string.Empty;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// ビューが選択されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
        }

        #region DeMo 中断メソッド

        /// <summary>
        /// DeMo 中断メソッド
        /// </summary>
        public void DemoStop()
        {
            // Asks DemoControl to cancel searching before the stop handshake below.
            m_Instance.SearchCancel = true;
            // Busy-waits until ProcCommandLoop or the end of DoDemo sets the flag back to true.
            // If no demo is running, this returns at once.
            lock (m_StopLock)
            {
                if (!m_Running)
                {
                    return;
                }
                m_ThreadEnd = false;
            }

            //DoDemoを止める
            do
            {
                //待つ
                //m_ThreadEnd = true で ループ脱出
            } while (!m_ThreadEnd);

            return;
        }

        #endregion

        #region ライト 制御メソッド
        private delegate void funcDelegate(string keyword, DemoControl sender, string e);

        /// <summary>
        /// デモのを終了時レーザー照射等を停止
        /// </summary>
        private void stopLight()
        {
            // Only a connected instrument is changed. Auto-lock is switched off first and turned
            // back on only if it was on when Demo started.
            if (TSControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                TSControl.LaserPointer = TSControl.HardwareSwitch.OFF;
                TSControl.Tracklight = TSControl.TracklightSwitch.OFF;
                TSControl.SetAutoLockMode(false);
                if(IsAutoLock)
                {
                    TSControl.SetAutoLockMode(true);
                }
            }

        }
        #endregion

    }
}
