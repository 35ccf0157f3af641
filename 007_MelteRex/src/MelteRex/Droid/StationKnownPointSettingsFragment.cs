/*
 * Settings screen for the known-point station setup. It builds an AppSettKnownInstallView, and
 * when the base settings fragment runs its sub-thread work, the view stores its values. The shared
 * known-point logic data then reloads its parameters so later screens see them.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using static MelteRex.Droid.BaseDependOnOSCoreFragment;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「測量計算(TS搭載)」：「設定」画面「XX方向」画面フラグメント
    /// </summary>
    public class StationKnownPointSettingsFragment : BaseInitSettFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。継承先クラスで実装すること。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettKnownInstallView();
        }

        /// <summary>
        /// サブスレッドで行う処理を行います。継承先クラスで実装すること。
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                var instance = Instance as AppSettKnownInstallView;
                if (instance != null)
                {
                    //計算データを戻す
                    instance.DoWork();
                    // Reached only if the view's DoWork returned without throwing, so the reload
                    // picks up the values just stored; a missing view skips both steps.
                    GlobalData.StationKnownPointLogicData.ReloadParameter();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
