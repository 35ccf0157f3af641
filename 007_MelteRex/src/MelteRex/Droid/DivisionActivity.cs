/*
 * Entry to the division calculation. The activity opens a sub menu of line, circle and curve
 * divisions. Picking an item replaces GlobalData.StakeoutDivisionLogic with the logic of that kind
 * and forces its SelectWayCoord to NO. It also resets GlobalData.CogoLogic, then opens the first
 * input fragment for that kind. Later fragments cast the shared division logic to the kind set
 * here.
 */
using Android.App;
using Android.Content.PM;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 分割計算アクティビティ
    /// </summary>
    [Activity(Name = "MelteRex.Droid.DivisionActivity",
        Label = "@string/MainMenu_Cogo_Division",
        Theme = "@style/android_height",
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleInstance)]
    public class DivisionActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションのタイトル
        /// </summary>
        public override string ApplicationTitle { get { return AppResources.MainMenu_Cogo_Division; } }

        /// <summary>
        /// アプリケーション初期化
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // The sub menu is the first fragment shown; the bundle is passed on so a
                // re-created activity can restore its state.
                StartFragment(bundle, typeof(CogoDivisionSubMenuFragment));
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 分割計算サブメニューフラグメント
    /// </summary>
    public class CogoDivisionSubMenuFragment : BaseFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CogoDivisionSubMenuView();
        }

        /// <summary>
        /// リストビューアイテムがクリック
        /// </summary>
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The clicked item is read as a ViewDetail; GetMenuItem decides whether it maps to
                // a menu entry.
                ViewDetail vwObj = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // menuItem starts at 0 and is used only when GetMenuItem returns true and sets it.
                CogoDivisionSubMenuView.MenuItem menuItem = 0;
                if (SelectItemData.GetMenuItem(vwObj, ref menuItem) == true)
                {
                    switch (menuItem)
                    {
                        // Each case follows the same order. It makes a fresh division logic, sets
                        // SelectWayCoord to NO, and clears CogoLogic so no result from an earlier
                        // calculation carries over. Only then does it navigate.
                        case CogoDivisionSubMenuView.MenuItem.DivisionLine:
                            GlobalData.StakeoutDivisionLogic = new StakeoutDivisionLineLogic(GlobalData.DataCenter);
                            //強制的に「計算点選択しない」に設定
                            GlobalData.StakeoutDivisionLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.NO;

                            // 座標計算のクリア
                            GlobalData.CogoLogic = new CogoLogic();

                            // 分割計算データの入力（基準線）に進みます。
                            StartFragmentEx(typeof(CogoDivisionLineReferencePositionFragment));

                            break;
                        case CogoDivisionSubMenuView.MenuItem.DivisionCircle:
                            GlobalData.StakeoutDivisionLogic = new StakeoutDivisionCircleLogic(GlobalData.DataCenter);
                            //強制的に「計算点選択しない」に設定
                            GlobalData.StakeoutDivisionLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.NO;

                            // 座標計算のクリア
                            GlobalData.CogoLogic = new CogoLogic();

                            // 分割計算データの入力（基準円）に進みます。
                            StartFragmentEx(typeof(CogoDivisionCircleReferencePositionFragment));
                            break;
                        // The curve kind first opens the curve parameter fragment, not a
                        // reference-position fragment; line and circle go straight to their
                        // reference-position input.
                        case CogoDivisionSubMenuView.MenuItem.DivisionCurve:
                            GlobalData.StakeoutDivisionLogic = new StakeoutDivisionCurveLogic(GlobalData.DataCenter);
                            //強制的に「計算点選択しない」に設定
                            GlobalData.StakeoutDivisionLogic.SelectWayCoord = BaseReferncePositionData.DefSelectWayCoord.NO;

                            // 座標計算のクリア
                            GlobalData.CogoLogic = new CogoLogic();

                            // 分割計算データの入力（基準曲線）に進みます。
                            StartFragmentEx(typeof(CogoDivisionCurvePrmFragment));

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
