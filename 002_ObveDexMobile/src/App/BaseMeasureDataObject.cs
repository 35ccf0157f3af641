using System.Drawing;
using System.Windows.Media.Imaging;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
 /// <summary>
 /// 測定項目行
 /// </summary>
 public class BaseMeasureDataObject
 {
  /// <summary>
  /// コンストラクタ
  /// </summary>
  public BaseMeasureDataObject()
  {
   // TextColor uses System.Drawing.Color, not the WPF media color, so WPF bindings need a
   // conversion.
   TextColor = Color.Black;
   // StakeoutGNSS is set in both constructors, so a new row never holds null there. Other
   // properties stay at their defaults, and Visible starts as false.
   StakeoutGNSS = new BaseStakeoutDataObjectGNSS();
  }

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public BaseMeasureDataObject(string title)
  {
   TextTitle = title;
   TextColor = Color.Black;
   StakeoutGNSS = new BaseStakeoutDataObjectGNSS();
  }

  /// <summary>
  /// 測定内容のタイトル
  /// </summary>
  public string TextTitle { get; internal set; }

  /// <summary>
  /// 測定値の表示
  /// </summary>
  public string TextData { get; internal set; }

  /// <summary>
  /// 測定に関する追加情報
  /// (標高の信頼性指標や座標の信頼性指標)
  /// </summary>
  public string TextInfo { get; internal set; }

  /// <summary>
  /// アイコン
  /// </summary>
  public BitmapFrame Image { get; internal set; }

  /// <summary>
  /// アイコンの種別
  /// </summary>
  public MeasureTitleImage ImageType { get; internal set; }

  /// <summary>
  /// 表示フラグ
  /// </summary>
  public bool Visible { get; set; }

  /// <summary>
  /// 文字色
  /// </summary>
  public Color TextColor { get; internal set; }

  /// <summary>
  /// GNSS出力データ
  /// </summary>
  public BaseStakeoutDataObjectGNSS StakeoutGNSS { get; set; }

  /// <summary>
  /// 距離・角度以外の項目に配置した場合の距離・角度の有効フラグ
  /// </summary>
  public bool IsDisplayGNSSBubble { get; set; }
 }
}
