/*
 * Measures a coordinate with the total station. The view is built from GlobalData.TSControl and
 * GlobalData.TargetSetData, and the launch extra is stored when parcel data is read. A successful
 * OK stores the measured coordinate in global data and finishes, returning that extra.
 */
using ObveDex.Mobile.Common;
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    public class CoordInputMeasureFragment : BaseMeasureTSFragment
    {
        #region --- Private Functions ---
        /// <summary>
        /// OnCreateInstance.
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordInputMeasureView(dataCenter, GlobalData.TSControl,GlobalData.TargetSetData);
        }

        /// <summary>
        /// OnGetParcelableData.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // Only the extra is kept; base parcel handling is not called.
                ParcelableData = GetParcelableExtraEx();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ButtonOKClicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                // The base OK handling runs before DoWork, so it runs even when DoWork then fails
                // and the screen stays open.
                base.OnButtonOKClicked(sender, e);

                var instance = this.Instance as CoordInputMeasureView;
                if (instance != null && instance.DoWork())
                {
                    SetSurveyCoordinateToGlobalData(instance.InputCoord);
                    // The coordinate is stored before finishing so the caller can read it from
                    // global data.
                    Finish(ParcelableData);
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
