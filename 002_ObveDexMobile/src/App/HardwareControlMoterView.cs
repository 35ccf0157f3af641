/*
 * Builds the hardware settings menu by adding one row per feature in a fixed order, using the Add*
 * helpers inherited from BaseHardwareControlMoterView. Search, joystick, bubble level, rotation
 * and battery rows are always added. Most other rows appear only when the instrument's
 * InstInformation reports that feature, and auto-lock is left out in data recorder mode. The plain
 * laser pointer row is shown only when no green laser is reported, so at most one laser row
 * appears.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// プロパティ画面の操作設定
    /// </summary>
    public class HardwareControlMoterView : BaseHardwareControlMoterView
    {
        #region PrivateConstructors
        /// <summary>
        /// プロパティ画面の操作設定
        /// </summary>
        public HardwareControlMoterView(TSControl tscontrol)
            : base(tscontrol)
        {
            // TSControl is set again after the base constructor has run. With a null tscontrol,
            // Initialize returns early and ViewList is left as it was.
            this.TSControl = tscontrol;
            Initialize(tscontrol);
        }
        #endregion PrivateConstructors

        #region PublicOverridables
        public override void OnInitialzeView() { }
        /// <summary>
        /// False when no TSControl is held, so the Vision row is never added without one.
        /// </summary>
        public bool IsVision => TSControl != null && TSControl.InstInformation.Vision;
        #endregion PublicOverridables

        #region PrivateMethods
        /// <summary>
        /// 表示オブジェクトの生成
        /// </summary>
        private void Initialize(TSControl tsControl)
        {
            if (tsControl == null) { return; }
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.MainMenu_Utility_HardSett; //"機器設定";
            LayoutType = LayoutType.SubMenu;

            //サーチ
            AddSearch(tsControl);
            //ジョイスティック
            AddJoyStick(tsControl);
            //バブルレベル
            AddBubble(tsControl);
            //トラックライトの装置
            if (tsControl.InstInformation.Tracklight)
            {
                AddTrackLight(tsControl);
            }

            //Lumiguideの装置
            if (tsControl.InstInformation.LumiGuide)
            {
                AddLumiguide(tsControl);
            }
            //オートロックの装置
            if (!TSControl.IsDataRecorderMode) { AddAutoLock(tsControl); }
            //オートフォーカスの装置
            if (tsControl.InstInformation.AutoFocus)
            {
                AddAutoFocus(tsControl);
            }
            //レーザーポインタの装置
            if (tsControl.InstInformation.LaserPointer &&
                !tsControl.InstInformation.LaserPointerGreen)
            {
                AddLaserPointer(tsControl);
            }
            //グリーンレーザーポインタの装置
            if (tsControl.InstInformation.LaserPointerGreen)
            {
                AddLaserPointerGreen(tsControl);
            }
            //レチクルの装置
            if (tsControl.InstInformation.ReticleLight)
            {
                AddReticleLight(tsControl);
            }
            //クレードルの回転
            AddRotation(tsControl);
            //バッテリー設定
            AddBattery(tsControl);
            //ステータスライト入切設定の装置
            if (tsControl.InstInformation.StatusLight)
            {
                AddStatusLight(tsControl);
            }
            //スタートアップ
            if (tsControl.InstInformation.StartupMode)
            {
                AddStartupMode(tsControl);
            }
            //ビジョンの表示
            if (IsVision)
            {
                // The Vision row is always added last, after the battery, status light and startup
                // rows.
                AddVision(VisionVisibleTool.VisibleVision);
            }
        }
        #endregion PrivateMethods
    }
}
