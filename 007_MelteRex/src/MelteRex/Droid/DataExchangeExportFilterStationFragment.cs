/*
 * Hosts the station export-filter screen over the shared GlobalData.ExportFilter. Tapping a row
 * toggles that station's check in the view and redraws the list. OK closes the screen with a
 * result that carries only ID 1024. DataExchangeExportFragment handles that ID by copying
 * GlobalData.ExportFilter into its view and running the export.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using System;

namespace MelteRex.Droid
{
    public class DataExchangeExportFilterStationFragment : BaseInitSettFragment
    {
        #region Override method

        //-------------------------------------------------------------------------
        // インスタンスの生成は各クラブで実装してください.
        //-------------------------------------------------------------------------
        protected override BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            //-------------------------------------------------------------------------
            // 当クラスのインスタンスを返す必要があります
            //-------------------------------------------------------------------------
            var view = new DataExchangeExportFilterStationView(dataCenter, GlobalData.ExportFilter);
            // Redraw requests raised by the view are passed to the fragment's Invalidate.
            view.Invalidate += () =>
            {
                Invalidate();
            };
            return view;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                this.VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // A tapped row that is not a ViewObject, or a missing view, does nothing.
                ViewObject item = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                DataExchangeExportFilterStationView view = this.Instance as DataExchangeExportFilterStationView;
                if (item != null && view != null)
                {
                    // The checked state is flipped first. The controls are then rebuilt from the
                    // view and the display is updated, so the list shows the new check mark
                    // straight away.
                    view.ChangeCheckedState(item);
                    this.ReinitializeControls(this.Instance);
                    this.UpdateDisplay(false);
                }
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
                ParcelableData tmp = new ParcelableData();
                // Only the ID is set. The station choices reach the caller through
                // GlobalData.ExportFilter, not through the parcel.
                tmp.ID = 1024;
                this.FinishEx(tmp);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // ダイアログが表示された段階で呼ばれる
        public override void OnDoWork()
        {
            try
            {
                // The as-cast and null check skip the work if Instance is not the station view.
                DataExchangeExportFilterStationView view = this.Instance as DataExchangeExportFilterStationView;
                if (view != null)
                {
                    view.DoWork();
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
