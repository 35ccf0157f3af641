/*
 * Displays an HTML file, such as converted log output, in a WPF WebBrowser inside the fragment.
 * Parcelable data supplies the file path and a help flag. When the browser control finishes
 * loading, it navigates to the file if one exists. The options menu is rebuilt from the view's
 * option data adjusted for help mode. During the app-close operation the browser's height is saved
 * and set to zero, then restored when the operation ends.
 */
using ProjectSally.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelteRex.Droid
{
	/// <summary>
	/// LogShow(ログ確認)のFragment
	/// <br>Note	: WebViewFragmentの派生クラスであり、ログ確認の画面を表示する。<br /></br>
	/// </summary>
	public partial class LogShowFragment : WebViewFragment
    {
        /// <summary>
        /// 終了操作中に退避したWebBrowserの高さ
        /// </summary>
        private double _hight;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LogShowFragment() { InitializeComponent(); }

        /// <summary>
        /// WebBrowser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty path, the value used when no data arrived, fails File.Exists, so the
            // browser stays blank.
            if (null != OutputFile && System.IO.File.Exists(OutputFile))
            {
                // new Uri needs an absolute path here; the local file is opened as a file URI.
                webBrowser.Navigate(new Uri(OutputFile));
            }
        }

        /// <summary>
        /// 各画面毎に専用のIDataViewを生成して返す
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        /// <remarks>WebViewFragmentの内部でIDataViewの生成が必要な場合は、派生画面でオーバーライドする。</remarks>
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
			var view = new ObveDex.Mobile.App.LogShowView(dataCenter);
			// Controls are initialized with no inflater or container, only the content list
			// button.
			InitialzeControls(null, null, this.ContentListButton);
			return view;
        }

        /// <summary>
        /// 各画面コントロールを初期化します。
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <remarks>WebViewFragmentの画面コントロール内でInitializeControlsの呼び出しが必要な場合は、派生画面でオーバーライドする。</remarks>
        protected override Android.Views.View InitializeControls(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, ObveDex.Mobile.Common.BaseView input)
        {
            // No Android view is built; only the title is taken from the view, and null is
            // returned.
            Title = input.ViewTitle;
            return null;
        }

        /// <summary>
        /// Android.App.Activity.InvalidateOptionsMenu override method
        /// </summary>
        public override void InvalidateOptionsMenu()
        {
            // ヘルプはインスタンスよりResourceへ操作させるため特別変換させておく
            OptionMenuDatas = this.GetOptionMenuDatas(Instance.OptionMenuDatas, IsHelp);
            // 編集してから再度操作してオーバーフローを構成する
            InitOverflowMenus(OptionMenuDatas);
        }

        /// <summary>
        /// Android.App.Activity.GetParcelableData override method
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();
                this.ParcelableData = GetParcelableExtra();
                // Both values fall back when no data arrived: OutputFile to an empty string and
                // IsHelp to false.
                OutputFile = (null != this.ParcelableData) ? this.ParcelableData.String : string.Empty;
                IsHelp = (null != this.ParcelableData) ? this.ParcelableData.Bool : false;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Android.App.Activity.OnStart override method
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // 戻るは呼び出し可能とする
                VisibleButtonBack = true;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// プロパティー：OutputFile文字列
        /// </summary>
        private string OutputFile { get; set; }

        /// <summary>
        /// プロパティ：ヘルプ表示か
        /// </summary>
        private bool IsHelp { get; set; }

        /// <summary>
        /// 終了操作に入ったときのハンドラメソッド
        /// </summary>
        protected override void StartOnOptionsItemAppCloseSelected()
        {
            // The base close handling runs before the browser is shrunk.
            base.StartOnOptionsItemAppCloseSelected();
            // ライブラリがクローズイベントの後に描画にきているので
            // 表示に必要なWebBrowserコントロールの高さを退避して0にする
            _hight = this.webBrowser.Height;
            this.webBrowser.Height = 0;
        }

        /// <summary>
        /// 終了操作を抜けたときのハンドラメソッド
        /// </summary>
        protected override void EndOnOptionsItemAppCloseSelected()
        {
            base.EndOnOptionsItemAppCloseSelected();
            // Restores the height saved when the close operation began, bringing the browser back
            // into view.
            this.webBrowser.Height = _hight;
        }
    }
}
