/*
 * Takes the first cylinder offset shot, which follows the slope distance step. The offset type
 * chosen in the sub menu is read from the shared offset logic twice: when the view is built and
 * again on OK. For CylinderSlope, a result only clears the selected slope distance and leads to
 * BasicMeasureCylinderOffsetMeasure2Fragment for another shot. For the other types, the computed
 * raw data becomes GlobalData.SelectData.TSRawData and the record flow picks the save screen. The
 * view's measurement is stored as TSRawData2 before the calculation so the calculation sees it.
 */
using System;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureCylinderOffsetMeasure1Fragment : BaseMeasureTSFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            BasicMeasureOffsetLogic.OffsetType type = GlobalData.BasicMeasureOffsetLogic.BasicMeasureOffsetType;

            return new ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasure1View(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, type);
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // These are set after the base resume, so OK is enabled and measure disabled each
                // time the screen returns.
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

                ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasure1View instance = this.Instance as ObveDex.Mobile.App.BasicMeasureCylinderOffsetMeasure1View;
                if (instance != null)
                {
                    GlobalData.BasicMeasureOffsetLogic.TSRawData2.Copy(instance.TSRawData);

                    // A null result skips both branches and leaves the view's measurement
                    // uncleared.
                    ObveDex.Mobile.App.TSRawData rawData = instance.CalcOffsetAngle(GlobalData.BasicMeasureOffsetLogic);
                    if (rawData != null)
                    {
                        // In the slope case, rawData is not copied anywhere. Its non-null value
                        // only gates the move to the third shot.
                        if (GlobalData.BasicMeasureOffsetLogic.BasicMeasureOffsetType == ObveDex.Mobile.App.BasicMeasureOffsetLogic.OffsetType.CylinderSlope)
                        {
                            GlobalData.SelectData.TSRawData.SetSlopeDistance(Distance.DataEmpty);

                            this.StartFragmentEx(typeof(MelteRex.Droid.BasicMeasureCylinderOffsetMeasure2Fragment), null);
                        }
                        else
                        {
                            GlobalData.SelectData.TSRawData.Copy(rawData);
                            // Any NextPage other than Coord or RawData keeps this screen open.
                            switch (instance.RecordModule())
                            {
                                case SurveyBasicRecordFlow.NextPage.Coord:
                                    {
                                        ParcelableData parcel = new ParcelableData();
                                        parcel.Bool = false;
                                        this.StartFragmentEx(typeof(MelteRex.Droid.SurveyBasicSaveCoordDataFragment), parcel);
                                    }
                                    break;

                                case SurveyBasicRecordFlow.NextPage.RawData:
                                    this.StartFragmentEx(typeof(MelteRex.Droid.SurveyBasicSaveRawDataFragment), null);
                                    break;


                                default:
                                    break;
                            }
                        }

                        // This runs in both branches once a result exists.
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
