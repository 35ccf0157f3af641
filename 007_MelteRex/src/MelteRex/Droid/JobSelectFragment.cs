/*
 * Lists jobs and opens, creates or manages them. Tapping a row stores it in m_SelectedJob and runs
 * DoWork under a progress dialog. DoWork selects the job and resets database access and overlays;
 * on success it rebuilds the global zoom, CAD, sort and coordinate-transform state, then
 * StartFragments moves on to road selection or closes. A row's item menu stores that row in
 * JobData and shows a popup whose choices dispatch to the ItemMenuClick handlers. IsStartingApp,
 * set when any parcelable data arrives, decides whether job creation and road selection receive
 * the start flag and whether closing opens another activity.
 */
using ProjectSally.Model;
using System;
using System.Linq;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobSelect(現場選択)のFragment
	/// <br>Note	: BaseFragmentの派生クラスであり、現場選択の「現場選択」画面を表示する。<br /></br>
	/// </summary>
	public class JobSelectFragment : BaseFragment
    {
		/// <summary>
		/// プロパティ:Itemメニューで指定した現場情報
		/// </summary>
		private ObveDex.Mobile.App.JobSelectView.View_JobSelect JobData { get; set; }

		/// <summary>
		/// プロパティ:現場選択の現場情報
		/// </summary>
		private ObveDex.Mobile.App.JobSelectView.View_JobSelect m_SelectedJob;


		/// <summary>
		/// 各画面毎に専用のIDataViewを生成して返す
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <returns></returns>
		/// <remarks>BaseFragmentの内部でIDataViewの生成が必要な場合は、派生画面でオーバーライドする。</remarks>
		protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
			// The view comes from GlobalData.JobLogic; the handlers below cast Instance back to
			// JobSelectView to reach it.
			return GlobalData.JobLogic.GetJobSelectView();
        }

		/// <summary>
		/// Android.App.Activity.OnStart override method
		/// </summary>
		public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OKボタンを表示しておく
                VisibleButtonOK = true;
                // OKボタンのキャプションを「新規」に
                ButtonOKCaption = ObveDex.Mobile.App.AppResources.CommonCaption_New;
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// プロパティ:スタートフラグ
        /// </summary>
        private bool IsStartingApp { get; set; }

        /// <summary>
        /// Android.App.Activity.GetParcelableData override method
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // データを取り出して、データセットに反映する
                base.OnGetParcelableData();
                // スタートフラグをここで取り出す
                this.ParcelableData = GetParcelableExtra();
                // Any parcelable data, including the empty object JobManagerActivityEx sends,
                // turns on the start flag. With none, the flag stays false.
                if (null != this.ParcelableData)
                {
                    IsStartingApp = true;
                }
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
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var view = Instance as ObveDex.Mobile.App.JobSelectView;
                // If CheckCreateJob returns false, the method stops here and no creation screen
                // opens.
                if (!view.CheckCreateJob()) { return; }
                // In start mode a fresh ParcelableData is forwarded to JobCreateFragment;
                // otherwise null is passed. This mirrors how this fragment's own start flag comes
                // from the mere presence of data.
                ParcelableData data = IsStartingApp ? new ParcelableData() : null;
                StartFragment(typeof(JobCreateFragment), data);
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

		/// <summary>
		/// Android.Widget.AdapterView.IOnItemClickListener.OnItemClick
		/// </summary>
		/// <param name="sender">Event of occurrence source</param>
		/// <param name="e">Event data</param>
		protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var view = Instance as ObveDex.Mobile.App.JobSelectView;
                var item = CustomFragmentAdapter.GetItem(sender, e) as ObveDex.Mobile.App.JobSelectView.View_JobSelect;
                // Both must be present; a tap on a row of another type, or with no view, does
                // nothing.
                if (null != item && null != view)
                {
                    // 選択対象を記憶
                    m_SelectedJob = item;
					// The row is stored before the dialog starts because DoWork takes no arguments
					// and reads m_SelectedJob.
					Progress = new CustomProgressDialog(Activity)
					{
						Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing
					};
					// Progress.Show runs DoWork, and DoWork itself dismisses the dialog.
					Progress.Show(DoWork);
				}
            }
            catch (Exception ex)
            {
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 選択された現場を開く
        /// </summary>
        private async void DoWork()
        {
            try
            {
                var view = Instance as ObveDex.Mobile.App.JobSelectView;
                bool ret = false; ;
                // Everything below needs both the stored row and the view.
                if (null != this.m_SelectedJob && null != view)
                {
                    // SelectJob with Type.Select opens the job. Its result gates only the state
                    // reset below; the database and overlay steps that follow run whatever it
                    // returns.
                    ret = await view.SelectJob(this.m_SelectedJob, ObveDex.Mobile.App.JobSelectView.Type.Select);

                    // データベースアクセス設定、初期化
                    await ProjectSallyJobTools.ScanDBInitialize(GlobalData.DataCenter);

					// 復帰するとき破棄したステーション座標情報を復帰
					ProjectSally.Model.OverlayDataModel.Instance().SetStation(null, 0);
                    // データベースから管理点情報を取得して、管理点情報を画面に描画する。
                    ProjectSally.Model.OverlayDataModel.Instance().DrawCoordinateOverlay(null);

                    // The dialog is dismissed before the state reset and navigation, on both the
                    // true and the false result.
                    Progress.Dismiss();

                    // A false result leaves global state untouched and keeps this screen shown.
                    if (ret)
                    {
						// ズーム範囲初期化
						GlobalData.ZoomRange = null;

                        // CADファイル選択画面の入力データを初期化する
                        GlobalData.DataCenter.CadControlPrmIO.Clear();

						// 昇順降順選択情報を初期化する(全項目を対象に初期化する必要があるため static指定)。
						ObveDex.Mobile.App.SortItemData.Clear();

						// 座標変換データを更新する
						var dataCenter = GlobalData.DataCenter;
						// データを初期化して現場が持つ座標変換データの更新をして内部にロード
						dataCenter.TransCoordData = null;
						// A new transform object replaces the old one. It loads from the database
						// with both flags false, and SetCalcParameter is then called on the loaded
						// data.
						dataCenter.TransCoordData = new ObveDex.Mobile.Common.TransCoordData();
						dataCenter.TransCoordData.GetDataFromDB(dataCenter, false, false);
						dataCenter.TransCoordData.SetCalcParameter();

						// The control transform data is dropped as well, so values set for the
						// previously open job are not kept.
						dataCenter.TransCoordControlData = null;
						// 座標変換反映可否の初期化を行う。
						dataCenter.IsTransCoordCopy = false;

                        // 日本測地系２０２４設定更新
                        ObveDex.Mobile.Communications.CoordinateManager.GetInstance().InitGSIGEO2024();

						// WPFスレッドからメインスレッドに変更するため
						this.Dispatcher.Invoke(() =>
						{
							StartFragments();
						});
					}
                }
            }
			catch (Exception ex)
			{
				// Dismisses the dialog on failure too, so an exception from SelectJob or the
				// database setup does not leave it on screen.
				Progress.Dismiss();
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}

        /// <summary>
        /// 現場選択後の画面へ遷移する
        /// </summary>
        private void StartFragments()
        {
            try
            {
				// HasRoad on the view decides the route. With a road the flow goes to
				// RoadSelectFragment; without one the module closes.
				if ((Instance as ObveDex.Mobile.App.JobSelectView).HasRoad)
				{
					ParcelableData data = new ParcelableData();
					// Bool is true here, whereas JobCreateScaleFragment opens RoadSelectFragment
					// with false. Int is the start flag as 1 or 0, for example 1 when opened
					// through JobManagerActivityEx.
					data.Bool = true;
					data.Int = IsStartingApp ? 1 : 0; // スタートフラグの有無によって分岐
					StartFragment(typeof(RoadSelectFragment), data);
				}
				else
				{
					// The module is finished before the next activity is started, and that
					// activity starts only in start mode.
					FinishModule();
					if (IsStartingApp)
					{
						// 座標取得画面へ遷移
						Activity.StartActivity(typeof(UtilityCommSubMenuTSActivityEx));
					}
				}
			}
			catch (Exception ex)
			{
				Progress.Dismiss();
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
        }

        /// <summary>
        /// Android.Widget.AdapterView.IOnItemMenuClickListener.OnItemMenuClick
        /// </summary>
        /// <param name="sender">Event of occurrence source</param>
        /// <param name="e">Event data</param>
        protected override void OnListView_ItemMenuClick(object sender, System.EventArgs e)
        {
            try
            {
				// The row is looked up from the list view and the tapped menu anchor. It is kept
				// in JobData for whichever popup item is picked next.
				JobData = CustomFragmentAdapter.GetItem(ListView, sender) as ObveDex.Mobile.App.JobSelectView.View_JobSelect;
                var view = Instance as ObveDex.Mobile.App.JobSelectView;
                // The popup is anchored to the sender that raised the item-menu click.
                CustomPopupMenu popup = new CustomPopupMenu(Activity, sender);

				// The choices come from the view's PopupMenu, wired up through SetPopupMenuClick.
				popup.Show(SetPopupMenuClick(view.PopupMenu), false);
			}
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「Item」メニューのサブメニューがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnPopupMenu_ItemClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                // The switch runs only when GetMenuItem returns true; the initial New is just the
                // value passed in by ref.
                ObveDex.Mobile.App.JobSelectView.PopupMenuItem id = ObveDex.Mobile.App.JobSelectView.PopupMenuItem.New;
                if(ObveDex.Mobile.Common.SelectItemData.GetMenuItem<ObveDex.Mobile.App.JobSelectView.PopupMenuItem>(sender, ref id))
                {
					switch (id)
					{
						case ObveDex.Mobile.App.JobSelectView.PopupMenuItem.New:
							ItemMenuClick_New(this, EventArgs.Empty);
							break;
						case ObveDex.Mobile.App.JobSelectView.PopupMenuItem.Detail:
							ItemMenuClick_Detail(this, EventArgs.Empty);
							break;
						case ObveDex.Mobile.App.JobSelectView.PopupMenuItem.Edit:
							ItemMenuClick_Edit(this, EventArgs.Empty);
							break;
						case ObveDex.Mobile.App.JobSelectView.PopupMenuItem.Delete:
							ItemMenuClick_Delete(this, EventArgs.Empty);
							break;
						case ObveDex.Mobile.App.JobSelectView.PopupMenuItem.ControlJob:
							ItemMenuClick_ControlJob(this, EventArgs.Empty);
							break;
						// FileNew is routed to the Backup handler, which opens
						// JobCreatePrmFragment for the chosen row.
						case ObveDex.Mobile.App.JobSelectView.PopupMenuItem.FileNew:
							ItemMenuClick_Backup(this, EventArgs.Empty);
							break;
						// Any other menu item is ignored.
						default:
							break;
					}
				}
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// フォーカス設定依頼
        /// </summary>
        public override void OnFocusControl()
        {
            try
            {
                // Focus goes to the job list.
                SetListViewRequestFocus();
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「Item」メニューの「新規」サブメニューがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        private void ItemMenuClick_New(object sender, EventArgs e)
        {
            try
            {
                // Unlike the OK button, this opens JobCreateFragment with no parcelable data, even
                // in start mode.
                StartFragment(typeof(JobCreateFragment));
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「Item」メニューの「詳細」サブメニューがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            // This handler has no try/catch of its own. It is called synchronously from
            // OnPopupMenu_ItemClick, whose catch reports any exception.
            var view = Instance as ObveDex.Mobile.App.JobSelectView;
            if (null != JobData && null != view)
            {
                // 指定対象を記憶
                view.SetJobFullPath(JobData);
                // SetJobFullPath records the row on the view before JobDetailFragment opens.
                StartFragment(typeof(JobDetailFragment));
            }
        }

        /// <summary>
        /// 「Item」メニューの「削除」サブメニューがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        private async void ItemMenuClick_Delete(object sender, System.EventArgs e)
        {
            try
            {
                var instance = Instance as ObveDex.Mobile.App.JobSelectView;
                if (null != JobData && null != instance)
                {
                    var view = GlobalData.JobLogic.GetJobDeleteView();
                    if (null != view)
                    {
                        // CheckInputData can veto the delete; nothing is removed when it returns
                        // false.
                        if (!view.CheckInputData(JobData))
                        {
                            return;
                        }
                        // 設定ファイルのアクセス削除
                        if (await view.DoWork(JobData))
                        {
                            // 画面再初期化
                            instance.OnInitialzeView();
                            // The list is rebuilt only after DoWork succeeds, and the database
                            // entry is deleted after the screen refresh.
                            ReinitializeControls(instance);
                            // データベースからのアクセス削除とデータベース内データ削除
                            ProjectSallyJobTools.ScanDBDelete(JobData.FileInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「Item」メニューの「編集」サブメニューがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        private void ItemMenuClick_Edit(object sender, System.EventArgs e)
        {
            try
            {
                ObveDex.Mobile.App.JobSelectView instance = Instance as ObveDex.Mobile.App.JobSelectView;
                if (null != JobData && null != instance)
                {
                    // A separate edit view from JobLogic applies the change; the list view is only
                    // refreshed afterwards.
                    var jobEdit = GlobalData.JobLogic.GetJobEditView();
                    if (null != jobEdit)
                    {
                        // 編集要求時の対象が唯一選択されている現場と一致しているか確認する
                        if (!jobEdit.CheckInputData(JobData))
                        {
                            return;
                        }

                        CustomInputDialog dialog = new CustomInputDialog(Activity);
                        dialog.Title = jobEdit.ViewTitle;
                        // The dialog starts with the row's main text and is bounded by the row's
                        // Min and Max, with string as the value type.
                        dialog.SetData(JobData.TextMain, JobData.Min, JobData.Max, typeof(string));
                        dialog.ButtonOKClick += (_s, _e) => 
                        {
                            // The edit view turns the typed text into a new full path for the job.
                            string newFullPath = jobEdit.GetFullPath(JobData, dialog.Text);
                            // On failure the dialog stays open. On success the list is refreshed
                            // and the dialog is dismissed.
                            if (jobEdit.DoWork(JobData, newFullPath))
                            {
                                // 設定ファイルの編集依頼
                                instance.OnInitialzeView();
                                ReinitializeControls(instance);
                                dialog.Dismiss();
                            }
                            // EventFinsh is called after every OK press, whether or not the edit
                            // succeeded.
                            dialog.EventFinsh();
                        };
                        dialog.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「Item」メニューの「管理点入力」サブメニューがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        private async void ItemMenuClick_ControlJob(object sender, System.EventArgs e)
        {
            try
            {
                var instance = Instance as ObveDex.Mobile.App.JobSelectView;
                if (null != JobData && null != instance)
                {
                    // Type.ControlJob selects the job for control-point entry. On success the list
                    // is refreshed and the module closes, without the transform and setting reset
                    // that DoWork performs.
                    if (await instance.SelectJob(JobData, ObveDex.Mobile.App.JobSelectView.Type.ControlJob))
                    {
                        // 画面再初期化
                        instance.OnInitialzeView();
                        ReinitializeControls(instance);
                        FinishModule();
                    }
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「Item」メニューの「ファイル複写」サブメニューがタッチされた時に発生するハンドラメソッド
        /// </summary>
        /// <param name="sender">イベント発生ｿｰｽ</param>
        /// <param name="e">イベントデータ</param>
        private void ItemMenuClick_Backup(object sender, System.EventArgs e)
        {
            try
            {
                var view = Instance as ObveDex.Mobile.App.JobSelectView;
                if (null != JobData && null != view)
                {
                    // 指定対象を記憶
                    view.SetJobFullPath(JobData);
                    // As in the Detail handler, the row is first stored on the view with
                    // SetJobFullPath, then JobCreatePrmFragment opens.
                    StartFragment(typeof(JobCreatePrmFragment));
                }
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
