/*
 * Lists the points of the road vertical plan using the shared RoadPlanVerticalListView from the
 * job's road plan data. Tapping a row or choosing Detail opens the detail screen with the row's
 * position. Edit opens the input screen with the point's ID, Delete removes the point and rebuilds
 * the list, and the option menu opens the vertical map. In input mode the OK button reads Add and
 * opens an empty input screen. Leaving recalculates centre-line elevations and closes only if the
 * edit-data check passes: the back button does this off the UI thread behind a progress dialog in
 * every mode, and the close menu item does it in place and only in input mode.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using SiteMeasure;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 縦断計画編集一覧画面のフラグメントクラス
    /// </summary>
    public class RoadPlanVerticalListFragment : BaseRoadPlanListFragment
    {
	    #region メソッド（protected）
	    /// <summary>
	    /// 画面更新制御クラスオブジェクト作成
	    /// </summary>
	    /// <param name="dataCenter">データ受け渡し用クラス</param>
	    /// <returns>画面更新制御クラスオブジェクト</returns>
	    protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
	    {
		    return GlobalData.JobLogic.RoadPlanData.RoadPlanVerticalListView;
	    }
        /// <summary>
        /// Activityの表示開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                //----------------
                //ボタン設定
                //----------------
                if(GlobalData.DataCenter.JobInfo.JobType == ObveDex.Mobile.DBManager.JobType.InputMode)
                {
                    VisibleButtonOK         = true;
                    ButtonOKCaption         = AppResources.CommonCaption_Add;
                }
                else
                {
                    VisibleButtonOK         = false;
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// リストアイテムのクリックイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The tapped row becomes SelectData first because ItemMenuClick_Detail reads it to
                // find the row's position.
                SelectData = CustomFragmentAdapter.GetItem(sender, e);
                ItemMenuClick_Detail(sender, e);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// オプションメニュークリック処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnOptionsItemSelected(object sender, System.EventArgs e)
        {
			try
			{
				base.OnOptionsItemSelected(sender, e);

				//----------------------------------------
				//選択されたアイテムを取得
				//----------------------------------------
				RoadPlanVerticalListView.OptionMenuItem optionMenuItem = RoadPlanVerticalListView.OptionMenuItem.MapNextBackView;
				if(SelectItemData.GetMenuItem(sender, ref optionMenuItem))
				{
					switch(optionMenuItem)
					{
						case RoadPlanVerticalListView.OptionMenuItem.MapNextBackView: ItemMenuClick_Map(this, EventArgs.Empty); break;
					}
				}
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
        /// <summary>
        /// ポップアップメニュー選択メニュー発生イベントの処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnPopupMenu_ItemClick(object sender, System.EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                //----------------------------------------
                //選択されたアイテムを取得
                //----------------------------------------
                RoadPlanVerticalListView.PopupMenuItem popupMenuItem = RoadPlanVerticalListView.PopupMenuItem.Detail;
                if (SelectItemData.GetMenuItem(sender, ref popupMenuItem))
                {
                    switch (popupMenuItem)
                    {
                        case RoadPlanVerticalListView.PopupMenuItem.Detail:  ItemMenuClick_Detail(this, EventArgs.Empty); break;
                        case RoadPlanVerticalListView.PopupMenuItem.Edit:    ItemMenuClick_Edit(this, EventArgs.Empty); break;
                        case RoadPlanVerticalListView.PopupMenuItem.Delete:  ItemMenuClick_Delete(this, EventArgs.Empty); break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// 戻るボタンの処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnOptionsItemAppCloseSelected(object sender, System.EventArgs e)
        {
            try
            {
				// In input mode the elevations are recalculated here on the calling thread, and
				// the screen closes only when CheckEditData returns true. Other modes close
				// without either step.
				if(GlobalData.DataCenter.JobInfo.JobType == ObveDex.Mobile.DBManager.JobType.InputMode)
				{
					VerticalTool.CalcCenterLineElevation(GlobalData.DataCenter);
                    if(VerticalTool.CheckEditData(GlobalData.DataCenter) == true)
					{
						base.OnOptionsItemAppCloseSelected(sender, e);
					}
				}
				else
				{
					base.OnOptionsItemAppCloseSelected(sender, e);
                }
			}
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// OKボタン押下
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                // The input screen starts with no parcel, so it initialises with ID 0 and index -1
                // as a new point.
                base.OnButtonOKClick(sender, e);

                //----------------
                //サブ画面へ
                //----------------
                StartFragmentEx(typeof(RoadPlanVerticalInputFragment));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion

		#region メソッド（private）
		/// <summary>
		/// 戻るボタン押下
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">イベントデータ</param>
		protected override void OnButtonBackClick(object sender, EventArgs e)
		{
			try
			{
				// Progress is kept in a field so that DoVerticalCalc can dismiss it when the work
				// ends.
				Progress = new CustomProgressDialog(Activity);
				Progress.Message = AppResources.CommonMessage_ProgressDoing;
				// Unlike the close menu item, the back button recalculates in every job mode.
				Progress.Show(DoVerticalCalc);
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 縦断テーブル計算処理
		/// </summary>
		private async void DoVerticalCalc()
		{
			try
			{
				// The calculation runs off the UI thread and is awaited, so a throw inside it
				// reaches the catch below, which runs back on the UI thread.
				await System.Threading.Tasks.Task.Run(() => {
					VerticalTool.CalcCenterLineElevation(GlobalData.DataCenter);
					//----------------
					//メインウィンドウ更新
					//----------------
					if(VerticalTool.CheckEditData(GlobalData.DataCenter) == true)
					{
						// Dismissing the dialog and finishing the screen are sent through the
						// dispatcher because this block runs on a worker thread. The screen is
						// finished only after a passing check.
						this.Dispatcher.Invoke((Action)(() => {
							Progress?.Dismiss();
							FinishFragmentEx(null);
						}));
					}
					else
					{
						// The check has shown its warning; the dialog is closed and the screen stays open.
						this.Dispatcher.Invoke((Action)(() => Progress?.Dismiss()));
					}
				});
			}
			catch(Exception ex)
			{
				// The dialog is also closed on failure, so it is not left open behind the error
				// message.
				Progress?.Dismiss();
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// リストメニュークリック
		/// </summary>
		/// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
		private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                if (SelectData != null && Instance != null)
                {
                    // The row's position in the view's ViewList becomes the index that the detail
                    // screen receives.
                    int selectedPosition = GetSelectedIndex(SelectData, Instance.ViewList);
                    ParcelableData parcelableData = new ParcelableData();
                    parcelableData.Index = selectedPosition;
                    StartFragment(typeof(RoadPlanVerticalDetailFragment), parcelableData);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// リストメニュークリック
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                RoadPlanVerticalListView instance = Instance as RoadPlanVerticalListView;
                // Null when nothing is selected or when the row does not carry a DbPVIPnt; in that
                // case nothing opens.
                ObveDex.Mobile.DBManager.DbPVIPnt dbPVIPnt = GetDbPVIPnt(SelectData);
                if (dbPVIPnt != null && instance != null)
                {
                    //----------------------------
                    //表示
                    //----------------------------
                    ParcelableData parcelableData = new ParcelableData();
                    parcelableData.ID = dbPVIPnt.PVIPntID;
                    // Index -1 together with a real ID makes the input screen edit an existing
                    // point. The same -1 is passed on to the view's InitialzeView and DoWork.
                    parcelableData.Index = -1;
                    StartFragmentEx(typeof(RoadPlanVerticalInputFragment), parcelableData);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// リストメニュークリック
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                RoadPlanVerticalListView instance = Instance as RoadPlanVerticalListView;
                ObveDex.Mobile.DBManager.DbPVIPnt dbPVIPnt = GetDbPVIPnt(SelectData);
                if (dbPVIPnt != null && instance != null)
                {
                    // The list is refreshed only when DeleteData returns true. OnInitialzeView
                    // runs on the view before ReinitializeControls is given that view.
                    if (await instance.DeleteData(dbPVIPnt) == true)
                    {
                        instance.OnInitialzeView();
                        ReinitializeControls(Instance);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 選択されたコントロールアイテムからPVIPntデータを取得
        /// </summary>
        /// <param name="input">コントロールアイテムからのデータ</param>
        /// <returns>PVIPntデータ</returns>
        private static ObveDex.Mobile.DBManager.DbPVIPnt GetDbPVIPnt(BaseViewObject input)
        {
            // A null input, or a row of another type, produces null through the as casts.
            ViewDetail item = input as ViewDetail;
            if (item != null)
            {
                return item.SelectItemData.Data as ObveDex.Mobile.DBManager.DbPVIPnt;
            }
            return null;
        }

        /// <summary>
		/// リストメニュークリック
		/// </summary>
		/// <param name="sender">送信元</param>
        /// <param name="e">イベントデータ</param>
		private void ItemMenuClick_Map(object sender, EventArgs e)
        {
            try
            {
                StartFragment(typeof(RoadPlanVerticalMapFragment));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
