/*
 * Runs the second step of the angle offset measurement. Before this screen opens, the reference
 * fragment has stored its shot in TSRawData1 of the shared offset logic. On OK, the view's
 * measurement is stored as TSRawData2 and the view computes the offset raw data from the shared
 * logic. The result then replaces GlobalData.SelectData.TSRawData, and the record flow picks the
 * save screen to open. Any exception in the resume or OK handler is reported through
 * MesBox.ShowUnexpected instead of propagating.
 */
using System;
using Android.Widget;
using MelteRex.Droid;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureAngleOffsetMeasureFragment : BaseMeasureTSFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return new ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // On resume, OK is turned on and measure is turned off, and the shared offset
                // logic is handed to the view so it can show the data measured so far. If Instance
                // is not this view type, the buttons keep their base state.
                ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureView instance = this.Instance as ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureView;
                if (instance != null)
                {
                    this.EnabledButtonOK = true;
                    this.EnabledButtonMsr = false;
                    instance.SetMeasuredData(GlobalData.BasicMeasureOffsetLogic);
                }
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

                ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureView instance = this.Instance as ObveDex.Mobile.App.BasicMeasureAngleOffsetMeasureView;
                if (instance != null)
                {
                    // This is stored before the calculation, which receives the shared logic
                    // object that now holds this shot next to the reference shot.
                    GlobalData.BasicMeasureOffsetLogic.TSRawData2.Copy(instance.TSRawData);

                    ObveDex.Mobile.App.TSRawData rawData = instance.CalcOffsetRawData(GlobalData.BasicMeasureOffsetLogic);
                    // A null result leaves SelectData, the view's measurement and the current
                    // screen unchanged.
                    if (rawData != null)
                    {
                        GlobalData.SelectData.TSRawData.Copy(rawData);
                        // Only Coord and RawData open another screen. Any other value stays on
                        // this screen, but the measurement is still cleared below.
                        switch (instance.RecordModule())
                        {
                            case ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.Coord:
                                {
                                    // The coordinate save screen receives a parcel whose Bool is
                                    // false.
                                    ParcelableData parcel = new ParcelableData();
                                    parcel.Bool = false;
                                    this.StartFragment(typeof(MelteRex.Droid.SurveyBasicSaveCoordDataFragment), parcel);
                                }
                                break;

                            case ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.RawData:
                                this.StartFragment(typeof(MelteRex.Droid.SurveyBasicSaveRawDataFragment), null);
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
