/*
 * Settings screen reached from the options menu of both selection screens. It builds an
 * AppSettUserInstallView, and in the base fragment's sub-thread work the view stores its values.
 * The resection parameters are then re-read into Prm.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using static MelteRex.Droid.BaseDependOnOSCoreFragment;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「測量計算(TS搭載)」：「距離・方向後方交会」：「リモートコントロール可能点選択」タブ「設定」画面フラグメント
    /// </summary>
    public class StationResectionPointSettingsFragment : BaseInitSettFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。継承先クラスで実装すること。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettUserInstallView();
        }

        /// <summary>
        /// サブスレッドで行う処理を行います。継承先クラスで実装すること。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                var instance = Instance as AppSettUserInstallView;
                if (instance != null)
                {
                    //計算データを戻す
                    instance.DoWork();
                }
                // Prm.Read sits outside the null check, so Prm is refreshed on every call; the
                // results screen reads it again before choosing its next screen.
                GlobalData.StationResectionPointLogicData.Prm.Read();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
