using System.Collections.Generic;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
 /// <summary>
 /// 測定ページクラス
 /// </summary>
 public class BaseMeasurePage
 {
  /// <summary>
  /// コンストラクタ
  /// </summary>
  public BaseMeasurePage()
  {
   // Blink index 0 points at the first of the four rows.
   BlinkIndex = 0;
   DataList = new List<BaseMeasureDataObject>();
   // 測定画面は4行
   for (int i = 0; i < 4; i++)
   {
    // Four empty rows are created up front, so index 0..3 is always valid before any data arrives.
    BaseMeasureDataObject item = new BaseMeasureDataObject();
    DataList.Add(item);
   }
  }

  /// <summary>
  /// 測定ページのタイトル
  /// </summary>
  public string Title { get; internal set; }

  /// <summary>
  /// 測定項目行
  /// </summary>
  public List<BaseMeasureDataObject> DataList { get; set; }

  /// <summary>
  /// 点名入力テキストボックスのインデックス
  /// </summary>
  public int BlinkIndex { get; set; }
 }
}
