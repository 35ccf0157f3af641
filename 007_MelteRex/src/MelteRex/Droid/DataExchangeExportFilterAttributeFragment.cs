/*
 * Hosts the attribute export-filter screen. It builds a DataExchangeExportFilterAttributeView over
 * the shared GlobalData.ExportFilter and shows an OK button. OK closes the screen with a result
 * that carries only ID 1024. DataExchangeExportFragment handles that ID by reading
 * GlobalData.ExportFilter back into its own view.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using System;

namespace MelteRex.Droid
{
    public class DataExchangeExportFilterAttributeFragment : BaseInitSettFragment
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
            var view = new DataExchangeExportFilterAttributeView(dataCenter, GlobalData.ExportFilter);
            // Redraw requests raised by the view are passed to the fragment's Invalidate, so
            // changes made in the view refresh the screen.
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

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                ParcelableData tmp = new ParcelableData();
                // 1024 is the ID that DataExchangeExportFragment.OnActivityResult matches to pick
                // up GlobalData.ExportFilter and start the export. No filter data is put in the
                // parcel.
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
                // Instance is the view made in OnCreateInstance. The as-cast and null check skip
                // the work for any other type.
                DataExchangeExportFilterAttributeView view = this.Instance as DataExchangeExportFilterAttributeView;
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
