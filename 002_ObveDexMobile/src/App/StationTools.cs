/*
 * Provides async checks that a station is set up before a feature runs, and asks for confirmation
 * before a finished setup is replaced. Each overload passes its arguments on, ending in
 * CheckStationSetup(Station, mode, showMsg). A null station or SetupDone false gives a warning and
 * false; in 3D mode a DataEmpty Z gives a different warning and false. ConfirmStationSetup asks
 * the question only when the station is already set up.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 器械差設置ツール
    /// </summary>
    public class StationTools
    {
        #region パブリックメソッド
        /// <summary>
        /// 器械局設置チェック
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>器械局設置済なら、true；未設定なら、メッセージ出力しfalse</returns>
        public static async Task<bool> CheckStationSetup(DataCenter dataCenter)
        {
            // The one-argument form checks in 2D, so Z is ignored and messages are shown.
            return await CheckStationSetup(dataCenter, false);
        }
        /// <summary>
        /// 器械局設置チェック（局設置後のみ使用可能な機能）
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="mode">false; 2D　true：3D</param>
        /// <returns>true:設置済　false；設置していない または Ｚルーズ</returns>
        public static async Task<bool> CheckStationSetup(DataCenter dataCenter, bool mode)
        {
            // dataCenter must be non-null; a null CurrentStation is handled by the final overload.
            return await CheckStationSetup(dataCenter.CurrentStation, mode);
        }

        /// <summary>
        /// 器械局設置チェック（局設置後のみ使用可能な機能）
        /// </summary>
        /// <param name="station"></param>
        /// <param name="mode">false; 2D　true：3D</param>
        /// <param name="showMsg">メッセージ表示</param>
        /// <returns>true:設置済　false；設置していない または Ｚルーズ</returns>
        public static async Task<bool> CheckStationSetup(Station station, bool mode, bool showMsg = true)
        {
            // 情報なければ、エラー
            if (station != null && station.SetupDone != false)
            {
                if (mode)
                {
                    // Zルーズなら、エラー
                    if (station.InstrumentCoordinate.Z == Distance.DataEmpty)
                    {
                        // With showMsg false the warning is skipped but the result is still false,
                        // so callers can test without a dialog.
                        if (showMsg) await MesBox.ShowWarningAsync(Resources.CommonMessage_Station3Dimention);
                        return false;
                    }

                }

                return true;
            }
            else
            {
                if (showMsg) await MesBox.ShowWarningAsync(Resources.CommonMessage_StationSetup);
                return false;
            }
        }
        #endregion //パブリックメソッド

        #region バブリックメソッド（現在の器械局設置再設定）
        /// <summary>
        /// 現在の器械局設置再設定
        /// </summary>
        /// <param name="station">器械局設置情報</param>
        /// <returns>OK:true</returns>
        public static async Task<bool> ConfirmStationSetup(Station station)
        {
            // Short-circuits: a null or not-set-up station returns true without a dialog;
            // otherwise the user's answer to the change question decides.
            return station == null || !station.SetupDone || 
                await MesBox.ShowQuestionAsync(
                    "器械設置済みです。" + System.Environment.NewLine +
                    "変更しますか？");

        }
        #endregion //パブリックメソッド
    }
}
