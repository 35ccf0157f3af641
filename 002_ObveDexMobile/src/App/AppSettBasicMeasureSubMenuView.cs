/*
 * Builds the Basic Measure sub-menu shown under application settings. The constructor sets up an
 * empty item list, the title and the sub-menu layout. OnInitialzeView then clears that list and
 * refills it with at most two entries. The measure display entry is added only when the connected
 * instrument is not GNSS, and the serial output entry only when the output package is enabled.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
  public class AppSettBasicMeasureSubMenuView : BaseView
  {

    #region 列挙
    /// <summary>
    /// BasicSetting and EditMeasureItem are aliases: BasicSetting shares value 1 with Serial, and
    /// EditMeasureItem shares value 0 with Dislay.
    /// </summary>
    public enum MenuItem
    {
      Dislay = 0,
      Serial,
      BasicSetting = Serial,
      EditMeasureItem = Dislay,
    }
    #endregion
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AppSettBasicMeasureSubMenuView()
    {
      //初期化
      Initialize();
    }
    private void Initialize()
    {
      ViewList = new List<BaseViewObject>();                    //各ボタンを格納したリスト
      //「アプリケーション設定」の下階層で表示されるメニュー名称
      ViewTitle = Resources.AppSettTitle_BasicMeasure;    //アプリケーション設定 > Basic Measure

      LayoutType = LayoutType.SubMenu;
    }

    /// <summary>
    /// 表示初期化
    /// </summary>
    public override void OnInitialzeView()
    {
      // A property cannot be passed by ref, so the list reference is copied into a local before
      // AddMenuItem is called.
      var list = ViewList;
      // メニューを生成
      AddMenuItem(ref list);
    }
    /// <summary>
    /// メニューを生成
    /// </summary>
    /// <param name="list">リスト</param>
    private static void AddMenuItem(ref List<BaseViewObject> list)
    {
      if (list == null)
      {
        return;
      }
      // 一度リストをクリア
      list.Clear();
      // 計測表示（ContentView）
      if (!ConnectInstrumnetStylePrmIO.IsGNSS)
      {
        ListTool.AddMenuItem<MenuItem>(DrawableType.SurveyBasicMeasure, Resources.AppSettBasicMeasureView_Title, MenuItem.Dislay, ref list);       //AppSettBasicMeasureView_Title = 計測表示
      }

      // データ出力（パッケージ対応でOFF）
      if (AppPackageTool.CheckPackage(AppPackage.Output))
      {
        ListTool.AddMenuItem<MenuItem>(DrawableType.icon_serial, Resources.AppSettBasicMeasureOutputType_Title, MenuItem.Serial, ref list);  //AppSettBasicMeasureOutputType_Title = シリアル出力
      }
    }
  }
}
