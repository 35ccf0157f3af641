/*
 * Shows the password-authorization screen. A parcel flag says whether the screen was opened from
 * options (true) or as a required step (false or missing). In the required case the back button
 * quits the app, and a successful check leads to a restart prompt. From options, success returns
 * to the caller unless the view asks for a restart.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Views;

using ObveDex.Mobile.App;

using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// フラグメントクラス : パスワード認証
    /// </summary>
    public class AuthorizationCheckFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// True when opened from options, as AboutFragment does; it decides the back behaviour and
        /// the post-success path.
        /// </summary>
        private bool IsOption { get; set; }

        /// <summary>
        /// 表示するビューのインスタンスを作成する
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter) => new AuthorizationCheckView();

        /// <summary>
        /// 前Fragmentからのパラメータを取得するために継承
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // A missing parcel is treated as the required, non-option case.
                ParcelableData = GetParcelableExtraEx();
                if (ParcelableData != null)
                {
                    IsOption = ParcelableData.Bool;
                }
                else
                {
                    IsOption = false;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                // In the required case the back key is disabled, the options menu is cleared and
                // redrawn, and the back button becomes "終了", which closes the app.
                if (!IsOption)
                {
                    BackKeyMode = BackKeyType.None;
                    OptionMenuDatas = null;
                    if (Activity != null)
                    {
                        Activity.InvalidateOptionsMenu();
                    }
                    VisibleButtonBack = true;
                    ButtonBackCaption = "終了";
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// DoWork yields success and a restart flag. On success, the required case or a requested
        /// restart prompts and closes the app after 3000 ms; otherwise the module finishes.
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (Instance is AuthorizationCheckView view)
                {
                    (var res, var isDisplayReboot) = await view.DoWork();
                    if (res)
                    {
                        if (!IsOption || isDisplayReboot)
                        {
                            // rebootする
                            if (await MesBox.ShowOKAsync(BaseMainMenuView.MainMenuMessage_ChangePassCodeReboot))
                            {
                                // 3秒待つ
                                await Task.Delay(3000);
                                SiteMeasure.App.Close();
                            }
                        }
                        else
                        {
                            // beforeActivityに戻る
                            FinishModule(null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonBackClick(object sender, EventArgs e)
        {
            base.OnButtonBackClick(sender, e);

            if (IsOption)
            {
                // optionからくる場合は戻る
                FinishFragment(null);
            }
            else
            {
                // アプリを終了する
                SiteMeasure.App.Close();
            }
        }
    }
}
