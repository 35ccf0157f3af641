/*
 * Base for map screens that step through items with next and previous buttons. The starting index
 * comes from the parcel. OK, the left button and the D-pad right and left keys move the view
 * forward or back. After a move, button states are refreshed from the view's IsNext and IsPrev,
 * and the OnCadControlDrawNext hook redraws.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System;

using AndroidForms = Android.Widget;

namespace MelteRex.Droid
{
    /// <summary>
    /// 前へ後へのボタンがあるマップ表示Fragmet
    /// </summary>
    public abstract class BaseSelectMapPrevNextFragment : BaseSelectMapFragment
    {
        #region protected override
        /// <summary>
        /// 前Fragmentからのパラメータを取得する
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                this.ParcelableData = GetParcelableExtraEx();
                // Without a parcel the view starts from index -1.
                var index = this.ParcelableData != null ? this.ParcelableData.Index : -1;
                var baseDetail = Instance as BaseDetailMapView;
                if (baseDetail != null)
                {
                    baseDetail.SetInitialIndex(index);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンが押された時
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var viewObj = Instance as BaseDetailMapView;
                // OK means "next"; buttons and drawing are updated only when the view actually
                // moved.
                if (viewObj != null && viewObj.GetNextData())
                {
                    this.OnVisibleButton();
                    this.OnCadControlDrawNext(this.CadControlImageView);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 戻るボタンが押された時
        /// </summary>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                var viewObj = Instance as BaseDetailMapView;
                // The left button means "previous", with the same rule as OK.
                if (viewObj != null && viewObj.GetPrevData())
                {
                    this.OnVisibleButton();
                    this.OnCadControlDrawNext(this.CadControlImageView);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタンのVisible状態設定
        /// </summary>
        protected virtual void OnVisibleButton()
        {
            // Both buttons stay visible, but each is enabled only while the view can still move
            // that way, so at the last item "next" is disabled.
            var viewObj = Instance as BaseDetailMapView;
            if (viewObj != null)
            {
                //OKボタンは常に表示
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_ButtonNext;

                //直前ボタンは常に表示
                this.VisibleButtonLeft = true;
                this.ButtonLeftCaption = AppResources.CommonCaption_ButtonPrev;

                this.EnabledButtonOK = viewObj.IsNext;

                this.EnabledButtonLeft = viewObj.IsPrev;
            }
        }

        /// <summary>
        /// キーが離された時
        /// </summary>
        /// <param name="keyCode"></param>
        protected override void OnKeyUpDpad(Keycode keyCode)
        {
            try
            {
                // D-pad right and left go through the same handlers as the buttons; other keys are
                // ignored.
                switch (keyCode)
                {
                    case Keycode.DpadRight:
                        OnButtonOKClick(this, EventArgs.Empty);
                        break;
                    case Keycode.DpadLeft:
                        OnButtonLeftClick(this, EventArgs.Empty);
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Returns true unconditionally for this family of screens.
        /// </summary>
        protected override bool OnMultiClickCheck()
        {
            return true;
        }

        /// <summary>
        /// ボタン表示セット
        /// </summary>
        protected virtual void SetVisibleButton()
        {
            // Sets the same visibility and captions that OnVisibleButton sets, then lets it apply
            // the enabled states.
            this.VisibleButtonOK = true;
            this.ButtonOKCaption = AppResources.CommonCaption_ButtonNext;

            this.VisibleButtonLeft = true;
            this.ButtonLeftCaption = AppResources.CommonCaption_ButtonPrev;

            this.OnVisibleButton();
        }

        /// <summary>
        /// 次へを押した時の再描画処理
        /// </summary>
        /// <param name="cadControlImageView"></param>
        protected virtual void OnCadControlDrawNext(CadControlImageView cadControlImageView)
        {
        }
        #endregion
    }
}
