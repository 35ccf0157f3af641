using System;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち画面の間で受け渡す情報（杭打ち中の点、一覧で選んだ位置、杭打ち後に戻る画面）
    /// </summary>
    public class StakeoutLogic
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public StakeoutLogic(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.SelectIndex = -1;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 杭打ち中の点の情報
        /// </summary>
        public StakeoutInfo StakeoutInfo { get; set; }

        /// <summary>
        /// 一覧で選んだ点の位置（未選択は -1）
        /// </summary>
        public int SelectIndex { get; set; }

        /// <summary>
        /// 杭打ち後に戻る画面
        /// </summary>
        public Type BackPageType { get; set; }
    }
}
