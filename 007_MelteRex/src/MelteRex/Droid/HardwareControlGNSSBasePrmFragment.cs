/*
 * Edits the GNSS base station parameters and, when they are accepted, stores the base coordinate
 * globally and moves on to base GNSS setup. The OK button is shown with the Settings caption.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class HardwareControlGNSSBasePrmFragment : BaseReferencePositionFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view receives both the data centre and the shared GNSS controller held in
            // GlobalData.
            return new HardwareGNSSBasePrmView(GlobalData.DataCenter, GlobalData.GNSSControl);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
                ButtonOKCaption = AppResources.CommonCaption_Settings;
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

                if (Instance is HardwareGNSSBasePrmView instance)
                {
                    // Both the global store and the navigation happen only when DoWork returns
                    // true; otherwise the screen stays open.
                    if (instance.DoWork())
                    {
                        // 基準点座標をグローバルデータへセットする。
                        SetRTKBaseCoordinateToGlobalData(instance.ViewBasePosition.Item, instance.ViewBasePosition.InputType);

                        // [基準点GNSS設定]へ遷移する
                        StartFragment(typeof(RTKBaseGNSSFragment));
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
