/*
 * Holds cross-section selection screens and job creation. A selection fragment opens a tab screen
 * with list and map pickers. Each picker returns the chosen index via FinishEx, copying the ID it
 * received, and the caller's OnActivityResult turns that index into a cross section.
 * XSectionSpanSelectFragment is the span picker that the measurement screens open.
 * JobCreateFragment builds a job on a background task, then resets GlobalData and DataCenter state
 * for it. It then moves on to the scale, road or menu screen depending on job type and on whether
 * it was launched at start-up. The last two classes supply the parameter tabs that its Read_File
 * menu opens.
 */
using Android.Widget;
using System;
using Android.Views;
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
using System.Threading.Tasks;
using ProjectSally.Model;
using static MelteRex.Droid.BaseDependOnOSCoreFragment;

namespace MelteRex.Droid
{
	/// <summary>
	/// Base for screens that pick a cross section from the road plan and confirm with OK.
	/// </summary>
	public abstract class BaseXSectionSelectFragment : BaseReferencePositionFragment
	{

		#region SurveyPointList factry methodt

		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new BaseXSectionSelectView(dataCenter);
		}

		#endregion

		#region SurveyPointList overlide method

		public override void OnStart()
		{
			try
			{
				base.OnStart();
				// Set after base.OnStart so the OK button stays visible whatever the base start
				// does.
				VisibleButtonOK = true;
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
		{
			try
			{
				StartFragmentEx(typeof(CommonXSectionSelectTabFragment), null);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// The returned Index is looked up through the view's GetXSection. A null result leaves the
		/// current cross section and display unchanged. A null data argument, or a view of another
		/// type, does nothing.
		/// </summary>
		public override void OnActivityResult(ResultData data)
		{
			try
			{
				BaseXSectionSelectView instance = Instance as BaseXSectionSelectView;
				if (data == null || instance == null)
				{
					return;
				}

				ParcelableData ParcelableData = GetResultExtraEx(data);
				if (ParcelableData != null)
				{
					// Replaces the fragment's ParcelableData with the returned one, so later reads
					// of it see the selection result.
					this.ParcelableData = ParcelableData;
					int selected = ParcelableData.Index;

					var xsection = instance.GetXSection(selected);
					if(xsection != null)
					{
						instance.ViewXSection.SetData(xsection);
						Invalidate();
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				BaseXSectionSelectView.OptionMenuItem optionmenu = BaseXSectionSelectView.OptionMenuItem.Unknown;
				if (SelectItemData.GetMenuItem(sender, ref optionmenu))
				{
					if (optionmenu == BaseXSectionSelectView.OptionMenuItem.Read_File)
					{
						ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// Sealed so every subclass gets CheckInputData before its own OnButtonOKClicked; a failed
		/// check keeps the screen open without calling it.
		/// </summary>
		protected sealed override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				var instance = Instance as BaseXSectionSelectView;
				if(instance != null && instance.CheckInputData())
				{
					OnButtonOKClicked(sender, e);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}


		protected abstract void OnButtonOKClicked(object sender, EventArgs e);

		#endregion

	}

	public class CommonXSectionSelectTabFragment : BaseTabFragment
	{
		#region BaseTabFragment overlide method

		public override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				// List is added before Map, so the list is the first tab.
				TabContent TabContent_CenterNameList = new TabContent(typeof(CommonXSectionSelectListFragment), AppResources.CommonItem_List);
				TabContent TabContent_CenterNameCad = new TabContent(typeof(CommonXSectionSelectMapFragment), AppResources.CommonItem_Map);
				TabContentList.Add(TabContent_CenterNameList);
				TabContentList.Add(TabContent_CenterNameCad);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion
	}

	internal class CommonXSectionSelectListFragment : BaseFormCtrlXSectionSelectListFragment
	{
        #region BaseSurveyPointFragment overlide method

        /// <summary>
        /// One RoadPlanXSectionData instance is shared by the list view and a new RoadPlanData.
        /// That RoadPlanData replaces GlobalData.JobLogic.RoadPlanData, which the Detail and Map
        /// menu actions then set up.
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            RoadPlanXSectionData data = new RoadPlanXSectionData(dataCenter);
            CommonXSectionSelectListView view = new CommonXSectionSelectListView(dataCenter, data);
            GlobalData.JobLogic.RoadPlanData = new RoadPlanData(dataCenter, data);
            return view;
        }

		protected override void OnGetParcelableData()
		{
			try
			{
				// Replaces the base behaviour: only the extra passed by the opener is read.
				ParcelableData = GetParcelableExtraEx();
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// The index comes from the base click handler. The opener's ID is added when one was
		/// received, so the result comes back tagged for the requesting screen.
		/// </summary>
		protected override void OnListView_ItemClickXSection(ParcelableData data)
		{
			try
			{
				if (ParcelableData != null)
				{
					data.ID = ParcelableData.ID;
				}
				// FinishEx
				this.FinishEx(data);

			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
		{
			try
			{
				// 選択された情報の取得
				SelectData = CustomFragmentAdapter.GetItem(ListView, sender);

				CustomPopupMenu popupMenu = new CustomPopupMenu(Activity, sender);
				popupMenu.Show(base.SetPopupMenuClick(Instance.PopupMenu), false);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#region OnMenuPopup

		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				base.OnPopupMenu_ItemClick(sender, e);

				CommonXSectionSelectListView.PopupMenuItem popupMenuItem = CommonXSectionSelectListView.PopupMenuItem.Unknown;
				if (SelectItemData.GetMenuItem(sender, ref popupMenuItem))
				{
					switch (popupMenuItem)
					{
						case CommonXSectionSelectListView.PopupMenuItem.detail:
							ItemMenuClick_Detail(this, EventArgs.Empty);
							break;
						case CommonXSectionSelectListView.PopupMenuItem.map:
							ItemMenuClick_Map(this, EventArgs.Empty);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion
		#endregion

        #region Override of BaseFragment
        public override void OnFocusControl()
        {
			try
			{
				// Puts focus on the list's first row when the fragment takes focus.
				base.SetListViewRequestFocus(0);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
        }

		#endregion

        #region SelectListItemClickMenu
        private void ItemMenuClick_Detail(object sender, EventArgs e)
		{
			try
			{
				if ((SelectData == null) || (Instance == null))
				{
					return;
				}

				// SetupXSection prepares the shared road plan data before the detail tabs read the
				// selected index.
				GlobalData.JobLogic.RoadPlanData.SetupXSection();

				int index = GetSelectedIndex(SelectData, Instance.ViewList);

				ParcelableData data = new ParcelableData();
				data.Index = index;
				StartFragmentEx(typeof(RoadPlanXSectionDetailTabFragment), data, null);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		private void ItemMenuClick_Map(object sender, EventArgs e)
		{
			try
			{
				if ((SelectData == null) || (Instance == null))
				{
					return;
				}

				// The same setup as for Detail comes first, then the index is passed to the
				// cross-section map.
				GlobalData.JobLogic.RoadPlanData.SetupXSection();

				int index = GetSelectedIndex(SelectData, Instance.ViewList);

				ParcelableData data = new ParcelableData();
				data.Index = index;
				StartFragmentEx(typeof(RoadPlanXSectionMapFragment), data, null);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion
	}

	internal class CommonXSectionSelectMapFragment : BaseRoadCadControlSelectXSectionMapFragment
    {
        #region BaseSurveyPointFragment overlide method

        /// <summary>
        /// Unlike the list tab, this builds its own RoadPlanXSectionData and does not replace
        /// GlobalData.JobLogic.RoadPlanData.
        /// </summary>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        { 
            RoadPlanXSectionData data = new RoadPlanXSectionData(dataCenter);
            return new CommonXSectionSelectMapView(dataCenter, data);
        }

        protected override void OnGetParcelableData()
        {
			try
			{
				ParcelableData = GetParcelableExtraEx();
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion

		/// <summary>
		/// Mirrors the list tab: the caller's ID, when present, is copied into the result before
		/// finishing.
		/// </summary>
		protected override void OnCadControl_SelectedXSection(ParcelableData data)
		{
			try
			{
				if (ParcelableData != null)
				{
					data.ID = ParcelableData.ID;
				}
				// FinishEx
				this.FinishEx(data);

			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}


	/// <summary>
	/// Span picker opened by the TS and GNSS measurement screens; it closes only when the view's
	/// DoWork succeeds.
	/// </summary>
	internal class XSectionSpanSelectFragment : BaseReferencePositionFragment
	{
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new XSectionSpanSelectView(dataCenter);
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();
				VisibleButtonOK = true;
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
				XSectionSpanSelectView instance = Instance as XSectionSpanSelectView;
				if (instance != null && instance.DoWork())
				{
					FinishFragmentEx();
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}

	public class JobCreateFragment : BaseFragment
	{
		#region Function
		/// <summary>
		/// Kept as a field so OnActivityResult can pass the picker's result back to the dialog that
		/// started it.
		/// </summary>
		private FolderBrowserDialog _folderBrowser;

		#endregion

		#region Overrride of BaseFragment methodt
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return GlobalData.JobLogic.GetJobCreateView();
		}
		#endregion

		#region Overrride of BaseInitFragment methodt
		public override void OnStart()
		{
			try
			{
				base.OnStart();
				VisibleButtonOK = true;
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// True when the fragment was opened with an extra. It decides whether later steps pass
		/// start-up data or open the TS utility menu.
		/// </summary>
		private bool IsStartingApp { get; set; } = false;

		protected override void OnGetParcelableData()
		{
			try
			{
				base.OnGetParcelableData();
				ParcelableData = GetParcelableExtra();
				if (ParcelableData != null)
				{
					IsStartingApp = true;
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
		#endregion

		#region function
		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				Progress = new CustomProgressDialog(Activity);
				Progress.Message = AppResources.CommonMessage_ProgressCreating;
				// The progress dialog runs DoWork; each path through DoWork must dismiss it.
				Progress.Show(DoWork);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// async void, run from the progress dialog. The view's DoWork runs on the thread pool;
		/// only a true result selects the job and resets shared state. For a Survey job, both scale
		/// flags mean compute and open the scale screen; otherwise a HorizontalID of 0 or more
		/// opens road selection; otherwise the module closes. Non-survey jobs close the module
		/// straight away.
		/// </summary>
		private async void DoWork()
		{
			try
			{

				var instance = Instance as JobCreateView;
				if (instance != null)
				{
					bool ret = false;
					// ret is set inside the task and read only after the await, so it holds the
					// finished result.
					await Task.Run(async () =>
					{
						ret = await instance.DoWork();
					});

					if (ret)
					{
						await instance.DoSelectJob();
						GlobalData.ZoomRange = null;
						// Clears per-job state: CAD parameters, sort settings and coordinate
						// transformation data. A fresh TransCoordData gets its calculation
						// parameters at once.
						GlobalData.DataCenter.CadControlPrmIO.Clear();
						SortItemData.Clear();
						GlobalData.DataCenter.TransCoordData = null;
						GlobalData.DataCenter.TransCoordData = new TransCoordData();
						GlobalData.DataCenter.TransCoordData.SetCalcParameter();
						GlobalData.DataCenter.TransCoordControlData = null;
						GlobalData.DataCenter.IsTransCoordCopy = false;
						GlobalData.IsJobRetrun = false;

						// The scan DB is initialized for the new DataCenter, and the overlay
						// station and coordinate drawing are cleared, before the dialog closes.
						await ProjectSallyJobTools.ScanDBInitialize(GlobalData.DataCenter);
						OverlayDataModel.Instance().SetStation(null, 0d);
						OverlayDataModel.Instance().DrawCoordinateOverlay(null);

						Progress.Dismiss();
						if (instance.ViewJobType.Item == JobType.Survey)
						{
							if (instance.IsCalcScaleFactor && instance.IsCalcCorrectionScale)
							{
								instance.CalcScaleFactor();
								// The scale screen gets an empty ParcelableData only at start-up,
								// and null otherwise.
								ParcelableData data = IsStartingApp ? new ParcelableData() : null;
								StartFragment(typeof(JobCreateScaleFragment), data, null);
							}
							else if (GlobalData.DataCenter.Horizontal.HorizontalID >= 0)
							{
								ParcelableData data = new ParcelableData();
								data.Bool = false;
								// Int carries the start-up flag to road selection: 1 when starting
								// the app, 0 otherwise. Bool is always false here.
								data.Int = (IsStartingApp) ? 1 : 0;
								StartFragment(typeof(RoadSelectFragment), data, null);
							}
							else
							{
								FinishModule(null);
								if (IsStartingApp)
								{
									Activity.StartActivity(typeof(UtilityCommSubMenuTSActivityEx));
								}
							}
						}
						else
						{
							FinishModule(null);
							if (IsStartingApp)
							{
								Activity.StartActivity(typeof(UtilityCommSubMenuTSActivityEx));
							}
						}
					}
					else
					{
						Progress.Dismiss();
					}
				}
			}
			catch (Exception ex)
			{
				Progress.Dismiss();
				MesBox.ShowUnexpected(ex);
			}
		}



		#region OnMenuOption

		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				JobCreateView.OptionMenuItem optionmenu = JobCreateView.OptionMenuItem.Unknown;
				if (SelectItemData.GetMenuItem(sender, ref optionmenu))
				{
					if (optionmenu == JobCreateView.OptionMenuItem.Read_File)
					{
						StartFragment(typeof(JobCreatePrmTabFragment), null);
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion

		#region OnMenuPopup

		protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
		{
			try
			{
				CustomPopupMenu popupMenu = new CustomPopupMenu(Activity, sender);
				popupMenu.Show(base.SetPopupMenuClick(this.Instance.PopupMenu), false);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				base.OnPopupMenu_ItemClick(sender, e);

				JobCreateView.PopupMenuItem popupMenuItem = JobCreateView.PopupMenuItem.Unknown;
				if (SelectItemData.GetMenuItem(sender, ref popupMenuItem))
				{
					if (popupMenuItem == JobCreateView.PopupMenuItem.f_read_file)
					{
						ItemMenuClick_ReadFolder(this, EventArgs.Empty);
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		private void ItemMenuClick_ReadFolder(object sender, EventArgs e)
		{
			try
			{
				var instance = Instance as JobCreateView;
				if (instance != null)
				{
					_folderBrowser = new FolderBrowserDialog(this);
					// The browser opens at the current XML path. The callback stores the chosen
					// path and rebuilds the controls so they show it.
					_folderBrowser.ShowDialog(instance.ViewXmlPath.Item,
						new Action<string>((selectdPath) =>
						{
							instance.SetXmlPath(selectdPath);
							ReinitializeControls(instance);
						}));
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		public override void OnActivityResult(ResultData data)
		{
			try
			{
				base.OnActivityResult(data);
				// The null-conditional call covers results that arrive before any folder browser
				// was opened.
				_folderBrowser?.OnActivityResult(data);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion



		#endregion
	}

	public class JobCreatePrmTabFragment : BaseTabFragment
	{
		#region BaseSettigTabFragment overlide method

		public override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);

				// Survey parameters come first, followed by the fixed-string input tab.
				TabContent TabContentJob = new TabContent(typeof(JobCreatePrmFragment), AppResources.CommonCaption_Survey);
				TabContent TabContentFixedString = new TabContent(typeof(JobCreatePrefixFragment), AppResources.CommonItem_Input);
				TabContentList.Add(TabContentJob);
				TabContentList.Add(TabContentFixedString);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion
	}

	public class JobCreatePrmFragment : BaseInitSettFragment
	{
		#region SettingJobFragment factry methodt

		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return GlobalData.JobLogic.GetJobCreatePrmView();
		}

		#endregion

		#region SettingJobFragment overlide method

		/// <summary>
		/// Hands the work to the parameter view; this fragment adds only the type check and the
		/// error display.
		/// </summary>
		public override void OnDoWork()
		{
			try
			{
				var instance = Instance as JobCreatePrmView;
				if (instance != null)
				{
					instance.DoWork();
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
