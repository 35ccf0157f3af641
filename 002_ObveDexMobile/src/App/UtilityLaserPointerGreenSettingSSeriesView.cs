/*
 * Lets the user choose the green laser pointer strength (low light or standard) and saves it.
 * OnInitialzeView reads the stored mode into the single select row. DoWork reads the stored
 * parameters again, replaces the mode with the row's choice and writes them back. It then sends
 * the mode to the instrument, but only when a TSControl is present and its green pointer is on.
 * The nested view class owns the two choices and their display text, and DoWork and
 * OnInitialzeView convert between its enum and the stored GreenHighPowerLaserMode.
 */
namespace ObveDex.Mobile.App
{
  using System.Collections.Generic;
  using System;
  using ObveDex.Mobile.Common;
  using ObveDex.Mobile.Communications;
  using Brimeto.Ssi.Interfaces.TotalStation.Targets;
  using System.Threading.Tasks;
  using static ObveDex.Mobile.App.UtilityLaserPointerGreenSettingSSeriesView.View_LaserGreenStrengthStyle;

  /// <summary>
  /// 緑レーザーポインター設定（Sシリーズ用）View
  /// </summary>
  public class UtilityLaserPointerGreenSettingSSeriesView : BaseView
  {
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="tsControl">TSコントロールクラス</param>
    public UtilityLaserPointerGreenSettingSSeriesView( TSControl tsControl )
    {
      // Initialize does not touch TSControl, so the order of these two lines does not matter.
      this.Initialize();
      this.TSControl = tsControl;
    }

    #endregion

    #region 機能関数

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize()
    {
      this.ViewList = new List<BaseViewObject>();

      this.ViewTitle = Properties.Resources.UtilityLaserPointerGreen_Title;

      this.ViewLaserGreenStrengthStyle = new View_LaserGreenStrengthStyle();
      this.ViewList.Add( this.ViewLaserGreenStrengthStyle );
    }

    #endregion

    #region 内部変数

    /// <summary>
    /// Tsコントロールクラス
    /// </summary>
    private TSControl TSControl{ get; set; }

    /// <summary>
    /// レーザーポインタ使用レーザー光強度Viewクラス
    /// </summary>
    public View_LaserGreenStrengthStyle ViewLaserGreenStrengthStyle{ get; private set; }

    #endregion

    #region 実装

    /// <summary>
    /// 画面初期化処理
    /// (View表示時処理)
    /// </summary>
    public override void OnInitialzeView()
    {
      LaserPointerGreenPrmIO greenLaserPrmIo = new LaserPointerGreenPrmIO();
      greenLaserPrmIo.Read();

      // Only LOW_LIGHT maps to LowLight. STANDARD and any other stored mode show as Standard, so
      // an unrecognised value is written back as STANDARD if the user then confirms.
      switch( greenLaserPrmIo.GreenHighPowerLaserMode )
      {
        case GreenHighPowerLaserMode.LOW_LIGHT:
          ViewLaserGreenStrengthStyle.Item = LaserGreenStrength.LowLight;
          break;
        case GreenHighPowerLaserMode.STANDARD:
        default:
          ViewLaserGreenStrengthStyle.Item = LaserGreenStrength.Standard;
          break;
      }
    }

    /// <summary>
    /// 確定ボタンイベント
    /// </summary>
    public async Task DoWork()
    {
      // Reading first means Write starts from the stored parameters, with only the mode replaced.
      LaserPointerGreenPrmIO greenLaserPrmIo = new LaserPointerGreenPrmIO();
      greenLaserPrmIo.Read();

      // ファイル書込
      switch( ViewLaserGreenStrengthStyle.Item )
      {
        case LaserGreenStrength.LowLight:
          greenLaserPrmIo.GreenHighPowerLaserMode = GreenHighPowerLaserMode.LOW_LIGHT;
          break;
        case LaserGreenStrength.Standard:
          greenLaserPrmIo.GreenHighPowerLaserMode = GreenHighPowerLaserMode.STANDARD;
          break;
      }

      greenLaserPrmIo.Write();

      if( this.TSControl != null )
      {
        // With the pointer off, the choice is only saved to the file and the instrument is not
        // updated here.
        if( this.TSControl.LaserPointerGreen == TSControl.HardwareSwitch.ON )
        {
          TSControl.GreenLaserPrm glPrm = new TSControl.GreenLaserPrm();
          glPrm.GreenLaserPrmSSeries.OperationMode = greenLaserPrmIo.GreenHighPowerLaserMode;
          glPrm.GreenLaserPrmSSeries.Distance = -1;
          await this.TSControl.SetLaserPointerGreenStateAsync( glPrm );
        }
      }
    }

    #endregion

    #region View

    /// <summary>
    /// レーザーポインタ使用レーザー光強度Viewクラス
    /// </summary>
    public class View_LaserGreenStrengthStyle : ViewObject
    {
      /// <summary>
      /// レーザー光強度
      /// </summary>
      public enum LaserGreenStrength
      {
        LowLight,
        Standard,
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public View_LaserGreenStrengthStyle()
      {
        TextMain = Properties.Resources.UtilityLaserPointerGreenStrength;
        ViewControlType = ViewControlType.Select;

        // The two choices are fixed; unlike the other setting screens, nothing here asks the
        // instrument what it supports.
        AddStack();
      }

      /// <summary>
      /// 素子データを作る
      /// </summary>
      private void AddStack()
      {
        StackList.Clear();

        StackList.Add( new SelectItemData( LaserGreenStrength.LowLight, ToString( LaserGreenStrength.LowLight ) ) );
        StackList.Add( new SelectItemData( LaserGreenStrength.Standard, ToString( LaserGreenStrength.Standard ) ) );
      }

      /// <summary>
      /// レーザー光強度
      /// </summary>
      public LaserGreenStrength Item
      {
        // The getter casts whatever data the current selection holds; the setter stores the value
        // together with its display text from the static ToString overload.
        get => (LaserGreenStrength)this.SelectItemData.Data;
        set => this.SetData( value, ToString( value ) );
      }

      /// <summary>
      /// メインテキスト表記取得
      /// </summary>
      /// <returns></returns>
      public override String ToString()
      {
        return ToString( Item );
      }

      /// <summary>
      /// メインテキスト表記取得
      /// </summary>
      /// <param name="mode"></param>
      /// <returns></returns>
      static private String ToString( LaserGreenStrength mode )
      {
        // The default case returns the Standard text, matching the fallback in OnInitialzeView.
        switch( mode )
        {
          case LaserGreenStrength.LowLight:
            return Properties.Resources.UtilityLaserPointerGreenStrength_LowLight;
          case LaserGreenStrength.Standard:
          default:
            return Properties.Resources.UtilityLaserPointerGreenStrength_Standard;
        }
      }
    }

    #endregion
  }
}
