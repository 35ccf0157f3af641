/*
 * Measurement screens for the control step of the form-control survey, one for TS and one for
 * GNSS. Each builds its view through the shared SurveyFormCtrlLogic in GlobalData, passing the
 * matching instrument control, and gives the view the composed point's coordinate. When OK is
 * pressed, the base handler runs first. The measured raw data from the view is then stored in
 * FormCtrlData.RawData, and the record tab screen starts. Any exception is shown through MesBox
 * instead of leaving the UI callback.
 */
using System;

using Android.OS;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App;
using Android.Views;
namespace MelteRex.Droid
{
    /// <summary>
    /// TS観測画面
    /// </summary>
    public class SurveyFormCtrlControlMeasureTSFragment : BaseMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var calculationLogic = GlobalData.SurveyFormCtrlLogic;
            var view = calculationLogic.GetSurveyFormCtrlControlMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
            // ComposedPoint must already be set on the logic when this screen is created, or this
            // line throws.
            view.TargetCoodForDebug = calculationLogic.ComposedPoint.Coordinate;
            return view;
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                // The raw data is stored and the screen moves on only when the instance is this
                // view type; otherwise OK leaves everything unchanged.
                if (this.Instance is SurveyFormCtrlControlMeasureTSView view)
                {
                    this.GlobalData.SurveyFormCtrlLogic.FormCtrlData.RawData = new TSRawData(view.TSRawDataMeasured);
                    // Started only after RawData is assigned, so the measurement is in
                    // FormCtrlData before the record tab is created.
                    StartFragment(typeof(SurveyFormCtrlRecordTabFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// GNSS観測画面
    /// </summary>
    public class SurveyFormCtrlControlMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var calculationLogic = GlobalData.SurveyFormCtrlLogic;
            var view = calculationLogic.GetSurveyFormCtrlControlMeasureGNSSView(dataCenter, GlobalData.GNSSControl);
            view.TargetCoodForDebug = calculationLogic.ComposedPoint.Coordinate;
            return view;
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                if (this.Instance is SurveyFormCtrlControlMeasureGNSSView view)
                {
                    // Same flow as the TS screen, but it wraps the view's GNSS measurement in a
                    // GNSSRawData.
                    this.GlobalData.SurveyFormCtrlLogic.FormCtrlData.RawData = new GNSSRawData(view.GNSSRawDataMeasured);
                    StartFragment(typeof(SurveyFormCtrlRecordTabFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
