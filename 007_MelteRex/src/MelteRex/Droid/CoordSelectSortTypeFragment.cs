/*
 * Type tab of the extraction settings, with a per-item popup that sets the reference point from
 * the instrument coordinate or the working position. After the base reads the parcel, the view
 * gets the search point type from the parcel's Int. OK first writes parameters with true and, only
 * if that succeeds, runs the view's DoWork under a progress dialog. Success sets IsRecode on the
 * parent tab and closes this fragment. On pause the parameters are written again with false while
 * IsRecode is set.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント・抽出種別
    /// </summary>
    public class CoordSelectSortTypeFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectSortTypeView(dataCenter);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                //他画面の処理を実行
                base.OnGetParcelableData();

                if (this.Instance is CoordSelectSortTypeView typeView)
                {
                    // Uses the same parcel-to-enum rule as the other extraction tabs, with
                    // LineButBve when no parcel exists.
                    typeView.SearchPointType = this.GetSearchPointType();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private CoordSelectModule.Type GetSearchPointType()
        {
            this.ParcelableData = this.GetParcelableExtraEx();
            if (this.ParcelableData != null)
            {
                return (CoordSelectModule.Type)this.ParcelableData.Int;
            }
            //該当なしの場合は計算無しとするようにしていたが排桁計算を行うよう対応
            return CoordSelectModule.Type.LineButBve;
        }


        public override void OnStart()
        {
            try
            {
                //他画面の処理を実行
                base.OnStart();

                //OKボタン
                this.VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                if (this.Instance is CoordSelectSortTypeView schema)
                {
                    // A false result stops here: no progress dialog appears and the fragment stays
                    // open.
                    if (schema.WriteParameter(true))
                    {

                        //処理が時間が掛かる場合はProgress表示
                        this.Progress = new CustomProgressDialog(this.Activity);
                        this.Progress.Message = AppResources.CommonMessage_ProgressCreating;
                        this.Progress.Show(() =>
                        {
                            // DoWork dismisses the dialog on each path, including exceptions.
                            this.DoWork();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void DoWork()
        {
            try
            {
                if (this.Instance is CoordSelectSortTypeView schema)
                {
                    if (schema.DoWork())
                    {
                        if (this.ParentFragment != null)
                        {
                            if (this.ParentFragment is BaseTabFragment tab)
                            {
                                // This flag on the parent enables the parameter write in OnPause
                                // and in the sibling tabs' OnDoWork.
                                tab.IsRecode = true;
                            }
                        }

                        // Closes only when the view's DoWork succeeds.
                        this.FinishFragmentEx();
                    }
                }
                this.Progress.Dismiss();
            }
            catch (Exception ex)
            {
                this.Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Saves on pause instead of in an OnDoWork override like the sibling tabs, and passes
        /// false where the OK path passed true.
        /// </summary>
        public override void OnPause()
        {
            try
            {
                //自身が品種ならばパラメータ更新する
                base.OnPause();

                // Runs after base.OnPause; the view must exist and the parent tab must have
                // IsRecode set.
                if (this.Instance is CoordSelectSortTypeView model)
                {
                    if (this.ParentFragment != null)
                    {
                        if (this.ParentFragment is BaseTabFragment tab)
                        {
                            if (tab.IsRecode)
                            {
                                model.WriteParameter(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as CoordSelectSortTypeView;

                // Finds the row from the list view and the menu button sender, and keeps it in
                // ViewObjectBackup before the popup opens.
                this.ViewObjectBackup = CustomFragmentAdapter.GetItem(this.ListView, sender);
                var pop = new CustomPopupMenu(this.Activity, sender);
                // Builds the popup from the view's PopupMenu; if the instance is another view
                // type, view is null here and the resulting exception goes to the catch.
                pop.Show(this.SetPopupMenuClick(view.PopupMenu), false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                //他画面の処理を実行
                base.OnPopupMenu_ItemClick(sender, e);

                // BasePosi is only the starting value; the switch runs only when GetMenuItem
                // returns true, and other menu values do nothing.
                CoordSelectSortTypeView.PopupMenuItem menu =
                    CoordSelectSortTypeView.PopupMenuItem.BasePosi;

                // Fills menu through ref from the clicked item; a false result skips both actions.
                if (SelectItemData.GetMenuItem(sender, ref menu))
                {
                    switch (menu)
                    {
                        case CoordSelectSortTypeView.PopupMenuItem.BasePosi:
                            this.ItemMenuClick_InstrumentCoord(this, EventArgs.Empty);
                            break;
                        case CoordSelectSortTypeView.PopupMenuItem.WorkingCoordinate:
                            this.ItemMenuClick_CurrentPosition(this, EventArgs.Empty);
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
        /// Both menu handlers follow one pattern: change the reference point on the view, then call
        /// ReinitializeControls with it. Nothing happens when the instance is another view type.
        /// </summary>
        private void ItemMenuClick_InstrumentCoord(object sender, EventArgs e)
        {
            var view = this.Instance as CoordSelectSortTypeView;
            if (view != null)
            {
                view.SetViewRefPoint_InstrumentCoord();
                ReinitializeControls(view);
            }
        }

        private void ItemMenuClick_CurrentPosition(object sender, EventArgs e)
        {
            var view = this.Instance as CoordSelectSortTypeView;
            if (view != null)
            {
                // Takes the working position instead of the instrument coordinate.
                view.SetViewRefPoint_CurrentPosition();
                ReinitializeControls(view);
            }
        }    
    }
}
