/*
 * Takes the third and last shot of the slope cylinder offset; the first measure screen opens this
 * screen for the CylinderSlope type. On OK, the view's measurement is stored as TSRawData3 in the
 * shared offset logic, and the view computes the offset from that logic. A non-null result
 * replaces GlobalData.SelectData.TSRawData, and the record flow then chooses between the
 * coordinate and raw data save screens.
 */
using System;
using Android.Widget;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureCylinderOffsetMeasure2Fragment : BaseMeasureTSFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return new ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasure2View(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                this.EnabledButtonOK = true;
                this.EnabledButtonMsr = false;
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasure2View instance = this.Instance as ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasure2View;
                if (instance != null)
                {
                    // Shots one and two are already in TSRawData1 and TSRawData2 from the
                    // reference and first measure screens. This step fills the third slot before
                    // the calculation reads the logic.
                    GlobalData.BasicMeasureOffsetLogic.TSRawData3.Copy(instance.TSRawData);

                    ObveDex.Mobile.App.TSRawData rawData = instance.CalcOffsetAngle(GlobalData.BasicMeasureOffsetLogic);
                    // On a null result nothing is copied, no screen opens and the measurement is
                    // kept.
                    if (rawData != null)
                    {
                        GlobalData.SelectData.TSRawData.Copy(rawData);
                        switch (instance.RecordModule())
                        {
                            case ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.Coord:
                                {
                                    ParcelableData parcel = new ParcelableData();
                                    // The coordinate save screen receives a parcel whose Bool is
                                    // false, the same value the other offset screens pass.
                                    parcel.Bool = false;
                                    this.StartFragmentEx(typeof(MelteRex.Droid.SurveyBasicSaveCoordDataFragment), parcel);
                                }
                                break;

                            case ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.RawData:
                                this.StartFragmentEx(typeof(MelteRex.Droid.SurveyBasicSaveRawDataFragment), null);
                                break;

                            default:
                                break;
                        }

                        instance.ClearMsrData(false);
                    }
                }
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }
    }
}
