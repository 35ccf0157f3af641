/*
 * Map tab for one surface's coordinates. Incoming parcelable data initialises
 * DataEditSurfaceCoordMapView with the surface ID, and the view's data is reset each time the
 * fragment resumes. Once the CAD control is ready it is handed to the view to draw, with
 * zoom-range saving switched off. Tapping a CAD entity shows the view's toast, and the options
 * menu opens the survey settings screen.
 */
using Android.OS;
using System;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;

using MesBox = ObveDex.Mobile.Common.MesBox;

namespace MelteRex.Droid
{
    public class DataEditSurfaceCoordMapFragment : BaseCoordSelectMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditSurfaceCoordMapView(dataCenter);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                DataEditSurfaceCoordMapView view = Instance as DataEditSurfaceCoordMapView;
                ParcelableData = GetParcelableExtraEx();
                if (ParcelableData != null && view != null)
                {
                    // The fragment copies the view's search point type before Initialize runs, so
                    // the inherited map fragment works with the type this view defines.
                    SearchPointType = view.SearchPointType;
                    view.Initialize(ParcelableData.ID);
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
                DataEditSurfaceCoordMapView.OptionMenuItem menuItem = default(DataEditSurfaceCoordMapView.OptionMenuItem);
                if (ObveDex.Mobile.Common.SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    // 測量・計算設定
                    if (menuItem == DataEditSurfaceCoordMapView.OptionMenuItem.SurveySetting)
                        StartFragmentEx(typeof(SurveySurveyCommonSettingsFragment));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            // The view's data is reset on every resume, before the base class resumes.
            DataEditSurfaceCoordMapView view = Instance as DataEditSurfaceCoordMapView;
            if (view != null)
            {
                view.ResetData();
            }
            base.OnResume();

        }
        protected override void OnCadControlInitialize(object sender, EventArgs e)
        {
            // CADの初期化
            base.OnCadControlInitialize(sender, e);

            // 基準画面のインスタンス取得
            var view = Instance as DataEditSurfaceCoordMapView;
            if (view != null)
            {
                // The same Instance is cast a second time to BaseDetailMapView, only to read
                // CadControlType, which selects the control fetched from CadControlImageView.
                var view2 = Instance as BaseDetailMapView;

                CadControl cc = GetCadControl(CadControlImageView, view2.CadControlType);

                // 初期化後、背景ポリラインを表示
                view.OnCadControlInitialize(cc);

                //　ZOOM機能を無効にする為、保存の設定を上書き
                this.SaveZoomRange = false;
            }
        }
        protected override void OnCacControlEntityClickedCallback()
        {
            // 基準画面のインスタンス取得
            var view = Instance as DataEditSurfaceCoordMapView;
            if (view != null)
            {
                // An entity click only triggers the view's toast here; nothing else in the
                // fragment changes.
                view.ShowToast();
            }
        }
    }

}
