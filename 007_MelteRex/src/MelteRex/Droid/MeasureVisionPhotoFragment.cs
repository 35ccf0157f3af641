/*
 * Photo capture screen. OnStart shows the OK button disabled and starts a capture behind a
 * progress dialog. The capture callback closes the dialog, converts the image, shows it and
 * enables OK, or reports a failed capture. OK saves the picture and leaves through the base back
 * handling only when saving succeeds; otherwise it reports the same failure message.
 */
using System;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using Android.Views;

namespace MelteRex.Droid
{
    /// <summary>
    /// ビジョン写真ビューコントローラクラス
    /// </summary>
    public partial class MeasureVisionPhotoFragment : BaseCoreFragment
    {
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MeasureVisionPhotoFragment()
        {
            // Only the button list is bound; the first two control arguments are null.
            this.InitializeComponent();

            // コントロールバインド配列を初期化
            InitialzeControls(null, null, ContentListButton);
        }

        /// <summary>
        /// ビューインスタンスの生成
        /// </summary>
        protected override BaseView OnCreateInstance(DataCenter dataCenter) 
        {
            return new MeasureVisionPhotoView(dataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OK is shown but stays disabled until a capture converts successfully, so saving
                // cannot start without an image.
                this.VisibleButtonOK = true;
                this.EnabledButtonOK = false;

                this.Progress = new CustomProgressDialog(Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                // DoWork is handed to the dialog, and the capture callback in DoWork is what
                // dismisses it.
                this.Progress.Show(DoWork);
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }

        private void DoWork()
        {
            // ビジョン写真を表示
            var instance = Instance as MeasureVisionPhotoView;
            // DoWork returns right after starting the capture. The result handling runs later,
            // inside this callback, marshalled through the dispatcher.
            instance.StartCapture(() =>
            {
                // アプリケーションDispatcherスレッドアクセス用Invoke
                this.Dispatcher.Invoke(() =>
                {
                    // The dialog is dismissed before the result is checked, so it closes on both
                    // success and failure.
                    this.Progress?.Dismiss();
                    if (instance.ConvertToBitmapImage())
                    {
                        // The converted BitmapImage is displayed first, and only then is OK
                        // enabled.
                        this.photoImage.Source = instance.BitmapImage;
                        this.EnabledButtonOK = true;
                    }
                    else
                    {
                        // 失敗した場合のポップアップダイアログを表示
                        instance.FailedCaptureMessage();
                    }
                });
            });
        }

        /// <summary>
        /// 写真保存
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as MeasureVisionPhotoView;

                // 写真ファイル保存
                if (instance.SavePicture())
                {
                    // Navigation back happens only when SavePicture returns true. A false result
                    // keeps the screen open and shows the capture failure message.
                    base.OnButtonBackClick(sender, e);
                }
                else
                {
                    // 失敗した場合のポップアップダイアログを表示
                    instance.FailedCaptureMessage();
                }
            }
            catch (Exception Ex)
            {
                // エラーダイアログを表示
                MesBox.ShowUnexpected(Ex);
            }
        }
    }
}
