/*
 * Shows the stakeout coordinates as a checkable list and keeps the shared DataEditCoordDetailLogic
 * in step with the checked rows. A row tap toggles its check, the option menu checks or unchecks
 * every row, and the row popup menu opens details or deletes. After each change the same three
 * steps run: ReinitializeControls, SetList with the view's check list, then UpdateDisplay(false).
 * OnResume copies the shared CoordList back into the view, and OK runs the view's DoWork behind a
 * progress dialog and closes the fragment when it succeeds.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.Views;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ｺﾀﾜ[ﾀWﾀｸ ﾀSBFragment
	/// </summary>
	public class StakeoutCoordPointSOSelectListFragment : BaseCoordSelectListFragment
	{
		/// <summary>
		/// Viewﾀs
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCoordPointSOSelectListView(dataCenter);
		}

		/// <summary>
		/// ﾀJﾀnﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		public override void OnStart()
		{
			try
			{
				base.OnStart();
				// The OK button is made visible on every start; its press is handled by
				// OnButtonOKClick below.
				VisibleButtonOK = true;
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ﾁｹﾁｪ[ﾌﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				StakeoutCoordPointSOSelectListView checkList = Instance as StakeoutCoordPointSOSelectListView;
				ViewObject sel = this.CustomFragmentAdapter.GetItem(sender, e) as ViewObject;

				// Either value can be null, from a view of another type or an item that is not a
				// ViewObject; the tap is then ignored and the shared list is left untouched.
				if ((sel != null) && (checkList != null))
				{
					checkList.ChangeCheckedState(sel);
					UpdateDisplay(checkList);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// [ﾗ[ﾐﾌXﾞﾟｰ\ﾜﾗﾜﾗﾆ
		/// </summary>
		/// <param name="instance">oﾀﾏ\目</param>
		private void UpdateDisplay(StakeoutCoordPointSOSelectListView instance)
		{
			// Refreshes the controls from the view, then pushes the view's current check list into
			// the shared DataEditCoordDetailLogic, which the map tab also writes, and finally
			// redraws through the bool overload of UpdateDisplay, not this one.
			ReinitializeControls(instance);
			GlobalData.DataEditCoordDetailLogic.SetList(instance.GetCheckList());
			UpdateDisplay(false);
		}

		/// <summary>
		/// ｻﾌﾘ{ﾀﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
		{
			try
			{
				StakeoutCoordPointSOSelectListView checkList = Instance as StakeoutCoordPointSOSelectListView;
				if (checkList != null)
				{
					// The tapped row is stored on both the view and the fragment's SelectData, so
					// the actions later chosen from the popup can find which row was meant.
					checkList.SelectedData = this.SelectData = this.CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewObject;
					CustomPopupMenu customMenu = new CustomPopupMenu(this.Activity, sender);
					customMenu.Show(SetPopupMenuClick(checkList.PopupMenu), false);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ｻﾌﾘ{ﾀｹﾜﾌ｡｣j̄ｳﾇﾟ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="sender">ｵﾇﾞ@|ｴﾂｴｽﾄｸｿﾚｳ</param>
		/// <param name="e">ｲﾍﾝﾄｺﾞｳﾏ</param>
		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				base.OnPopupMenu_ItemClick(sender, e);

				// Detail is only the starting value for the ref argument; the switch runs only
				// when GetMenuItem returns true, and ids other than Detail and Delete are ignored.
				StakeoutCoordPointSOSelectListView.PopupMenuItem itemId = StakeoutCoordPointSOSelectListView.PopupMenuItem.Detail;
				if (SelectItemData.GetMenuItem(sender, ref itemId))
				{
					switch (itemId)
					{
						case StakeoutCoordPointSOSelectListView.PopupMenuItem.Detail:
							ItemMenuClick_Detail(this, EventArgs.Empty);
							break;

						case StakeoutCoordPointSOSelectListView.PopupMenuItem.Delete:
							// ItemMenuClick_Delete is async void, so this call returns before the
							// deletion finishes and that method reports its own exceptions.
							ItemMenuClick_Delete(this, EventArgs.Empty);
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
		/// ｻﾌﾘ{ﾀﾀ: ﾄｺｰ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="sender">ｵﾇﾞ@|ｴﾂｴｽﾄｸｿﾚｳ</param>
		/// <param name="e">ｲﾍﾝﾄｺﾞｳﾏ</param>
		private async void ItemMenuClick_Delete(object sender, EventArgs e)
		{
			try
			{
				StakeoutCoordPointSOSelectListView checkList = Instance as StakeoutCoordPointSOSelectListView;
				if (checkList != null)
				{
					// The controls and shared list are refreshed only when DeleteData reports
					// true; otherwise the screen stays as it was.
					if (await checkList.DeleteData())
					{
						ReinitializeControls(this.Instance);
						GlobalData.DataEditCoordDetailLogic.SetList(checkList.GetCheckList());
						UpdateDisplay(false);
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ﾇﾞ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="sender">ｵﾇﾞ@|ｴﾂｴｽﾄｸｿﾚｳ</param>
		/// <param name="e">ｲﾍﾝﾄｺﾞｳﾏ</param>
		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				StakeoutCoordPointSOSelectListView checkList = Instance as StakeoutCoordPointSOSelectListView;

				// SelectAll is only the starting value for GetMenuItem; both items change every
				// row's check and then take the same UpdateDisplay path as a single tap.
				StakeoutCoordPointSOSelectListView.OptionMenuItem itemId = StakeoutCoordPointSOSelectListView.OptionMenuItem.SelectAll;
				if (SelectItemData.GetMenuItem(sender, ref itemId))
				{
					switch (itemId)
					{
						case StakeoutCoordPointSOSelectListView.OptionMenuItem.SelectAll:
							checkList.ChangeCheckAll(true);
							UpdateDisplay(checkList);
							break;
						case StakeoutCoordPointSOSelectListView.OptionMenuItem.UnSelectAll:
							checkList.ChangeCheckAll(false);
							UpdateDisplay(checkList);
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
		/// R[ﾚｰ[[ \ﾃ[biﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="data">ﾝｸｿo[n数</param>
		protected override void StartCoordEditDetailFragment(ParcelableData data)
		{
			// Details of a coordinate open in StakeoutCoordPointDetailFragment, carrying the given
			// parcel data.
			this.StartFragmentEx(typeof(StakeoutCoordPointDetailFragment), data);
		}

		/// <summary>
		/// ﾀ@ﾀ{ﾀﾟｶｬﾏﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		public override void OnResume()
		{
			try
			{
				base.OnResume();

				StakeoutCoordPointSOSelectListView checkList = Instance as StakeoutCoordPointSOSelectListView;
				// The shared list is copied into the view only when Util.Find returns an item for
				// index 0; otherwise the view keeps its current checks and controls are not
				// reinitialized.
				if ((Util.Find(GlobalData.DataEditCoordDetailLogic.CoordList, 0) != null) && (checkList != null))
				{
					checkList.SetCheckList(GlobalData.DataEditCoordDetailLogic.CoordList);
					ReinitializeControls(this.Instance);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// OKXgﾀ@ﾀｲﾍﾝﾄｺﾞｳﾏ
		/// </summary>
		/// <param name="sender">ｲﾍﾝﾄｽﾘ@|ｴﾂｴｽﾄｸｿ</param>
		/// <param name="e">ﾌｲﾀ@|ｴﾂｴｽﾄｸﾝｳﾌｷｯ</param>
		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				this.Progress = new CustomProgressDialog(this.Activity);
				this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
				// Show runs DoWork; DoWork itself dismisses the dialog and clears Progress in its
				// finally block.
				this.Progress.Show(DoWork);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// oﾄﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		private void DoWork()
		{
			try
			{
				StakeoutCoordPointSOSelectListView view = Instance as StakeoutCoordPointSOSelectListView;
				if ((view != null) && (view.DoWork()))
				{
					// The fragment closes only when the view's DoWork returns true; on false the
					// user stays on the list.
					this.FinishFragmentEx();
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
			finally
			{
				// The finally block runs on success, failure and exception alike, so the dialog
				// does not outlive DoWork; clearing Progress makes the next OK press build a new
				// dialog.
				this.Progress.Dismiss();
				this.Progress = null;
			}
		}
	}
}
