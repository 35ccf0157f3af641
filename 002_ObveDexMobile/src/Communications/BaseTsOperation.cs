using Brimeto.Ssi;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// TSの非同期操作(ジョイスティック、サーチ等)の基本クラス
    /// </summary>
    public abstract class BaseTsOperation
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sensor">操作するセンサー</param>
        /// <param name="ssiInterface">操作を行うSSIインターフェース</param>
        protected BaseTsOperation(ISensor sensor, ISsiInterface ssiInterface)
        {
            this.Sensor = sensor;
            this.SsiInterface = ssiInterface;
        }

        /// <summary>
        /// 操作するセンサー
        /// </summary>
        protected ISensor Sensor { get; private set; }

        /// <summary>
        /// 操作を行うSSIインターフェース
        /// </summary>
        protected ISsiInterface SsiInterface { get; private set; }

        /// <summary>
        /// 実行中の処理を中断します。
        /// </summary>
        public abstract bool Cancel();

        /// <summary>
        /// インターフェースを破棄します。
        /// </summary>
        public abstract bool Destroy();

        /// <summary>
        /// 操作が完了しているかを取得します。
        /// </summary>
        public abstract bool IsFinished();

        /// <summary>
        /// 操作が終了するまで待ちます。
        /// </summary>
        public abstract bool WaitForFinish();

        /// <summary>
        /// 操作結果を取得します。
        /// </summary>
        public abstract bool DidFinishSuccessfully();
    }
}
