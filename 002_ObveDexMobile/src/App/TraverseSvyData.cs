using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 結線系観測のデータ部分
    /// </summary>
    public class TraverseSvyData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TraverseSvyData()
        {
            Clear();
        }

        /// <summary>
        /// 現在の測点
        /// </summary>
        public int PointIndex { get; set; }

        /// <summary>
        /// 測定点リスト
        /// </summary>
        public List<TraversePointData> PointDataList { get; set; }

        /// <summary>
        /// 後視方向測定点リスト
        /// </summary>
        public List<TraversePointData> PointBackList { get; set; }

        /// <summary>
        /// セット１２はディレクションを使用する条件式の結果表示用
        /// </summary>
        public List<TraverseResultData> ResultDataList { get; set; }

        /// <summary>
        /// ハンドルHzの初期値
        /// </summary>
        public Angle InitHAngle { get; set; }

        /// <summary>
        /// 縦横交差法
        /// </summary>
        public bool IsRLMode { get; set; }

        /// <summary>
        /// ローカルデータクリア
        /// </summary>
        public void Clear()
        {
            // Point index 0 is the backsight, matching the slot TraverseData checks when it
            // decides whether a set is finished.
            PointIndex = 0;
            PointDataList = new List<TraversePointData>();
            PointBackList = new List<TraversePointData>();
            ResultDataList = new List<TraverseResultData>();
            // DataEmpty marks that no starting horizontal angle has been set yet.
            InitHAngle = Angle.DataEmpty;
            // Clearing always turns off the cross method, so the mode has to be set again for each
            // new survey.
            IsRLMode = false;
        }
    }
}
