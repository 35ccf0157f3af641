/*
 * Lists the registered road cross-sections using the shared RoadPlanXSectionListView from the
 * job's road plan data. The list is rebuilt each time the screen resumes, so it reflects the data
 * held when the screen comes back. A row can open the detail tabs, the map, or the name input
 * screen for editing, or it can be deleted. Each row's popup menu is set up for that row before it
 * is shown. The option menu opens the road selection activity for export, and deletion is
 * confirmed first and then runs behind a progress dialog.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using SiteMeasure;

namespace MelteRex.Droid
{
	/// <summary>
	/// 道路断面編集登録一覧画面のフラグメントクラス
	/// </summary>
	public class RoadPlanXSectionListFragment : BaseRoadPlanListFragment
	{
		#region メソッド（protected）
		/// <summary>
		/// 画面更新制御クラスオブジェクト作成
		/// </summary>
		/// <param name="dataCenter">データ受け渡し用クラス</param>
		/// <returns>画面更新制御クラスオブジェクト</returns>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return GlobalData.JobLogic.RoadPlanData.RoadPlanXSectionListView;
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
					VisibleButtonOK			= true;
					ButtonOKCaption			= AppResources.CommonCaption_Add;
				}
				else
				{
					VisibleButtonOK			= false;
				}
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		/// <summary>
		/// 画面表示
		/// </summary>
		public override void OnResume()
		{
			try
			{
				base.OnResume();
				//----------------
				//断面リストの更新
				//----------------
				RoadPlanXSectionListView instance = Instance as RoadPlanXSectionListView;
				if(instance != null)
				{
					// The view data is rebuilt before ReinitializeControls so that the controls
					// show the current sections.
					instance.OnInitialzeView();
					ReinitializeControls(Instance);
				}
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		/// <summary>
		/// リストアイテムのクリックイベント
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">イベントデータ</param>
		protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			try
			{
				SelectData = CustomFragmentAdapter.GetItem(sender, e);
				ItemMenuClick_Detail(sender, e);
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		/// <summary>
		/// 選択アイテムポップア表示イベント
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">イベントデータ</param>
		protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
		{
			try
			{
				// The row is resolved from the sender within ListView. A row that is not a
				// ViewDetail gets no menu, and the base handler is not called.
				ViewDetail item = CustomFragmentAdapter.GetItem(ListView, sender) as ViewDetail;
				RoadPlanXSectionListView instance = Instance as RoadPlanXSectionListView;
				if(item != null && instance != null)
				{
					// The menu is set up for this row before the base handler shows it.
					instance.SetPopupMenu(item);
					base.OnListView_ItemMenuClick(sender, e);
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
		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				base.OnPopupMenu_ItemClick(sender, e);

				//----------------------------------------
				//選択されたアイテムを取得
				//----------------------------------------
				RoadPlanXSectionListView.PopupMenuItem popupMenuItem = RoadPlanXSectionListView.PopupMenuItem.Detail;
				if(SelectItemData.GetMenuItem(sender, ref popupMenuItem))
				{
					switch(popupMenuItem)
					{
						case RoadPlanXSectionListView.PopupMenuItem.Detail:  ItemMenuClick_Detail(this, EventArgs.Empty); break;
						case RoadPlanXSectionListView.PopupMenuItem.MapView: ItemMenuClick_Map(this, EventArgs.Empty); break;
						case RoadPlanXSectionListView.PopupMenuItem.Edit:    ItemMenuClick_Edit(this, EventArgs.Empty); break;
						case RoadPlanXSectionListView.PopupMenuItem.Delete:  ItemMenuClick_Delete(this, EventArgs.Empty); break;
					}
				}
			}
			catch (Exception ex)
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
				RoadPlanXSectionListView.OptionMenuItem optionMenuItem = RoadPlanXSectionListView.OptionMenuItem.ExportXSection;
				if(SelectItemData.GetMenuItem(sender, ref optionMenuItem))
				{
					switch(optionMenuItem)
					{
						case RoadPlanXSectionListView.OptionMenuItem.ExportXSection:
							// Export is handled by a separate activity started through
							// ActivityParents, not by a fragment.
							ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
							break;
					}
				}
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		/// <summary>
		/// OKボタン押下
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">イベントデータ</param>
		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClick(sender, e);
				//----------------
				//サブ画面へ
				//----------------
				StartFragmentEx(typeof(RoadPlanXSectionInputNameFragment));
			}
			catch(Exception ex)
			{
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
				if(SelectData != null && Instance != null)
				{
					// The cross-section data is set up before the detail tabs start. The row's
					// position in ViewList becomes the index they receive.
					GlobalData.JobLogic.RoadPlanData.SetupXSection();
					int selectedPosition = GetSelectedIndex(SelectData, Instance.ViewList);
					ParcelableData parcelableData = new ParcelableData();
					parcelableData.Index = selectedPosition;
					StartFragmentEx(typeof(RoadPlanXSectionDetailTabFragment), parcelableData);
				}
			}
			catch(Exception ex)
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
				XSectionData xsection = SelectData.SelectItemData.Data as XSectionData;
				if(xsection != null)
				{
					//----------------------------
					//表示
					//[Edit]ダイアログ
					//----------------------------
					ParcelableData parcelableData = new ParcelableData();
					// The section's BuildFormID tells the name input screen which section to edit.
					parcelableData.ID = xsection.XSection.BuildFormID;
					StartFragmentEx(typeof(RoadPlanXSectionInputNameFragment), parcelableData);
				}
			}
			catch(Exception ex)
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
				RoadPlanXSectionListView instance   = Instance as RoadPlanXSectionListView;
                XSectionData xsection               = SelectData.SelectItemData.Data as XSectionData;
				if(instance != null && xsection != null)
				{
					// Deletion goes ahead only after IsDelete returns true. The actual removal
					// then happens in DoWork behind the progress dialog.
					if(await instance.IsDelete(xsection.XSection) == true)
					{
						Progress 					= new CustomProgressDialog(Activity);
						Progress.Message 			= AppResources.CommonMessage_ProgressDeleting;
						Progress.Show(DoWork);
					}
				}
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		/// <summary>
		/// 削除処理
		/// </summary>
		private void DoWork()
		{
			try
			{
				RoadPlanXSectionListView instance   = Instance as RoadPlanXSectionListView;
				// Instance and SelectData are read again here rather than passed in, so they must
				// still refer to the same row when DoWork runs.
				XSectionData xsection               = SelectData.SelectItemData.Data as XSectionData;
				//----------------
				//断面データの削除
				//----------------
				if(instance != null && xsection != null && instance.Delete(xsection.XSection) == true)
				{
					// The list is rebuilt only when Delete returns true.
					instance.OnInitialzeView();
					ReinitializeControls(Instance);
				}
			}
			catch(System.Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
			finally
			{
				// The dialog is dismissed in every outcome, including when an exception is thrown.
				Progress.Dismiss();
			}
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
				if(SelectData != null && Instance != null)
				{
					// As with Detail, the section data is set up before the index for the map
					// screen is computed.
					GlobalData.JobLogic.RoadPlanData.SetupXSection();
					int selectedPosition = GetSelectedIndex(SelectData, Instance.ViewList);
					ParcelableData parcelableData = new ParcelableData();
					parcelableData.Index = selectedPosition;
					StartFragmentEx(typeof(RoadPlanXSectionMapFragment), parcelableData);
				}
			}
			catch(Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		#endregion
	}
}
