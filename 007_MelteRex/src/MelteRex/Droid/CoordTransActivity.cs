/*
 * Runs the entry screen and the GNSS measuring step of the coordinate transformation tool.
 * CoordTransActivity starts CoordTransCoordSelectSettingFragment. That fragment's OK button runs
 * the view's DoWork and opens CoordTransTabFragment only when DoWork returns true. Its options
 * menu opens CoordTransControlFragment only if a control site is set. The OK button's enabled
 * state follows the view through OnSettingChanged, which is attached in OnStart and removed in
 * OnDestroy. CoordTransMeasureFragment adds a new point or edits the one at ParcelableData.Index,
 * goes back to CoordTransTabFragment on success, and calls SettingRevert when destroyed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標変換 - 座標選択画面
    /// </summary>
    public class CoordTransActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーション名称
        /// ※Overrideしてタイトルバーとします
        /// </summary>
        public override string ApplicationTitle => AppResources.MainMenu_Utility_TransCoord;

        /// <summary>
        /// 作成時処理
        /// </summary>
        /// <param name="bundle">保存対象</param>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // The coordinate settings fragment is the first screen, and the saved bundle is
                // passed with it.
                StartFragment(bundle, typeof(CoordTransCoordSelectSettingFragment));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 座標変換 - 座標選択設定フラグメント
    /// </summary>
    public class CoordTransCoordSelectSettingFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// 一度表示済みフラグ
        /// </summary>
        private bool _isFirst;
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is given GlobalData.DataCenter, not the dataCenter argument.
            return new CoordTransCoordSelectSettingView(GlobalData.DataCenter);
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OK is shown with the Settings caption on every start.
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Settings;
                // _isFirst is false only until the first start. TransCoordData.Enable sets the
                // initial enabled state just once, so later starts keep the state that
                // SettingChanged last set.
                if (!_isFirst)
                {
                    EnabledButtonOK = GlobalData.DataCenter.TransCoordData.Enable;
                    _isFirst = true;
                }

                if (Instance is CoordTransCoordSelectSettingView v)
                {
                    v.UpdateInfoView();
                    // After this, each OnSettingChanged raised by the view updates EnabledButtonOK
                    // through SettingChanged.
                    v.OnSettingChanged += SettingChanged;
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                if (Instance is CoordTransCoordSelectSettingView v)
                {
                    //Calculationからのコピーでフラグメント再開きた場合は処理しない
                    if (GlobalData.DataCenter.IsTransCoordCopy)
                    {
                        GlobalData.DataCenter.IsTransCoordCopy = false;
                    }
                    else
                    {
                        // Otherwise closing the screen runs the same DoWork as OK, and its result
                        // is ignored here.
                        v.DoWork();
                    }
                    // Removing the handler stops the view from holding a delegate to this fragment
                    // after it is destroyed.
                    v.OnSettingChanged -= SettingChanged;
                }
                // Resetting _isFirst makes a new instance of the screen read TransCoordData.Enable
                // again.
                _isFirst = false;
                base.OnDestroy();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック時イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントオブジェクト</param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                if (Instance is CoordTransCoordSelectSettingView v)
                {
                    // Only a true result from DoWork moves on to the tab fragment. If it returns
                    // false, the user stays on this screen.
                    if (v.DoWork())
                    {
                        StartFragmentEx(typeof(CoordTransTabFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 設定変更時イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントオブジェクト</param>
        private void SettingChanged(object sender, EventArgs e)
        {
            if (Instance is CoordTransCoordSelectSettingView v)
            {
                // The OK button mirrors the view's ViewEnable.Item each time a setting changes.
                EnabledButtonOK = v.ViewEnable.Item;
            }
        }

        /// <summary>
        /// オプションメニューのアイテムクリック時イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントオブジェクト</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                // Control is the starting value the ref argument needs. The branch runs only when
                // GetMenuItem returns true and option is Control.
                var option = CoordTransCoordSelectSettingView.OptionMenuItem.Control;
                if (SelectItemData.GetMenuItem(sender, ref option))
                {
                    if (option == CoordTransCoordSelectSettingView.OptionMenuItem.Control)
                    {
                        // Without a control site (IsSettedControlJob false), an error is shown and
                        // nothing opens.
                        if (!GlobalData.DataCenter.IsSettedControlJob)
                        {
                            MesBox.ShowError("基準点現場が選択されていません。現場選択から基準点現場を選択して下さい。");
                            return;
                        }
                        StartFragmentEx( typeof(CoordTransControlFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 座標変換 - 計測(GNSS)フラグメント
    /// </summary>
    public class CoordTransMeasureFragment : BaseMeasureGNSSFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view takes the coordinate in GlobalData.SelectData.SurveyCoordinate. The
            // selection fragments call SetSurveyCoordinateToGlobalData just before they open this
            // fragment.
            return new CoordTransPointMeasureGNSSView(dataCenter
                , GlobalData.GNSSControl
                , GlobalData.SelectData.SurveyCoordinate);
        }

        /// <summary>
        /// 記憶しているパラメタを読み込む(データ渡し編集時)
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // OnButtonOKClicked treats a null ParcelableData as a new point. A non-null one
                // means an edit of the entry at its Index.
                ParcelableData = GetParcelableExtraEx();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック時イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントオブジェクト</param>
        protected override void OnButtonOKClicked(object sender, System.EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                if (Instance is CoordTransPointMeasureGNSSView v)
                {
                    // result stays false if Instance is not the GNSS view, and then no navigation
                    // happens.
                    var result = false;
                    if (ParcelableData == null)
                    {
                        result = v.DoWork();
                    }
                    else
                    {
                        result = v.DoEdit(ParcelableData.Index);
                    }

                    if (result)
                    {
                        // On success the fragment goes back to the existing tab fragment rather
                        // than starting a new one.
                        BackToFragment(typeof(CoordTransTabFragment));
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                if (Instance is CoordTransPointMeasureGNSSView v)
                {
                    // SettingRevert runs on every destroy, whether OK succeeded or not, before the
                    // base cleanup.
                    v.SettingRevert();
                }
                base.OnDestroy();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
