/*
 * Builds the three tabs of the XSection manager edit screen. Each tab pairs a fragment type with
 * the TabName of its matching view.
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
   * データ編集（横断地形）の横断管理編集タブフラグメントクラス
  */
  public class DataEditXSecWidthXSecManagerEditTabFragment : BaseTabFragment {

    /**
     * 作成時
     * @param savedInstanceState バンドル
    */
    public override void OnCreate(Android.OS.Bundle savedInstanceState) {
      try {
        base.OnCreate (savedInstanceState);

        // base.OnCreate runs before the list is filled. The XSection tab is added first, then the
        // weather tab and then the info tab. Only the XSection tab's fragment in this group has
        // the OK handling that leaves the edit screen.
        TabContent tabContent1 = new TabContent(typeof(global::MelteRex.Droid.DataEditXSecWidthXSecManagerEditXSectionFragment), DataEditXSecWidthXSecManagerEditXSectionView.TabName);
        TabContent tabContent2 = new TabContent(typeof(global::MelteRex.Droid.DataEditXSecWidthXSecManagerEditWeatherFragment), DataEditXSecWidthXSecManagerEditWeatherView.TabName);
        TabContent tabContent3 = new TabContent(typeof(global::MelteRex.Droid.DataEditXSecWidthXSecManagerEditInfoFragment), DataEditXSecWidthXSecManagerEditInfoView.TabName);

        this.TabContentList.Add(tabContent1);
        this.TabContentList.Add(tabContent2);
        this.TabContentList.Add(tabContent3);
      }
      catch (Exception ex) {
        MesBox.ShowUnexpected(ex);
      }
    }
  }
}
