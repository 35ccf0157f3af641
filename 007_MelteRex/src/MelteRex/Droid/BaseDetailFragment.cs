/*
 * Base for detail screens that page through a list one entry at a time. The shared detail view
 * holds the position: OnGetParcelableData sets it from the incoming parcel's Index, or 0 with no
 * parcel. The OK and left buttons, and the right and left D-pad keys, step to the next or previous
 * entry. After each successful step, the buttons are relabelled Next and Prev and enabled from the
 * view's IsNext and IsPrev, then the controls are redrawn.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 詳細画面の基礎フラグメント
    /// </summary>
    public abstract class BaseDetailFragment : BaseReferencePositionFragment
    {
        #region Override events

        /// <summary>
        /// ボタンOKクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                var view = Instance as BaseDetailView;
                // GetNextData returns false when it can't move, for example at the last entry; the
                // buttons and controls are then left as they are.
                if (view != null && view.GetNextData())
                {
                    OnVisibleButton();
                    ReinitializeControls(Instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 前ボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonLeftClick(object sender, System.EventArgs e)
        {
            try
            {
                var view = Instance as BaseDetailView;
                // Same pattern as Next: nothing is redrawn when there is no earlier entry.
                if (view != null && view.GetPrevData())
                {
                    OnVisibleButton();
                    ReinitializeControls(Instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタン表示設定
        /// </summary>
        protected virtual void OnVisibleButton()
        {
            try
            {
                var view = Instance as BaseDetailView;
                if (view != null)
                {
                    // The OK and left buttons are reused as Next and Prev, and both are always
                    // shown.
                    VisibleButtonOK = true;
                    ButtonOKCaption = AppResources.CommonCaption_ButtonNext;
                    VisibleButtonLeft = true;
                    ButtonLeftCaption = AppResources.CommonCaption_ButtonPrev;
                    // The buttons stay visible but are disabled at the ends: at the first entry,
                    // Prev is disabled, and with one entry, both are.
                    EnabledButtonOK = view.IsNext;
                    EnabledButtonLeft = view.IsPrev;
                }
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Parcel内のデータを取得
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                ParcelableData = GetParcelableExtraEx();
                // With no parcel, the view starts at index 0.
                var index = (ParcelableData != null) ? ParcelableData.Index : 0;
                var view = Instance as BaseDetailView;
                if (view != null)
                {
                    view.SelectedIndex = index;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// 検索対象の座標タイプを取得
        /// </summary>
        /// <returns>座標タイプ</returns>
        protected CoordSelectModule.Type GetSearchPointType()
        {
            // Uses GetParcelableExtra and overwrites ParcelableData. With no parcel, the type
            // falls back to Fixed.
            ParcelableData = GetParcelableExtra();
            return (ParcelableData != null) ? (CoordSelectModule.Type)ParcelableData.Int : CoordSelectModule.Type.Fixed;
        }

        protected override void OnKeyUpDpad(BaseDependOnOSCoreFragment.Keycode keyCode)
        {
            try
            {
                switch (keyCode)
                {
                    case BaseDependOnOSCoreFragment.Keycode.DpadRight:
                        // The right D-pad key acts like the Next button, including its enable
                        // check inside GetNextData.
                        OnButtonOKClick(this, new EventArgs());
                        break;

                    case BaseDependOnOSCoreFragment.Keycode.DpadLeft:
                        OnButtonLeftClick(this, new EventArgs());
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 複数クリック制限
        /// </summary>
        /// <returns>クリック判断</returns>
        protected override bool OnMultiClickCheck()
        {
            // KeyLog表示しない為、
            return true;
        }
        #endregion Override events
    }
}
