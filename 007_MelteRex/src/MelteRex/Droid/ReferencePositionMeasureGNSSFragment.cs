/*
 * GNSS measurement screen for a reference position. On creation it takes the target point name
 * from the passed data's String and keeps the whole data. On OK, after base handling, the measured
 * GNSS raw data is copied into the global select data and the fragment finishes with the kept
 * data, so the caller gets its original name and index back.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    class ReferencePositionMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            string targetPointName = string.Empty;
            var sendData = GetParcelableExtra();
            if (sendData != null)
            {
                targetPointName = sendData.String;
                // Kept so Finish can return the same data to the caller.
                ParcelableData = sendData;
            }
            return new ReferencePositionMeasureGNSSView(dataCenter, GlobalData.GNSSControl, targetPointName);
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                var selectData = GlobalData.SelectData;
                var view = Instance as ReferencePositionMeasureGNSSView;
                if (view != null && selectData != null)
                {
                    selectData.GNSSRawData.Copy(view.GNSSRawDataMeasured);
                    Finish(ParcelableData);
                }
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }
    }
}
