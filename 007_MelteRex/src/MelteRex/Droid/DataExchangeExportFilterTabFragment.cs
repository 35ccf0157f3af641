/*
 * Sets up the export filter screen. It creates a fresh GlobalData.ExportFilter, registers the
 * date-time, station and attribute tabs, and lets each tab's view write its defaults into that
 * filter.
 */
namespace MelteRex.Droid {
  using System;
  using Android.Content;
  using Android.OS;
  using Android.Runtime;
  using Android.Views;
  using Android.Widget;
  using SiteMeasure;
  using ObveDex.Mobile.App;
  using ObveDex.Mobile.Common;
  using ObveDex.Mobile.DataExchange;

  /**
   * データ交換エクスポートフィルタータブフラグメントクラス
  */
  public class DataExchangeExportFilterTabFragment : BaseTabFragment {

    /**
     * 作成中
     * @param savedInstanceState バンドル
    */
    public override void OnCreate(Android.OS.Bundle savedInstanceState) {
      try {
        // The filter is replaced before base.OnCreate, so each opening of this screen starts from
        // a new filter. The date-time view, which is constructed from GlobalData.ExportFilter,
        // sees this new filter.
        GlobalData.ExportFilter = new DataExchangeParam.Export_Filter();
        base.OnCreate(savedInstanceState);

        TabContent tabContent1 = new TabContent(typeof(global::MelteRex.Droid.DataExchangeExportFilterDateTimeFragment), DataExchangeExportFilterDateTimeView.TabName);
        TabContent tabContent2 = new TabContent(typeof(global::MelteRex.Droid.DataExchangeExportFilterStationFragment), DataExchangeExportFilterStationView.TabName);
        TabContent tabContent3 = new TabContent(typeof(global::MelteRex.Droid.DataExchangeExportFilterAttributeFragment), DataExchangeExportFilterAttributeView.TabName);

        this.TabContentList.Add(tabContent1);
        this.TabContentList.Add(tabContent2);
        this.TabContentList.Add(tabContent3);

        DataExchangeParam.Export_Filter filter = GlobalData.ExportFilter;
        DataCenter dataCenter = GlobalData.DataCenter;

        // The three InitializeFilter calls run in tab order once the tabs are registered. The
        // attribute view's version is the only one that takes no DataCenter.
        DataExchangeExportFilterDateTimeView.InitializeFilter(dataCenter, ref filter);
        DataExchangeExportFilterStationView.InitializeFilter(dataCenter, ref filter);
        DataExchangeExportFilterAttributeView.InitializeFilter(ref filter);
      }
      catch (Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
