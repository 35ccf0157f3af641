/*
 * Resumes a job. The screen blocks the back key and offers OK and Cancel. OK disables itself and
 * runs DoWork under a progress dialog. DoWork hands the JobReturntView two callbacks, one that
 * initializes database access and one that creates stations; on success it sets
 * GlobalData.IsJobRetrun and closes. Cancel clears that flag, clears the view's edit data and
 * closes.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobReturnFragment(現場復帰)のFragment
	/// <br>Note	: BaseFragmentの派生クラスであり、現場復帰の各画面を表示する。<br /></br>
	/// </summary>
	public class JobReturnFragment : BaseFragment
    {
		/// <summary>
		/// 各画面毎に専用のIDataViewを生成して返す
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <returns></returns>
		/// <remarks>BaseFragmentの内部でIDataViewの生成が必要な場合は、派生画面でオーバーライドする。</remarks>
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
		{
			// The view is built on GlobalData.DataCenter, not on the dataCenter argument, together
			// with GlobalData.JobLogic.
			return new ObveDex.Mobile.App.JobReturntView(GlobalData.DataCenter, GlobalData.JobLogic);
		}

		/// <summary>
		/// Android.App.Activity.OnStart override method
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();
                // ハードウェアの戻るキーの発生しないように禁止する
				BackKeyMode = BackKeyType.None;
                // 「OK」ボタンを表示しておく
				VisibleButtonOK = true;
                // <2.2 現場管理> 「Cancel」ボタンを表示しておく
				VisibleButtonLeft = true;
				ButtonLeftCaption = ObveDex.Mobile.App.AppResources.CommonCaption_Cancel;
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

        /// <summary>
        /// Android.App.Activity.OnResume override method
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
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
                // Disabling OK first keeps a second tap from starting another DoWork while the
                // first is still running.
                EnabledButtonOK = false;
				Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
				// Progress.Show runs DoWork, and DoWork's finally block is what dismisses this
				// dialog.
				Progress.Show(DoWork);
             }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 現場復帰処理を実行する
        /// </summary>
        private async void DoWork()
        {
            try
            {
                var view = Instance as ObveDex.Mobile.App.JobReturntView;
                // A missing or mistyped view leaves ret false, so nothing is flagged and the
                // module stays open.
                bool ret = null != view;
                if (ret)
                {
                    // The view decides when to call the two callbacks. A false result skips the
                    // flag and the closing, and the progress dialog is still dismissed in finally.
                    ret = await view.DoWork(ScanDBInitialize, CreateStation);
                }
                if (ret)
                {
					GlobalData.IsJobRetrun = true;
                    // 元画面に戻り、現場選択を終了する
                    FinishModule();
                }
            }
			catch (Exception ex)
			{
                // 例外処理
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
            finally
            {
                // Runs whether DoWork succeeds, returns false or throws.
                Progress.Dismiss();
            }
        }

        /// <summary>
        /// データベースアクセス設定を初期化する
        /// </summary>
        private async System.Threading.Tasks.Task ScanDBInitialize()
        {
            // Passed to the view as a callback, and awaited so the view can wait for database
            // setup to finish.
            await ProjectSallyJobTools.ScanDBInitialize(GlobalData.DataCenter);
        }

        /// <summary>
        /// 器械点を作成する
        /// </summary>
        /// <param name="station"></param>
        private void CreateStation(ObveDex.Mobile.App.Station station)
        {
            // Also a view callback; it forwards each station to ProjectSallyStationTools with
            // false as the second argument.
            ProjectSallyStationTools.CreateStation(station, false);
        }

        /// <summary>
        /// 「Cancel」ボタンがクリックされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnButtonLeftClick(object sender, System.EventArgs e)
        {
            try
            {
                var view = Instance as ObveDex.Mobile.App.JobReturntView;
                if (null != view)
                {
                    // The flag is reset only when the view exists, but FinishModule below runs
                    // either way.
                    GlobalData.IsJobRetrun = false;
                    // 現場管理編集データクリアして他へ遷移する
                    view.Clear();
                }
                // 元画面に戻り、現場選択を終了する
                FinishModule();
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
