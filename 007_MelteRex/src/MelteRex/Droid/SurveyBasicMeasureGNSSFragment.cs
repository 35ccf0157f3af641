/*
 * Runs the basic GNSS measuring screen and hands measured points either to automatic recording or
 * to the coordinate save screen. OnCreateInstance wires the view's MeasureAndCheck event to the OK
 * handler and its MeasureAndRecord event to the point-name reset, and it raises
 * GlobalData.PointNameUpdate. While that flag is set, each OnResume resets the default point name
 * and rebuilds the top view, then clears the flag. SurveyBasicSaveCoordDataFragment sets the flag
 * again after a successful save, so the name is refreshed on return. On OK, the measured data is
 * copied into GlobalData.SelectData.GNSSRawData, which the save screen reads.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

using Communications = ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    public class SurveyBasicMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        //##### メソッド(protected) #####
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The serial port is captured once when the view is created; OnPositionChanged writes
            // to this stored reference.
            this.UsbSerial = GlobalData.UsbSerial;
            SurveyBasicMeasureGNSSView view = new SurveyBasicMeasureGNSSView(dataCenter,GlobalData.GNSSControl);
            // MeasureAndCheck reuses the OK handler, so the view can trigger the same record path
            // as the OK button.
            view.MeasureAndCheck += new EventHandler(this.OnButtonOKClicked);
            view.MeasureAndRecord += new EventHandler(this.OnMeasureAndRecord);
            // Makes the first OnResume after creation reset the point name.
            GlobalData.PointNameUpdate = true;

            return view;
        }

        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            try
            {
                // The flag is set before the base handler runs so that the base call receives it.
                parcelableData.Bool = true;

                base.OnMeasureSettingClick(parcelableData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Resets the point name to its default, then rebuilds the top view so the new name is
        /// shown.
        /// </summary>
        private void OnMeasureAndRecord(Object sender, EventArgs e)
        {
            SurveyBasicMeasureGNSSView view = this.Instance as SurveyBasicMeasureGNSSView;
            if (view != null)
            {
                view.SetDefualtMeasurePointName();

                this.ReinitializeTopView(view);
            }
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                BaseApplication app = this.GlobalData;
                // Example: the user saves on SurveyBasicSaveCoordDataFragment, which sets the flag
                // and comes back here. This OnResume resets the name and clears the flag, so the
                // next resume leaves the name alone.
                if (app.PointNameUpdate)
                {
                    this.OnMeasureAndRecord(this, EventArgs.Empty);
                    app.PointNameUpdate = false;
                }

                SurveyBasicMeasureGNSSView view = this.Instance as SurveyBasicMeasureGNSSView;
                if (view != null)
                {
                    // Every resume jumps to the Status page. The false argument to SetCurrentItem
                    // switches pages without the smooth-scroll animation.
                    Int32 statusIndex = view.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Status);
                    this.ViewPager.SetCurrentItem(statusIndex, false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        //##### プロパティ #####
        private Communications.BaseUsbSerial UsbSerial
        {
            set;
            get;
        }

        //##### イベント #####
        protected override void OnPositionChanged(GNSSRawData gnssRawData)
        {
            try
            {
                base.OnPositionChanged(gnssRawData);

                SurveyBasicMeasureGNSSView view = this.Instance as SurveyBasicMeasureGNSSView;
                if (view != null)
                {
                    // NMEA output to the serial port happens only when the USBOUT package check
                    // passes; otherwise position changes go only to the base handling.
                    if (AppPackageTool.CheckPackage(AppPackage.USBOUT))
                    {
                        // NMEAデータをチェック用シリアルへ出力
                        view.SendSerialPort(this.UsbSerial, gnssRawData);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                SurveyBasicMeasureGNSSView view = this.Instance as SurveyBasicMeasureGNSSView;
                GNSSRawData data = GlobalData.SelectData.GNSSRawData;

                // If SelectData holds no GNSSRawData, nothing is recorded, and the point name is
                // not stacked either.
                if ((view != null) && (data != null))
                {
                    // The data is copied into the shared object, not replaced, so the save screen
                    // can read it through SelectData.GNSSRawData.
                    data.Copy(view.GNSSRawDataMeasured);
                    data.PointName = view.PointName.Item;

                    // Example: AverageCount 0 with RecordType Auto records at once through
                    // OnMeasureCompletedFunc. An AverageCount of 3, or any non-Auto record type,
                    // opens the save screen instead.
                    if ((view.TargetSetData.AverageCount == 0) && (view.TargetSetData.RecordType == TargetSetData.TargetRecordType.Auto))
                    {
                        view.OnMeasureCompletedFunc(data);
                    }
                    else
                    {
                        ParcelableData parcelableData = new ParcelableData();
                        // Bool = true tells SurveyBasicSaveCoordDataFragment to load GNSS data and
                        // to return to this fragment afterwards.
                        parcelableData.Bool = true; //GNSS測量
                        this.StartFragment(typeof(SurveyBasicSaveCoordDataFragment), parcelableData, null);
                    }

                    // 点名保持
                    view.PointName.WriteStack();
                    view.ClearMsrData(false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnMeasureCompleted()
        {
            try
            {
                base.OnMeasureCompleted();
                // This is a direct cast rather than as, so an Instance of another type throws
                // here; the catch below shows that exception. In Auto mode the OK button is
                // disabled once measuring completes.
                if (((SurveyBasicMeasureGNSSView)Instance).TargetSetData.RecordType == TargetSetData.TargetRecordType.Auto)
                    this.EnabledButtonOK = false;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnStartMeasureSetItem()
        {

        }
    }
}
