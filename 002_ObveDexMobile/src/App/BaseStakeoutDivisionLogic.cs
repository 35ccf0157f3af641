/*
 * Holds the shared state for dividing a stakeout span into stake points: the start and end
 * coordinates with their raw observations, a division count or pitch, the division style and way,
 * and the resulting StakeoutInfo list. Subclasses for line, circle and curve set the style and
 * load their own count and pitch. The map and list views read CoordP1, CoordP2 and StakeoutInfos
 * to draw and list the points. Clear and ClearCoordinate perform the same resets.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 等分割計算ロジック
    /// </summary>
    public abstract class BaseStakeoutDivisionLogic : BaseReferncePositionData
    {
        /// <summary>
        /// 等分出寸種別
        /// </summary>
        public enum DivisionStyle
        {
            /// <summary>
            /// 直線
            /// </summary>
            Line,
            /// <summary>
            /// 円
            /// </summary>
            Circle,
            /// <summary>
            /// 曲線
            /// </summary>
            Curve,
        }

        /// <summary>
        /// 等分方式
        /// </summary>
        public enum Division_Way
        {
            /// <summary>
            /// 分割
            /// </summary>
            Division,
            /// <summary>
            /// ピッチ
            /// </summary>
            Pitch,
        }

        /// <summary>
        /// 始点
        /// </summary>
        public SurveyCoordinate CoordP1 { get; set; }

        /// <summary>
        /// 終点
        /// </summary>
        public SurveyCoordinate CoordP2 { get; set; }

        /// <summary>
        /// 始点の観測生データ
        /// </summary>
        public BaseRawData RawDataP1 { get; set; }

        /// <summary>
        /// 終点の観測生データ
        /// </summary>
        public BaseRawData RawDataP2 { get; set; }

        /// <summary>
        /// 分割数
        /// </summary>
        public int DivisionNum { get; set; }

        /// <summary>
        /// ピッチ
        /// </summary>
        public Distance DivisionPitch { get; set; }

        /// <summary>
        /// 等分種別
        /// </summary>
        public DivisionStyle DisisionType { get; set; }

        /// <summary>
        /// 等分方式
        /// </summary>
        public Division_Way DivisionWay { get; set; }

        /// <summary>
        /// 等分結果リスト
        /// </summary>
        public List<StakeoutInfo> StakeoutInfos { get; set; }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="dataCenter"></param>
        public BaseStakeoutDivisionLogic(DataCenter dataCenter)
        {
            // DataCenter and the PT coordinate and raw data come from the base reference-position
            // class. All six point holders get fresh objects here, so readers never meet null.
            // StakeoutInfos is left unassigned.
            this.DataCenter = dataCenter;
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();
            CoordPT = new SurveyCoordinate();
            RawDataP1 = new BaseRawData();
            RawDataP2 = new BaseRawData();
            RawDataPT = new BaseRawData();
        }

        /// <summary>
        /// 始終点・基準点座標・杭打ちの情報をクリアする
        /// </summary>
        public override void Clear()
        {
            // Coordinates are replaced by new instances rather than edited, so any object handed
            // out earlier keeps its old values.
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();

            CoordPT = new SurveyCoordinate();
            // Each raw data slot takes whatever RawDataTool.Empty returns for its current object,
            // so the reference may change.
            RawDataP1 = Common.RawDataTool.Empty(RawDataP1);
            RawDataP2 = Common.RawDataTool.Empty(RawDataP2);
            RawDataPT = Common.RawDataTool.Empty(RawDataPT);
            // StakeoutInfos is never created in this class and may still be null. The list is
            // emptied in place, so anyone holding the same list also sees it empty.
            if (StakeoutInfos != null)
            {
                StakeoutInfos.Clear();
            }
        }

        /// <summary>
        /// Resets the same points, raw data and results as Clear. Unlike Clear it is not an
        /// override, so callers must invoke it through this type.
        /// </summary>
        public void ClearCoordinate()
        {
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();

            CoordPT = new SurveyCoordinate();
            RawDataP1 = Common.RawDataTool.Empty(RawDataP1);
            RawDataP2 = Common.RawDataTool.Empty(RawDataP2);
            RawDataPT = Common.RawDataTool.Empty(RawDataPT);
            if (StakeoutInfos != null)
            {
                StakeoutInfos.Clear();
            }
        }
    }
}
