/*
 * Android screens for basic surveying: a horizontal-angle setup fragment, a measuring fragment
 * with its host activity, and a GNSS host activity. Each fragment builds its view model in
 * OnCreateInstance, passes UI and instrument events to it, and catches exceptions in its handlers
 * and shows them with MesBox.ShowUnexpected. State shared between screens lives in GlobalData:
 * TSControl, UsbSerial, SelectData.TSRawData, PointNameUpdate and IsMeasureEditable. The measuring
 * fragment opens the view's USB serial link on start behind a progress dialog and closes it on
 * pause. After a record step, it picks the next activity or fragment from the NextPage value that
 * RecordModule returns.
 */
using SiteMeasure;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    /// <summary>
    /// Single-column menu screen with two ways to set the horizontal angle. The _SetHA0 list item
    /// runs DoWork_SetHAAngle(false), and the OK button runs DoWork_SetHAAngle(true). Both paths
    /// first need vm.IsSetHAngle to return true, and both run the command inside a progress dialog.
    /// </summary>
    public class SetupHorizontalAngleFragment : BaseFragment
    {
        protected override global::ObveDex.Mobile.Common.BaseView OnCreateInstance(global::ObveDex.Mobile.App.DataCenter dataCenter)
        {
            // The view is built from GlobalData.DataCenter, not from the dataCenter argument.
            return new global::ObveDex.Mobile.App.SetupHorizontalAngleView(GlobalData.DataCenter);
        }
        public override void OnStart()
        {
            try
            {
                // NumColumns is set both before and after base.OnStart, and
                // SetListNumColumns(true) then applies it to the list.
                NumColumns = 1;
                base.OnStart();

                VisibleButtonOK = true;

                NumColumns = 1;
                SetListNumColumns(true);
            }
            catch (global::System.Exception e)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
            }

        }
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                // OnInputHAChanged is async void and has its own try/catch, so failures after its
                // first await are shown there rather than caught here.
                this.OnInputHAChanged(sender, e);
            }
            catch (global::System.Exception exc)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
            }
        }
        /// <summary>
        /// Only the _SetHA0 menu item is handled, and selections that GetMenuItem cannot map do
        /// nothing. Each await can end the flow early: when the instrument is not connected or
        /// IsSetHAngle returns false, no dialog opens.
        /// </summary>
        protected async override void OnListView_ItemClick(object sender, global::Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var vm = this.Instance as global::ObveDex.Mobile.App.SetupHorizontalAngleView;
                var selectItem = CustomFragmentAdapter.GetItem(sender, e) as global::ObveDex.Mobile.Common.ViewDetail;
                global::ObveDex.Mobile.App.SetupHorizontalAngleView.MenuItem menuItem = default;
                if (global::ObveDex.Mobile.Common.SelectItemData.GetMenuItem(selectItem, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case global::ObveDex.Mobile.App.SetupHorizontalAngleView.MenuItem._SetHA0:
                            if (!await this.CheckConnected()) break;
                            if (!await vm.IsSetHAngle()) break;
                            Progress = new CustomProgressDialog(Activity);
                            Progress.Message = global::ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                            Progress.Show(this.DoWork_SetHA0);
                            break;
                    }
                }
            }
            catch (global::System.Exception exc)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
            }
        }
        /// <summary>
        /// Reads the debug parameters fresh on every call. When CommWay is anything other than Off,
        /// the result is true with no check. Only when CommWay is Off does the result come from
        /// awaiting GlobalData.CheckConnectedTS.
        /// </summary>
        private async global::System.Threading.Tasks.Task<bool> CheckConnected()
        {
            var prm = new global::ObveDex.Mobile.App.DebugPrmIO();
            prm.Read();
            return prm.CommWay != global::ObveDex.Mobile.App.CommWay.Off ? true : await GlobalData.CheckConnectedTS();
        }

        private void DoWork_SetHA0()
        {
            this.DoWork_SetHAAngle(false);
        }
        /// <summary>
        /// Handles the OK path. It runs the same IsSetHAngle gate as the list item, then starts
        /// DoWork_SetHAInput behind a progress dialog.
        /// </summary>
        private async void OnInputHAChanged(object sender, EventArgs e)
        {
            try
            {
                var vm = Instance as global::ObveDex.Mobile.App.SetupHorizontalAngleView;
                if (!await vm.IsSetHAngle()) return;
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = global::ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                Progress.Show(this.DoWork_SetHAInput);
            }
            catch (global::System.Exception exc)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
            }
        }
        private void DoWork_SetHAInput()
        {
            DoWork_SetHAAngle(true);
        }
        /// <summary>
        /// mode true sends vm.SetHAInput and mode false sends vm.SetHA0. The async work is handed
        /// to Dispatcher.Invoke as a Func&lt;Task&gt;. Progress.Dismiss can run up to twice per
        /// call: after the command and again in finally, or in catch and again in finally. When vm
        /// is null, only the finally dismiss runs.
        /// </summary>
        private void DoWork_SetHAAngle(bool mode)
        {
            this.Dispatcher.Invoke(new Func<Task>(async () =>
            {
                try
                {
                    var vm = this.Instance as global::ObveDex.Mobile.App.SetupHorizontalAngleView;
                    if (vm != null)
                    {
                        bool isAck = false;
                        if (mode)
                        {
                            isAck = await vm.SetHAInput();
                        }
                        else
                        {
                            isAck = await vm.SetHA0();
                        }

                        // The dialog is dismissed before FinishFragmentEx, so it is closed before
                        // the fragment leaves. If the command is not acknowledged, the fragment
                        // stays open for another try.
                        Progress.Dismiss();
                        if (isAck)
                        {
                            this.FinishFragmentEx(null);
                        }
                    }
                }
                catch (global::System.Exception exc)
                {
                    Progress.Dismiss();
                    global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
                }
                finally
                {
                    Progress.Dismiss();
                }
            }));
        }
        /// <summary>
        /// AddTSControl takes the controller by ref, and the possibly replaced reference is written
        /// back to GlobalData.TSControl. OnPause removes the same method group. Delegates built
        /// from the same target and method compare equal, so that removal matches this
        /// subscription.
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                var tsControl = GlobalData.TSControl;
                var vm = this.Instance as global::ObveDex.Mobile.App.SetupHorizontalAngleView;
                if (tsControl != null && vm != null)
                {
                    vm.AddTSControl(this.OnAngleChanged, ref tsControl);
                    GlobalData.TSControl = tsControl;
                }
            }
            catch (global::System.Exception exc)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
            }
        }
        /// <summary>
        /// Mirrors OnResume, so angle updates reach this view only while the fragment is in the
        /// foreground.
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                var tsControl = GlobalData.TSControl;
                var vm = this.Instance as global::ObveDex.Mobile.App.SetupHorizontalAngleView;
                if (tsControl != null && vm != null)
                {
                    vm.RemoveTSControl(this.OnAngleChanged, ref tsControl);
                    GlobalData.TSControl = tsControl;
                }
            }
            catch (global::System.Exception exc)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
            }
        }
        /// <summary>
        /// Angle events from TSControl are forwarded to the view model, which refreshes its angle
        /// display.
        /// </summary>
        private void OnAngleChanged(object sender, EventArgs e)
        {
            try
            {
                var vm = this.Instance as global::ObveDex.Mobile.App.SetupHorizontalAngleView;
                if (vm != null)
                {
                    vm.OnAngleChanged();
                }
            }
            catch (global::System.Exception exc)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
            }
        }

    }
	/// <summary>
	/// Host activity whose only job is to show SurveyBasicMeasureTSFragment through
	/// StartFragmentProgress.
	/// </summary>
	public class SurveyBasicMeasureActivity : BaseActivity
	{
		public override string ApplicationTitle { get { return global::ObveDex.Mobile.App.AppResources.MainMenu_Survey_Basic; } }
		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);
				StartFragmentProgress(bundle, typeof(global::MelteRex.Droid.SurveyBasicMeasureTSFragment));
			}
			catch (global::System.Exception e)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
			}
		}
	}
	/// <summary>
	/// Measuring screen. OnStart opens the instrument link, OnPause suspends and closes it, and the
	/// OK button, the options menu and the MeasureAndCheck event lead to the record and save
	/// screens.
	/// </summary>
	public class SurveyBasicMeasureTSFragment : BaseMeasureTSFragment
	{
		protected override global::ObveDex.Mobile.Common.BaseView OnCreateInstance(global::ObveDex.Mobile.App.DataCenter dataCenter)
		{
			// MeasureAndCheck goes to the same RecordModule routing as OK, but without copying raw
			// data first. MeasureAndRecord resets the point name. Setting PointNameUpdate here
			// makes the first OnResume after creation apply the default point name, and OnResume
			// then clears the flag.
			var ins = new global::ObveDex.Mobile.App.SurveyBasicMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
			ins.MeasureAndCheck += StartSurveyBasicSaveCoordDataFragment;
			ins.MeasureAndRecord += this.OnMeasureAndRecord;
			ins.ButtonOKChange += this.OnButtonOKChange;
			GlobalData.PointNameUpdate = true;
			return ins;
		}
		protected override void OnMeasureSettingClick(ParcelableData parcelableData)
		{
			try
			{
				// Bool is set to true on this path. StartSurveyBasicSaveCoordDataFragmentCore
				// passes false for the coordinate-save page.
				parcelableData.Bool = true;
				base.OnMeasureSettingClick(parcelableData);
			}
			catch (global::System.Exception exc)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
			}
		}
		/// <summary>
		/// Sets the view's default measure point name and rebuilds the top view so the new name is
		/// shown.
		/// </summary>
		void OnMeasureAndRecord(object sender, EventArgs e)
		{
			var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
			if (view != null)
			{
				view.SetDefualtMeasurePointName();
				this.ReinitializeTopView(view);
			}
		}
		void OnButtonOKChange(object sender, EventArgs e)
		{
		}
		public override void OnStart()
		{
			try
			{
				base.OnStart();
				// Progress is shared with DoWorkOpen, which must dismiss it on every path it
				// takes.
				ButtonOKCaption = global::ObveDex.Mobile.App.AppResources.CommonCaption_Record;
				Progress = new CustomProgressDialog(Activity);
				Progress.Message = global::ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
				Progress.Show(DoWorkOpen);
			}
			catch (global::System.Exception e)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
			}
		}
		/// <summary>
		/// Runs under the progress dialog. When the view exists and the TSOffset package check
		/// passes, the dialog is closed only by the callback given to OpenClose. In every other
		/// case it is dismissed at once. GlobalData.UsbSerial is replaced only when OpenClose(true)
		/// returns true.
		/// </summary>
		void DoWorkOpen()
		{
			var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
			var usbSerial = GlobalData.UsbSerial;

			if (view != null && global::ObveDex.Mobile.App.AppPackageTool.CheckPackage(global::ObveDex.Mobile.App.AppPackage.TSOffset))
			{
				var b = view.OpenClose(true, ref usbSerial, () =>
				{
					Progress.Dismiss();
				});

				if (b)
				{
					GlobalData.UsbSerial = usbSerial;
				}
			}
			else
			{
				Progress.Dismiss();
			}
		}
		public override void OnResume()
		{
			try
			{
				base.OnResume();

				var glbData = GlobalData;
				// The flag is consumed once, so later resumes keep the point name the user has
				// set.
				if (glbData.PointNameUpdate)
				{
					OnMeasureAndRecord(this, EventArgs.Empty);
                    glbData.PointNameUpdate = false;
                }
				
				var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
				if (view != null)
				{
					view.IsMeasureSuspend = false;
				}
			}
			catch (global::System.Exception exc)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
			}
		}
		/// <summary>
		/// Measurement is suspended before the link is closed, and base.OnPause runs last. The
		/// result of OpenClose(false) and any change to usbSerial are not stored.
		/// </summary>
		public override void OnPause()
		{
			try
			{
				var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
				if (view != null)
				{
					view.IsMeasureSuspend = true;
				}

                var usbSerial = GlobalData.UsbSerial;
                if (view != null && global::ObveDex.Mobile.App.AppPackageTool.CheckPackage(global::ObveDex.Mobile.App.AppPackage.TSOffset))
				{
					view.OpenClose(false, ref usbSerial, null);
				}

				base.OnPause();
			}
			catch (global::System.Exception exc)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
			}
		}

        /// <summary>
        /// RecordModule decides where to go next. The measured data and point name are copied into
        /// GlobalData.SelectData.TSRawData before the switch, so the target screens find them
        /// there. NextPage.Null ends the flow after that copy.
        /// </summary>
        protected override async void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
                if (view != null)
                {
                    var nextPage = await view.RecordModule();

                    GlobalData.SelectData.TSRawData.Copy(view.TSRawDataMeasured);
                    GlobalData.SelectData.TSRawData.PointName = view.PointName.Item;
                    switch (nextPage)
                    {
                        case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.Null:
                            return;

                        case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.JobManager:
                            ActivityParents.StartActivityModule(typeof(JobManagerActivity));
                            break;

                        case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.StaionSetup:
                            ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                            break;

                        case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveRawData:
                            StartFragment(typeof(SurveyBasicSaveRawDataFragment));
                            break;

                        case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveRawDataSelect:
                            StartFragment(typeof(SurveyBasicMeasureSaveRawDataSaveTypeSubMenuFragment));
                            break;

                        case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveCoordData:
                            // With AverageCount 0 and a OneDetail record type, no save page opens.
                            // The raw data is passed to OnMeasureCompletedFunc, the measure
                            // controls are turned back on and OK is disabled, which matches
                            // OnMsrControlsStateChangeButtonOKFlag forcing the OK flag off for
                            // OneDetail.
                            if(view.TargetSetData.AverageCount == 0 && view.TargetSetData.RecordType == global::ObveDex.Mobile.App.TargetSetData.TargetRecordType.OneDetail)
                            {
                                view.OnMeasureCompletedFunc(GlobalData.SelectData.TSRawData);
                                OnMsrControlsStateChange(true);
                                SetViewEnabled(Resource.Id.buttonOK, false);
                                break;
                            }
                            this.StartSurveyBasicSaveCoordDataFragmentCore(this, EventArgs.Empty);
                            break;
                        case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.Gnss:
                            ActivityParents.StartActivity(typeof(JobEditGNSSActivity));
                            break;
                    }
                }
            }
            catch (global::System.Exception exc)
            {
                global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
            }
        }
		/// <summary>
		/// Routes the same way as OnButtonOKClicked, but SaveRawData and Gnss results lead nowhere
		/// here, and the selected raw data is not refreshed before navigating.
		/// </summary>
		async void StartSurveyBasicSaveCoordDataFragment(object sender, EventArgs e)
		{
			var vm = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
			var shorcutViewPage = await vm.RecordModule();
			switch (shorcutViewPage)
			{
				case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.Null:
					return;
				case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.JobManager:
					ActivityParents.StartActivityModule(typeof(JobManagerActivity));
					break;
				case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.StaionSetup:
					ActivityParents.StartActivityModule(typeof(StationSetupActivity));
					break;
				case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveRawDataSelect:
					StartFragment(typeof(SurveyBasicMeasureSaveRawDataSaveTypeSubMenuFragment));
					break;
				case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveCoordData:
					StartSurveyBasicSaveCoordDataFragmentCore(sender, e);
					break;
			}
		}
		/// <summary>
		/// Opens the coordinate save page with Bool set to false, while OnMeasureSettingClick sets
		/// it to true.
		/// </summary>
		void StartSurveyBasicSaveCoordDataFragmentCore(object sender, EventArgs e)
		{
			var parcelableData = new ParcelableData();
			parcelableData.Bool = false;
			StartFragment(typeof(SurveyBasicSaveCoordDataFragment), parcelableData);
		}
		/// <summary>
		/// When a distance measurement produces a Result event and the TSOffset package check
		/// passes, the current selected raw data is sent out over the shared USB serial port. A
		/// TimeoutException is dropped without a message, and other exceptions are shown.
		/// </summary>
		protected override void OnEdmDataReceived(object sender, global::ObveDex.Mobile.Communications.MsrDistEventArgs e)
		{
			try
			{
				base.OnEdmDataReceived(sender, e);
				var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
				if (view != null && global::ObveDex.Mobile.App.AppPackageTool.CheckPackage(global::ObveDex.Mobile.App.AppPackage.TSOffset))
				{
					if (e.EventType == global::ObveDex.Mobile.Communications.MsrDistEventType.Result)
					{
						var usbSerial = GlobalData.UsbSerial;
						var rawData = GlobalData.SelectData.TSRawData;
						view.SendSerialPort(usbSerial, rawData);
					}
				}
			}
			catch (global::System.TimeoutException)
			{
				return;
			}
			catch (global::System.Exception exc)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
			}
		}
        
		/// <summary>
		/// Hook that lets the base class ask whether OK should be enabled. A OneDetail record type
		/// always forces it off, and any other type leaves the caller's value unchanged.
		/// </summary>
		protected override void OnMsrControlsStateChangeButtonOKFlag(ref bool buttonOKflag)
		{
			var view = Instance as global::ObveDex.Mobile.App.BaseMeasureTSView;
			if (view.TargetSetData.RecordType == global::ObveDex.Mobile.App.TargetSetData.TargetRecordType.OneDetail)
			{
				buttonOKflag = false;
			}
		}

		protected override void OnStartMeasureSetItem()
		{
			// The flag is set before the item-set tab opens, so that screen starts in editable
			// mode.
			GlobalData.IsMeasureEditable = true;

			base.StartFragment(typeof(global::MelteRex.Droid.MeasureItemSetTabFragment));
		}

		/// <summary>
		/// base.OnOptionsItemSelected runs outside the try block. SetHermitAngle0 opens the angle
		/// setup only after OnCheckConnect succeeds. RecordStation routes on RecordModule:
		/// SaveCoordData and SaveRawData open the sub menu, SaveRawDataSelect goes to
		/// BasicMeasureLocalStationSetup, and the other results do nothing.
		/// </summary>
		protected override async void OnOptionsItemSelected(object sender, EventArgs e)
		{
            base.OnOptionsItemSelected(sender, e);

			try
			{
				global::ObveDex.Mobile.App.BaseMeasureTSView.OptionMenuItem menuItem = default;
				var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;

				if (global::ObveDex.Mobile.Common.SelectItemData.GetMenuItem(sender, ref menuItem) && view != null)
				{
					switch (menuItem)
					{
						case global::ObveDex.Mobile.App.BaseMeasureTSView.OptionMenuItem.SetHermitAngle0:
							{
								var isCheckOk = await this.OnCheckConnect();
								if (!isCheckOk) return;
								this.StartFragment(typeof(global::MelteRex.Droid.SetupHorizontalAngleFragment));
								break;
							}
						case global::ObveDex.Mobile.App.BaseMeasureTSView.OptionMenuItem.RecordStation:
							switch (await view.RecordModule())
							{
								case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveCoordData:
								case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveRawData:
                                    this.StartFragment(typeof(global::MelteRex.Droid.BasicMeasureSubMenuFragment));
                                    break;
								case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.SaveRawDataSelect:
                                    BasicMeasureLocalStationSetup();
                                    break;
								case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.Null:
								case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.JobManager:
								case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.StaionSetup:
								case global::ObveDex.Mobile.App.SurveyBasicRecordFlow.NextPage.Gnss:
									break;
							}
							break;
						case global::ObveDex.Mobile.App.BaseMeasureTSView.OptionMenuItem.LocalStationSetup:
							this.StartFragment(typeof(global::MelteRex.Droid.AppSettBasicMeasureFragment));
							break;
					}
				}
			}
			catch (global::System.Exception exc)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(exc);
			}
		}

		/// <summary>
		/// With Bluetooth as the comm way, it opens the manual offset measurement and copies
		/// nothing. Otherwise it copies view.TSRawData, not TSRawDataMeasured, into the selection
		/// before opening the save-type sub menu.
		/// </summary>
		void BasicMeasureLocalStationSetup()
        {
            var prm = new global::ObveDex.Mobile.App.DebugPrmIO();
            prm.Read();
            if (prm.CommWay == global::ObveDex.Mobile.App.CommWay.Bluetooth)
            {
                this.StartFragment(typeof(MelteRex.Droid.BasicMeasureOffsetManualMeasureFragment));
                return;
            }
			var view = Instance as global::ObveDex.Mobile.App.SurveyBasicMeasureView;
			GlobalData.SelectData.TSRawData.Copy(view.TSRawData);
			StartFragment(typeof(global::MelteRex.Droid.SurveyBasicMeasureSaveRawDataSaveTypeSubMenuFragment));
		}

		public SurveyBasicMeasureTSFragment()
		{
		}
	}
	/// <summary>
	/// GNSS host activity. Unlike SurveyBasicMeasureActivity, it starts its fragment with
	/// StartFragment rather than StartFragmentProgress.
	/// </summary>
	public class SurveyBasicMeasureGNSSActivity : BaseActivity
	{
		public override string ApplicationTitle { get { return global::ObveDex.Mobile.App.AppResources.MainMenu_Survey_Basic; } }
		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);
				StartFragment(bundle, typeof(global::MelteRex.Droid.SurveyBasicMeasureGNSSFragment));
			}
			catch (global::System.Exception e)
			{
				global::ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
			}
		}
	}
}
