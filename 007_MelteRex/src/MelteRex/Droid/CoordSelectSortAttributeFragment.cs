/*
 * Attribute tab of the extraction settings. After the base reads the parcel, the view gets the
 * search point type from the parcel's Int and whether to show the stakeout list from its Bool. OK
 * runs the view's DoWork under a progress dialog. On success it sets IsRecode on the parent tab
 * fragment and closes this fragment. OnDoWork writes the view's parameters only while that flag is
 * set.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント・抽出属性
    /// </summary>
    public class CoordSelectSortAttributeFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectSortAttributeView(dataCenter);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                //他画面の処理を実行
                base.OnGetParcelableData();

                if (this.Instance is CoordSelectSortAttributeView attribute)
                {
                    // Each getter rereads the parcel and stores it in ParcelableData, so the
                    // parcel is fetched twice here.
                    attribute.SearchPointType = this.GetSearchPointType();
                    attribute.VisibleUseStakeoutType = this.GetVisibleStakeoutList();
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
            // The Int is cast to the enum as it is; senders such as CoordSelectModuleFragment
            // store (int)SearchPointType in it. With no parcel the type falls back to LineButBve,
            // the same default as the order and type tabs.
            if (this.ParcelableData != null)
            {
                return (CoordSelectModule.Type)this.ParcelableData.Int;
            }
            //該当なしの場合は計算無しとするようにしていたが排桁計算を行うよう対応
            return CoordSelectModule.Type.LineButBve;
        }

        private bool GetVisibleStakeoutList()
        {
            this.ParcelableData = this.GetParcelableExtraEx();
            // False when no parcel was passed.
            return this.ParcelableData != null && this.ParcelableData.Bool;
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
                // Base handling runs before the view is checked.
                base.OnButtonOKClick(sender, e);

                if (this.Instance is CoordSelectSortAttributeView schema)
                {
                    //処理が時間が掛かる場合はProgress表示
                    this.Progress = new CustomProgressDialog(this.Activity);
                    this.Progress.Message = AppResources.CommonMessage_ProgressCreating;
                    // DoWork runs as the progress dialog's action and dismisses the dialog on
                    // every path: success, failure or exception.
                    this.Progress.Show(() =>
                    {
                        this.DoWork();
                    });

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
                if (this.Instance is CoordSelectSortAttributeView schema)
                {
                    //成功ならば次の画面を呼ぶ前に戻る
                    if (schema.DoWork())
                    {
                        if (this.ParentFragment != null)
                        {
                            if (this.ParentFragment is BaseTabFragment tab)
                            {
                                // This flag on the parent is what later lets OnDoWork write
                                // parameters, here and in the sibling tabs.
                                tab.IsRecode = true;
                            }
                        }

                        // Closes only on success; on failure the fragment stays open after the
                        // dialog is dismissed.
                        this.FinishFragmentEx();
                    }
                }
                // Reached after FinishFragmentEx on success and also when the view's DoWork
                // returns false.
                this.Progress.Dismiss();
            }
            catch (Exception ex)
            {
                this.Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Writes parameters only when the parent is a BaseTabFragment whose IsRecode was set by a
        /// successful DoWork in this tab or a sibling tab.
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                //自身が品種ならばパラメータ更新する
                if (this.ParentFragment != null)
                {
                    if (this.ParentFragment is BaseTabFragment tab)
                    {
                        if (tab.IsRecode)
                        {
                            if (this.Instance is CoordSelectSortAttributeView model)
                            {
                                model.WriteParameter();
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
    }
}
