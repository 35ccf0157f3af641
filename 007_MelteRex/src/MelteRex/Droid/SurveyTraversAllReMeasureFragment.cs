/*
 * Runs the re-measurement step of the reverse traverse survey on top of the shared traverse logic
 * held in GlobalData. OnCreateInstance builds the view and routes its face, OK and angle-target
 * events back into the fragment. On OK, the view's DoWork result picks the next step. The fragment
 * refreshes its buttons, top view and pager, then either returns to the result screen or runs a
 * flip under a progress dialog. The options menu offers horizontal-angle setup (only after a
 * connection check), a flip, or the result screen. Angle and face changes are passed on to the
 * view and the title.
 */
using System;
using Android.OS;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.App.BaseTraverseMeasureView;

namespace MelteRex.Droid
{
    /// <summary>
    /// 逆方向再現測定 再現測定画面
    /// </summary>
    public class SurveyTraversAllReMeasureFragment : BaseSurveyTraverseMeasureFragment
    {
        /// <summary>
        /// OnCreateInstanceのオーバーライド
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view shares the same GlobalData objects as the other traverse screens, including
            // the TraverseData that SurveyTraverseActivity.OnCreate creates. OnFaceChanged below
            // handles the face event; the OK and angle-target handlers are inherited members.
            var view = new SurveyTraverseAllReMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.SurveyTranverseLogic);
            view.FaceChanged += this.OnFaceChanged;
            view.ButtonOKClick += this.OnButtonOKClick;
            view.TargetChangedByAngleChanged += this.OnTargetChangedByAngleChanged;
            return view;
        }


        /// <summary>
        /// 再現測定開始時
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                var logic = GlobalData.SurveyTranverseLogic;
                // The left button is enabled only on the first traverse. For example,
                // CurrentTraverseNum 1 gives true and 2 gives false. It is set after base.OnStart
                // so this value is the one that stands.
                this.EnabledButtonLeft = logic.CurrentTraverseNum == 1;                    // 開始点の場合のみ活性

                this.BackKeyMode = BackKeyType.None;
            }
            catch (Exception ex)
            {
                // Lifecycle and event handlers in this class report any exception through MesBox
                // instead of letting it escape to the framework.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 再現測定OKボタンクリック 
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                // The base handler runs before the view does its work, so base-side OK handling
                // always comes first.
                base.OnButtonOKClicked(sender, e);
                var instance = Instance as SurveyTraverseAllReMeasureView;

                if (instance != null)
                {
                    // DoWork both performs the OK step and returns the TraversePage that decides
                    // navigation. OK is then disabled, and the centre button mirrors the view's
                    // ButtonMSR state.
                    TraversePage result = instance.DoWork();
                    this.EnabledButtonOK = false;
                    this.SetDebugEnabledButtonOK(instance);

                    this.EnabledButtonCenter = instance.ButtonMSR.Enabled;
                    this.ReinitializeTopView(instance);
                    this.ReinitializeViewPager(instance.MeasurePageList);

                    // Any TraversePage other than Result or Flip leaves the fragment on this
                    // screen with the refreshed top view and pager.
                    switch (result)
                    {
                        case TraversePage.Result:
                            this.BackToFragmentEx(typeof(SurveyTraverseResultFragment));               // 結果画面を表示
                            break;
                        case TraversePage.Flip:
                            // A new dialog is made for each flip. Show is handed DoFlipEx, whereas
                            // the Flip menu item below hands it DoFlip.
                            Progress = new CustomProgressDialog(this.Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;
                            Progress.Show(this.DoFlipEx);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 倒れ変化時
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        protected override void OnAngleChanged(object sender, EventArgs e)
        {
            try
            {
                var instance = this.Instance as SurveyTraverseAllReMeasureView;
                if (instance != null)
                {
                    // The cast view goes to the inherited OnAngleChanged overload. If Instance is
                    // not this view type, the angle change is ignored.
                    this.OnAngleChanged(instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 正位/反位変更時
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:ってわけは見つからなくてやめました")]
        private void OnFaceChanged()
        {
            try
            {
                var instance = this.Instance as SurveyTraverseAllReMeasureView;
                if (instance != null)
                {
                    // The title is set through Dispatcher.Invoke, so it is applied on the
                    // dispatcher's thread whichever thread raised FaceChanged.
                    this.Dispatcher.Invoke(() => { this.SetTitle(instance.Title); });
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// オプションメニュー選択時
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:BaseFragment made this necessary")]
        protected override async void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                OptionMenuItem menuKey = OptionMenuItem.Dummy;
                var instance = this.Instance as SurveyTraverseAllReMeasureView;
                // menuKey starts as Dummy and is only used when GetMenuItem resolves the sender. A
                // missing view also ends handling here.
                if (!SelectItemData.GetMenuItem(sender, ref menuKey) || instance == null)
                {
                    return;
                }

                switch (menuKey)
                {
                    case OptionMenuItem.HAngle:
                        // The handler is async void so it can await the connection check. If
                        // OnCheckConnect returns false, the setup screen is not opened.
                        if (!await this.OnCheckConnect()) { return; }
                        base.StartFragment(typeof(SetupHorizontalAngleFragment));
                        break;

                    case OptionMenuItem.Flip:
                        Progress = new CustomProgressDialog(this.Activity);
                        Progress.Message = AppResources.CommonMessage_ProgressDoing;
                        Progress.Show(this.DoFlip);
                        break;
                    case OptionMenuItem.Result:
                        // The Result menu item uses StartFragmentEx, while the OK path reaches the
                        // same screen through BackToFragmentEx.
                        base.StartFragmentEx(typeof(SurveyTraverseResultFragment));
                        break;

                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OnMeasureSettingClickのオーバーライド
        /// </summary>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
        }

        /// <summary>
        /// OnMeasureSettingCaptionのオーバーライド
        /// </summary>
        protected override void OnMeasureSettingCaption(BaseMeasureTSView instance)
        {
        }
    }
}
