/*
 * Groups several measurement-screen fragments. In a map picker, tapping a CAD entity opens either
 * a backsight measurement screen or a first-parameter tab screen, depending on the result the view
 * returns. A four-tab item-set screen follows, whose tabs differ only in the page index passed to
 * BaseMeasureItemSetView. Their shared base runs the view's DoWork from OnDoWork until a
 * SaveSetting menu action has initialised the parameters successfully; after that it skips DoWork
 * and the fragment closes itself.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;

using System.Windows.Forms;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    /// <summary>
    /// TS専用：X断面方向を指定する [測定画面]X断面幅決め_TPで座標選択のFragmentを表す
    /// </summary>
    public class SurveyXSectionWidthTPSelectMapFragment : BaseSelectMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view comes from the shared GlobalData.SurveyXSectionEditLogic, so the dataCenter
            // argument is not used.
            return GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthTPSelectMapView();
        }

        protected override void OnCadControlEntityClicked(List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);
                var _view = Instance as SurveyXSectionWidthTPSelectMapView;
                if (_view != null)
                {
                    // BS opens the backsight measurement screen and TP opens the first-parameter
                    // tabs. Any other result leaves the map screen open.
                    var _result = _view.SetEntitySelected(entList, me);

                    switch (_result)
                    {
                        case SurveyXSectionWidthStationBSView.InstrumentPageResult.BS:
                            base.StartFragmentEx(typeof(SurveyXSectionWidthMeasureBSFragment));
                            break;
                        case SurveyXSectionWidthStationBSView.InstrumentPageResult.TP:
                            base.StartFragmentEx(typeof(SurveyXSectionWidthFirstPrmTabFragment));
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }


    /// <summary>
    /// [測定画面]削除モード?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseTabFragment" />
    public class MeasureItemSetTabFragment : BaseTabFragment
    {
        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="savedInstanceState">The saved instance state.</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Tab1 to Tab4 build views with page indices 0 to 3, so tab position and page
                // index match.
                var _a = new TabContent(typeof(MeasureItemSetFragmentTab1), BaseMeasureItemSetView.TabName_Raw);
                var _b = new TabContent(typeof(MeasureItemSetFragmentTab2), BaseMeasureItemSetView.TabName_Distance);
                var _c = new TabContent(typeof(MeasureItemSetFragmentTab3), BaseMeasureItemSetView.TabName_Slope);
                var _d = new TabContent(typeof(MeasureItemSetFragmentTab4), BaseMeasureItemSetView.TabName_Coord);

                TabContentList.Add(_a);
                TabContentList.Add(_b);
                TabContentList.Add(_c);
                TabContentList.Add(_d);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }

    /// <summary>
    /// [測定画面]削除モード Page-1?を表します
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseMeasureItemSetFragment" />
    public class MeasureItemSetFragmentTab1 : BaseMeasureItemSetFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Page index 0 in Normal mode. Edit permission is read from
            // GlobalData.IsMeasureEditable when the view is created.
            return new BaseMeasureItemSetView(0, GlobalData.IsMeasureEditable, BaseMeasureItemPrmIO.ModeType.Normal);
        }
    }

    /// <summary>
    /// [測定画面]削除モード Page-2?を表します
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseMeasureItemSetFragment" />
    public class MeasureItemSetFragmentTab2 : BaseMeasureItemSetFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Same as the first tab except for page index 1.
            return new BaseMeasureItemSetView(1, GlobalData.IsMeasureEditable, BaseMeasureItemPrmIO.ModeType.Normal);
        }
    }

    /// <summary>
    /// [測定画面]削除モード Page-3?を表します
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseMeasureItemSetFragment" />
    public class MeasureItemSetFragmentTab3 : BaseMeasureItemSetFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Same as the first tab except for page index 2.
            return new BaseMeasureItemSetView(2, GlobalData.IsMeasureEditable, BaseMeasureItemPrmIO.ModeType.Normal);
        }
    }

    /// <summary>
    /// [測定画面]削除モード Page-4?を表します
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseMeasureItemSetFragment" />
    public class MeasureItemSetFragmentTab4 : BaseMeasureItemSetFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Same as the first tab except for page index 3.
            return new BaseMeasureItemSetView(3, GlobalData.IsMeasureEditable, BaseMeasureItemPrmIO.ModeType.Normal);
        }
    }

    /// <summary>
    /// [測定画面]削除モード?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseInitSettFragment" />
    public abstract class BaseMeasureItemSetFragment : BaseInitSettFragment
    {
        /// <summary>
        /// The flag belongs to each tab fragment instance, so every tab tracks its own successful
        /// initialisation.
        /// </summary>
        private bool _isInitialzeParameter = false;

        /// <summary>
        /// Unlike the GNSS tabs, this override is not async and has no try/catch. It calls DoWork
        /// only while no parameter initialisation has succeeded in this fragment.
        /// </summary>
        public override void OnDoWork()
        {
            var _instance = Instance as BaseMeasureItemSetView;
            if (_instance != null && !_isInitialzeParameter)
            {
                _instance.DoWork();
            }
        }

        protected override async void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // Preset to SaveSetting, but a found menu item overwrites it, so the equality test
                // still decides.
                var _objid = BaseMeasureItemSetView.OptionMenuItem.SaveSetting;

                if (
                    SelectItemData.GetMenuItem<BaseMeasureItemSetView.OptionMenuItem>(sender, ref _objid)
                    && _objid == BaseMeasureItemSetView.OptionMenuItem.SaveSetting)
                {
                    var _instance = Instance as BaseMeasureItemSetView;

                    if (_instance != null)
                    {
                        // On failure the fragment stays open with the flag unset. On success the
                        // flag is set before FinishFragment, so any later OnDoWork skips the
                        // view's DoWork.
                        var _isSuccess = await _instance.DoWorkInitialzeParameter();

                        if (_isSuccess)
                        {
                            _isInitialzeParameter = true;
                            FinishFragment();
                        }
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
