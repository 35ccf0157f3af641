/*
 * Runs the area calculation screen as two steps that share one logic object held in
 * GlobalData.CalcAreaLogic. The activity creates that logic and opens the input map fragment. When
 * the input view's DoWork succeeds, its AreaMapList is copied into the shared logic and the result
 * fragment opens. The result fragment gets its view from the same logic and runs Calc before
 * showing it. Recording on the result fragment goes back to the input fragment. Any exception in
 * these handlers is shown through MesBox.ShowUnexpected instead of escaping the lifecycle call.
 */
using Android.App;
using Android.Content.PM;
using ObveDex.Mobile.App;
using System;
using Common = ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標計算（校正面積）アクティビティ
    /// </summary>
    [Activity(Name = "MelteRex.Droid.CogoAreaActivity",
        Label = "@string/MainMenu_Cogo_Area",
        Theme = "@style/android_height",
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleInstance)]
    public class CogoAreaActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションのタイトル
        /// </summary>
        public override string ApplicationTitle { get { return AppResources.MainMenu_Cogo_Area; } }

        /// <summary>
        /// アプリケーション初期化
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // A new logic is made on a first launch (bundle is null) or when the shared logic
                // is missing. On a re-creation with a saved bundle, the existing logic and its
                // entered data are kept.
                if (bundle == null || GlobalData.CalcAreaLogic == null)
                {
                    GlobalData.CalcAreaLogic = new CogoAreaLogic(GlobalData.DataCenter);
                }

                // 面積計算入力フラグメント
                StartFragment(bundle, typeof(CalcAreaInputFragment));
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// 面積計算入力フラグメント
    /// </summary>
    public class CalcAreaInputFragment : BaseCoordSelectMapFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view comes from the shared logic, so CalcAreaLogic must already be set by the
            // activity's OnCreate; if it is null, this call throws.
            return GlobalData.CalcAreaLogic.GetCalcAreaInputView();
        }

        /// <summary>
        /// フラグメントが表示態勢になった時に呼び出されます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 決定ボタン
                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // If Instance is not a CogoAreaInputView, the cast gives null and the click does
                // nothing.
                CogoAreaInputView view = Instance as CogoAreaInputView;
                if (view != null)
                {
                    // 入力データのOKボタン処理
                    if (view.DoWork())
                    {
                        // 面積計算logicに取得
                        GlobalData.CalcAreaLogic.AreaMapList = view.AreaMapList;
                        // 校正面積計算結果フラグメント
                        StartFragmentEx(typeof(CogoAreaResultFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 校正面積計算結果フラグメント
    /// </summary>
    public class CogoAreaResultFragment : BaseSelectMapFragment
    {
        /// <summary>
        /// ユーザー動的生成ビューを取得します。
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Global.CalcAreaLogicで計算を実行して、Viewを返す
            CogoAreaResultView view = GlobalData.CalcAreaLogic.GetCalcAreaResultView();
            // Calc runs before the view is returned, so the result screen opens with values
            // already computed from the AreaMapList that the input fragment stored.
            view.Calc();
            return view;
        }

        /// <summary>
        /// フラグメントが表示態勢になった時に呼び出されます。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 決定ボタン（[記録]）
                VisibleButtonOK = true;
                // The OK button is relabelled with the record caption, so here it records instead
                // of moving to the next step.
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception e)
            {
                Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// 決定ボタンクリック
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                CogoAreaResultView view = Instance as CogoAreaResultView;
                if (view != null)
                {
                    if (view.DoWork())
                    {
                        // After a successful record, control returns to the input fragment for the
                        // next calculation; nothing is passed back (null).
                        BackToFragmentEx(typeof(CalcAreaInputFragment), null);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
