/*
 * Map counterpart of the coordinate list tab: the view draws the points, and checked points go
 * into the same shared DataEditCoordDetailLogic through ReinitializeControls, SetList and
 * UpdateDisplay(false). Popup menu clicks are handed to PopupMenuItemClick2 together with the
 * entity callback, the option menu checks or unchecks every point, and OnResume copies the shared
 * list back into the view. OK runs the view's DoWork behind a progress dialog and closes the
 * fragment when it succeeds.
 */
namespace MelteRex.Droid
{
	using System;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// ﾀSBFragment
	/// </summary>
	public class StakeoutCoordPointSOSelectMapFragment : CoordSelectMapFragment
	{
		/// <summary>
		/// Viewﾀs
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <returns>View</returns>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new StakeoutCoordPointSOSelectMapView(dataCenter);
		}

		/// <summary>
		/// ﾀJﾀnﾀ@|ｴﾂｴｽﾄｸﾝｳ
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
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ﾎｯｶｨ[ﾌﾚﾆｭ[I避ｳ꿔@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="sender">Čx</param>
		/// <param name="e">ｲﾍﾝﾄｺﾞｳﾏ</param>
		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				// The popup click is passed to the base helper along with
				// OnCacControlEntityClickedCallback, the method that refreshes the controls and
				// the shared list.
				PopupMenuItemClick2(sender, e, OnCacControlEntityClickedCallback);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// CADRg[ｳ段̉Povg
		/// </summary>
		protected override void OnCacControlEntityClickedCallback()
		{
			try
			{
				StakeoutCoordPointSOSelectMapView checkList = Instance as StakeoutCoordPointSOSelectMapView;

				ReinitializeControls(checkList);

				// Publishes the map view's checks to the shared logic object that the list tab
				// reads back in its own OnResume.
				GlobalData.DataEditCoordDetailLogic.SetList(checkList.GetCheckList());
				UpdateDisplay(false);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ﾀ@ﾀ{ﾀﾟｶｬﾏﾀ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		public override void OnResume()
		{
			try
			{
				base.OnResume();

				StakeoutCoordPointSOSelectMapView checkList = Instance as StakeoutCoordPointSOSelectMapView;
				// Same index-0 test as the list tab, but here ReinitializeControls is not called
				// after the copy.
				if ((Util.Find(GlobalData.DataEditCoordDetailLogic.CoordList, 0) != null) && (checkList != null))
				{
					checkList.SetCheckList(GlobalData.DataEditCoordDetailLogic.CoordList);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// ﾔｳﾇﾟ@|ｴﾂｴｽﾄｸﾝｳ
		/// </summary>
		/// <param name="sender">ｵﾇﾞ@|ｴﾂｴｽﾄｸｿﾚｳ</param>
		/// <param name="e">ｲﾍﾝﾄｺﾞｳﾏ</param>
		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				StakeoutCoordPointSOSelectMapView checkList = Instance as StakeoutCoordPointSOSelectMapView;

				// SelectAll is only the starting value for GetMenuItem; both items change every
				// point's check and then share the UpdateDisplay path below.
				StakeoutCoordPointSOSelectMapView.OptionMenuItem itemId = StakeoutCoordPointSOSelectMapView.OptionMenuItem.SelectAll;
				if (SelectItemData.GetMenuItem(sender, ref itemId))
				{
					switch (itemId)
					{
						case StakeoutCoordPointSOSelectMapView.OptionMenuItem.SelectAll:
							checkList.ChangeCheckAll(true);
							UpdateDisplay(checkList);
							break;
						case StakeoutCoordPointSOSelectMapView.OptionMenuItem.UnSelectAll:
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
		/// [ﾗ[ﾐﾌXﾞﾟｰ\ﾜﾗﾜﾗﾆ
		/// </summary>
		/// <param name="instance">oﾀﾏ\目</param>
		private void UpdateDisplay(StakeoutCoordPointSOSelectMapView instance)
		{
			// Same order as the list tab: controls first, then the shared list from the view's
			// checks, then the bool overload of UpdateDisplay.
			ReinitializeControls(instance);
			GlobalData.DataEditCoordDetailLogic.SetList(instance.GetCheckList());
			UpdateDisplay(false);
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
				// Show runs DoWork, which closes the fragment only on a true result and always
				// dismisses and clears Progress in its finally block.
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
				StakeoutCoordPointSOSelectMapView view = Instance as StakeoutCoordPointSOSelectMapView;
				if ((view != null) && (view.DoWork()))
				{
					this.FinishFragmentEx();
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
			finally
			{
				this.Progress.Dismiss();
				this.Progress = null;
			}
		}
	}
}
