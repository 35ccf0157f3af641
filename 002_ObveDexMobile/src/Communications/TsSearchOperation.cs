using ObveDex.Mobile.Common;
using System;
using System.Threading;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.TotalStation.Search;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// Operation wrapper for a running prism search; the search state of the instrument tells
    /// whether it is done.
    /// </summary>
    public class TsSearchOperation : BaseTsOperation
    {
        /// <summary>
        /// 終了待ちの確認間隔(ms)
        /// </summary>
        private const int WaitInterval = 100;

        #region property
        private ISsiSearch ISsiInterface { get; set; }
        #endregion

        internal TsSearchOperation(ISensor sensor, ISsiSearch search)
            : base(sensor, search)
        {
            this.ISsiInterface = search;
        }

        /// <summary>
        /// サーチ中か
        /// </summary>
        private bool IsSearching()
        {
            // No sensor, no connection or no search interface counts as not searching.
            return this.ISsiInterface != null
                && this.Sensor != null
                && this.Sensor.ConnectionState == ConnectionState.Connected
                && this.ISsiInterface.SearchState == SearchState.Searching;
        }

        #region オーバーライドメソッド
        /// <summary>
        /// 実行中のサーチを中断します。
        /// </summary>
        /// <returns>
        /// true:中断した。
        /// false:中断しない(サーチしていない、または失敗)。
        /// </returns>
        public override bool Cancel()
        {
            try
            {
                if (IsSearching())
                {
                    this.ISsiInterface.CancelSearch();
                    return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// インターフェースを破棄します。
        /// </summary>
        public override bool Destroy()
        {
            // A search still running is stopped; the interface itself belongs to the sensor.
            if (this.ISsiInterface == null)
            {
                return false;
            }
            Cancel();
            return true;
        }
        /// <summary>
        /// サーチが完了しているかを取得します。
        /// </summary>
        /// <returns>
        /// true:サーチが完了している
        /// false:サーチが続いている、または状態を取得できない
        /// </returns>
        public override bool IsFinished()
        {
            try
            {
                // Like TsOperation, no sensor or no connection reads as not finished.
                if (this.Sensor == null || this.ISsiInterface == null)
                {
                    return false;
                }

                if (this.Sensor.ConnectionState != ConnectionState.Connected)
                {
                    return false;
                }

                return this.ISsiInterface.SearchState != SearchState.Searching;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }
        /// <summary>
        /// サーチが終了するまで待ちます。
        /// </summary>
        /// <returns>
        /// true:終了。
        /// false:未終了(接続が切れた等)。
        /// </returns>
        public override bool WaitForFinish()
        {
            while (IsSearching())
            {
                Thread.Sleep(WaitInterval);
            }
            return IsFinished();
        }
        /// <summary>
        /// 操作結果を取得します。
        /// </summary>
        /// <returns>
        /// true:サーチが終了した。
        /// false:終了していない。
        /// </returns>
        public override bool DidFinishSuccessfully()
        {
            // The search interface reports no found/not found result; whether a prism was locked
            // is read from the instrument afterwards.
            return IsFinished();
        }
        #endregion
    }
}
