/*
 * Configures log output and converts the log to an HTML file. Parcelable data chooses the mode:
 * Bool sets export mode and String sets the output file. When no data arrives, a default file is
 * used and export is off. OK runs the conversion. In export mode the file is media-scanned and the
 * module closes; otherwise the result goes to LogShowFragment for display. The temporary XML used
 * by HtmlTransform is deleted when the fragment is destroyed.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// Log(ログ出力設定)のFragment
	/// <br>Note	: BaseFragmentの派生クラスであり、ログ出力の設定画面を表示する。<br /></br>
	/// </summary>
	public class LogFragment : BaseFragment
    {

		/// <summary>
		/// 各画面毎に専用のIDataViewを生成して返す
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <returns></returns>
		/// <remarks>BaseFragmentの内部でIDataViewの生成が必要な場合は、派生画面でオーバーライドする。</remarks>
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            var ret = new ObveDex.Mobile.App.LogSettingView(GlobalData.DataCenter);
            // The view's Invalidate event is forwarded to the fragment's Invalidate, so the view
            // can request a redraw.
            ret.Invalidate += () =>
            {
                Invalidate();
            };
            return ret;
        }

        /// <summary>
        /// Android.App.Activity.GetParcelableData override method
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtra();
                var view = Instance as ObveDex.Mobile.App.LogSettingView;
                // With data, Bool and String come straight from the caller. For example, false
                // plus a path shows the log after conversion instead of closing.
                if(null != this.ParcelableData)
                {
                    view.IsExport = this.ParcelableData.Bool;
                    view.SetOutputFile(this.ParcelableData.String);
                }
                else
                {
                    view.IsExport = false;
                    // This default output name is used when no data was passed, with export off,
                    // so OK leads on to LogShowFragment.
                    view.SetOutputFile("$LogWork.htm");
                }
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
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

		/// <summary>
		/// 「OK」ボタンがタッチされた時に発生するハンドラメソッド
		/// </summary>
		/// <param name="sender">イベント発生ｿｰｽ</param>
		/// <param name="e">イベントデータ</param>
		protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                // OK is hidden while HtmlConvert runs and shown again when it returns normally.
                VisibleButtonOK = false;
                HtmlConvert();
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Html変換操作
        /// </summary>
        private void HtmlConvert()
        {
            var view = Instance as ObveDex.Mobile.App.LogSettingView;
            if (null != view)
            {
                // 出力に失敗したら何もしない
                var result = view.DoWork(view.OutputFile);
                // A null result means the conversion failed, and the screen simply stays as it is.
                if (null != result)
                {
                    // Both branches media-scan the output file; only the mode decides between
                    // closing and showing the result.
                    if (view.IsExport)
                    {
                        // メディアにスキャンする
                        ObveDex.Mobile.App.Utility.ScanFile(view.OutputFile);
                        // 元画面に戻り、画面を終了する
						FinishModule();
                    }
                    else
                    {
                        // 成功なら次のモジュールへ
                        // 表示用にデータ内容キャッシュ
                        ParcelableData next = new ParcelableData();
                        // LogShowFragment reads this String as the file to display and navigates
                        // only if a file exists at that path.
                        next.String = result;
                        // メディアにスキャンする
                        ObveDex.Mobile.App.Utility.ScanFile(view.OutputFile);
                        StartFragment(typeof(LogShowFragment), next);
                    }
                }
            }
        }

        /// <summary>
        /// Android.App.Activity.OnDestory override method
        /// </summary>
        public override void OnDestroy()
        {
            // Base cleanup runs first. Deleting the temporary XML afterwards is best effort, since
            // the empty catch swallows any IO error.
            base.OnDestroy();
            try
            {
                if (System.IO.File.Exists(ObveDex.Mobile.App.HtmlTransform.TmpXMLFile))
                {
                    System.IO.File.Delete(ObveDex.Mobile.App.HtmlTransform.TmpXMLFile);
                }
            }
            catch { }
        }
    }
}//namespace
