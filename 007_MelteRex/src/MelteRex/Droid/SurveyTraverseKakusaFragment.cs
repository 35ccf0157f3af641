/*
 * Input screen for the angle-difference check of the traverse logic. OK finishes with a new
 * ParcelableData whose ID is 100. The centre delete button awaits the view's Delete and, only on
 * success, finishes with a parcel whose CoordID is 1. The left re-measure button opens
 * SurveyTraverse1RLReMeasureFragment instead of finishing. The two finishing paths differ only in
 * which field of the returned parcel is set, and each handler reports exceptions through
 * MesBox.ShowUnexpected.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック]角差確認入力フォーム
    /// </summary>
    public class SurveyTraverseKakusaFragment : BaseFragment
    {
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyTraverseKakusaView(GlobalData.SurveyTranverseLogic);
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // 親クラス呼び出し
                base.OnStart();

                // OKボタン
                VisibleButtonOK = true;

                // 削除
                VisibleButtonCenter = true;
                // Visibility is set before the caption for both extra buttons, and both captions
                // are taken from AppResources.
                ButtonCenterCaption = AppResources.CommonMenuItem_Delete;

                // 再測
                VisibleButtonLeft = true;
                ButtonLeftCaption = AppResources.CommonCaption_ReMeasure;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // 親クラス呼び出し
                base.OnButtonOKClick(sender, e);

                // 空データ
                ParcelableData data = new ParcelableData();
                // 100 is the ID this screen returns on OK. The delete path sets CoordID to 1
                // instead and leaves ID unset.
                data.ID = 100;
                Finish(data);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「削除」ボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected  override async void OnButtonCenterClick(object sender, EventArgs e)
        {
            // Being async void, the method returns to the caller at the await. Exceptions from
            // Delete are still caught here, because the catch is in the same method.
            try
            {
                // 親クラス呼び出し
                base.OnButtonCenterClick(sender, e);


                var viewModel = Instance as SurveyTraverseKakusaView;
                if(viewModel != null)
                {
                    // When Delete returns false the screen stays open and nothing is returned.
                    var ret = await viewModel.Delete();
                    if(ret)
                    {
                        ParcelableData data = new ParcelableData();
                        data.CoordID = 1;
                        // 測点一覧へ画面遷移     
                        Finish(data);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 「再測」ボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                // 親クラス呼び出し
                base.OnButtonLeftClick(sender, e);
                // Re-measure starts another fragment instead of calling Finish, so this path
                // returns no result.
                base.StartFragmentEx(typeof(SurveyTraverse1RLReMeasureFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
