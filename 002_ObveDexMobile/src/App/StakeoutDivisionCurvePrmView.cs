/*
 * Reuses the curve parameter screen on the curve offset data held by a division-curve logic,
 * changing only the title; a null logic leaves the screen with no data.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 曲線分割杭打ちの曲線パラメータ入力画面（分割の曲線オフセットのデータを編集します）
    /// </summary>
    public class StakeoutDivisionCurvePrmView : StakeoutCurveOffsetPrmView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">曲線分割のデータ</param>
        public StakeoutDivisionCurvePrmView(StakeoutDivisionCurveLogic data)
            : base(data?.StakeoutCurveOffsetLogic)
        {
            ViewTitle = Properties.Resources.MainMenu_Stakeout_Division;
        }
    }
}
