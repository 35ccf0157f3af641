using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測設（器械点設置）の観測画面のベースクラス
    /// 既知点・既知線・後方交会・基準点・後視点検定の各観測画面が継承する。
    /// 観測の流れ（測距・角度更新・OK）は BaseMeasureTSView のものをそのまま使う。
    /// </summary>
    public abstract class BaseStationSetupMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲットセッテイングデータ</param>
        protected BaseStationSetupMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
        }

        /// <summary>
        /// 観測を促すメッセージ（「～を観測してください」）を作成する
        /// </summary>
        /// <param name="value">観測する点の名称</param>
        /// <returns>メッセージ</returns>
        protected static string MeasureMessage(string value)
        {
            return BaseMeasure.MeasureMessage(value);
        }
    }
}
