/*
 * Base for route-line input screens. It passes the ID and Index from the incoming parcel to the
 * view, shows the OK button, and returns to the parent only when the view's work succeeds.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using System;

using AndroidForms = Android.Widget;



namespace MelteRex.Droid
{
    /// <summary>
    /// 路線情報入力用フラグメント基底クラス
    /// </summary>
    public abstract class BaseRoadCenterLineInputFragment : BaseReferencePositionFragment
    {
        # region protected overrideメソッド

        /// <summary>
        /// 子画面から戻った時のパラメータを取得するためのメソッド
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                var viewObj = Instance as BaseRoadCenterLineInputView;
                if (viewObj != null)
                {
                    // Without a parcel the view gets ID 0 and Index -1.
                    this.ParcelableData = this.GetParcelableExtra();
                    if (this.ParcelableData != null)
                    {
                        viewObj.ID = this.ParcelableData.ID;
                        viewObj.Index = this.ParcelableData.Index;
                    }
                    else
                    {
                        viewObj.ID = 0;
                        viewObj.Index = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                this.VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンが押された時
        /// </summary>
        protected async override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                var viewObj = Instance as BaseRoadCenterLineInputView;
                // When OnDoWork returns false the screen stays open so the input can be corrected.
                if (viewObj != null && await viewObj.OnDoWork())
                {
                    // 親Viewに戻る
                    this.FinishFragmentEx();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
