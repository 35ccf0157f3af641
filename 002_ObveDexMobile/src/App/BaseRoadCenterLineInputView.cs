using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／中心線入力画面の基底クラス
    /// 始点・要素・方向角距離・変向点の入力画面は座標を選べるので拠点位置取得のビューから派生します。
    /// </summary>
    public abstract class BaseRoadCenterLineInputView : BaseReferencePositionView
    {
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        protected BaseRoadCenterLineInputView()
        {
        }

        /// <summary>
        /// 派生クラスの Initialize が DataCenter を読むので、先に設定します。
        /// </summary>
        protected BaseRoadCenterLineInputView(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
        }

        protected DataCenter DataCenter { get; set; }

        /// <summary>
        /// 編集する対象のID（0：新規）
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 挿入する位置（-1：追加・編集）
        /// </summary>
        public int Index { get; set; } = -1;

        /// <summary>
        /// 入力を確認して格納します。
        /// </summary>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public abstract Task<bool> OnDoWork();
    }
}
