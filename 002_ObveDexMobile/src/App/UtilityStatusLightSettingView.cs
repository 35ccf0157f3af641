/*
 * Edits the instrument's status lights: green, red and white, each with a state select row and a
 * brightness row. Initialize builds the rows in a fixed order, with a ListTool row after the green
 * pair. OnInitialzeView shows each pair only when the TSControl supports that light type, and
 * fills all six rows from StatusLightPrmIO. DoWork saves all six values to the file first, then
 * fetches the instrument's current light configuration, overwrites the entries whose type matches,
 * and sends the whole list back. The option menu's single initialise entry goes to
 * Initializeparameter, which resets through StatusLightPrmIO and reloads the rows.
 */
namespace ObveDex.Mobile.App
{
  using ObveDex.Mobile.Common;
  using ObveDex.Mobile.Communications;
  using System;
  using System.Collections.Generic;
  using Brimeto.Ssi.Interfaces.StatusLight;
  using static ObveDex.Mobile.App.UtilityStatusLightSettingView.View_StatusLightStatus;


  /// <summary>
  /// ユーティリティステータスライト設定View
  /// </summary>   
  public class UtilityStatusLightSettingView : BaseView
  {
    /// <summary>
    /// ステータスライト設定設定メニューオプション
    /// </summary>   
    public enum OptionMenuItem
    {
      /// <summary>
      /// 初期化
      /// </summary>   
      Initialize,
      /// <summary>
      /// This alias shares the underlying value of Initialize, so both names stand for the one
      /// option menu entry.
      /// </summary>
      Intializeparameter = Initialize,
    };

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="tsControl">TSコントロールクラス</param>
    public UtilityStatusLightSettingView( TSControl tsControl )
    {
      // Initialize takes tsControl as an argument rather than reading the property, which is why
      // the property can be assigned after it.
      Initialize( tsControl );

      this.TSControl = tsControl;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize( TSControl tsControl )
    {
      // Rows appear in the order added: green state and brightness, whatever ListTool.AddList
      // adds, then the red pair and the white pair.
      this.ViewList = new List<BaseViewObject>();

      this.ViewTitle = Properties.Resources.UtilityHardwareSettingStatusLight_Title; // ステータスライト設定
      
      // Each state row calls tsControl while being built to learn which states it supports, so
      // tsControl must not be null here.
      this.ViewStatusLightStatusGreen = new View_StatusLightStatus( tsControl, StatusLightType.GREEN_LED );
      this.ViewStatusLightStatusGreen.TextMain = Properties.Resources.UtilityHardwareSettingStatusLightType_GreenLED;
      this.ViewList.Add( this.ViewStatusLightStatusGreen );

      this.ViewStatusLightBrightnessGreen = new ViewInt( 10, 100, 100 );
      this.ViewStatusLightBrightnessGreen.TextMain = Properties.Resources.VisionSettingsImage_Brightness;
      this.ViewList.Add( this.ViewStatusLightBrightnessGreen );

      // A property cannot be passed by ref, so the list goes through a local variable. It is the
      // same list object, so anything ListTool.AddList adds to it appears in ViewList after the
      // green pair.
      List<BaseViewObject> viewList = this.ViewList;
      ListTool.AddList( string.Empty, string.Empty, ref viewList );
      
      this.ViewStatusLightStatusRed = new View_StatusLightStatus( tsControl, StatusLightType.RED_LED );
      this.ViewStatusLightStatusRed.TextMain = Properties.Resources.UtilityHardwareSettingStatusLightType_RedLED;
      this.ViewList.Add( this.ViewStatusLightStatusRed );

      this.ViewStatusLightBrightnessRed = new ViewInt( 10, 100, 100 );
      this.ViewStatusLightBrightnessRed.TextMain = Properties.Resources.VisionSettingsImage_Brightness;
      this.ViewList.Add( this.ViewStatusLightBrightnessRed );

      this.ViewStatusLightStatusWhite = new View_StatusLightStatus( tsControl, StatusLightType.RED_LED ); // RED_LED
      this.ViewStatusLightStatusWhite.TextMain = Properties.Resources.UtilityHardwareSettingStatusLightType_WhiteLED;
      this.ViewList.Add( this.ViewStatusLightStatusWhite );

      this.ViewStatusLightBrightnessWhite = new ViewInt( 10, 100, 100 );
      this.ViewStatusLightBrightnessWhite.TextMain = Properties.Resources.VisionSettingsImage_Brightness;
      this.ViewList.Add( this.ViewStatusLightBrightnessWhite );
    }

    /// <summary>
    /// Tsコントロールクラス
    /// </summary>
    private TSControl TSControl { get; set; }

    /// <summary>
    /// ステータスライト(緑)Viewクラス
    /// </summary>
    public View_StatusLightStatus ViewStatusLightStatusGreen { get; private set; }

    /// <summary>
    /// ステータスライトの明るさ(緑)Viewクラス
    /// </summary>
    public ViewInt ViewStatusLightBrightnessGreen { get; private set; }

    /// <summary>
    /// ステータスライト(赤)Viewクラス
    /// </summary>
    public View_StatusLightStatus ViewStatusLightStatusRed { get; private set; }

    /// <summary>
    /// ステータスライトの明るさ(赤)Viewクラス
    /// </summary>
    public ViewInt ViewStatusLightBrightnessRed { get; private set; }

    /// <summary>
    /// ステータスライト(白)Viewクラス
    /// </summary>
    public View_StatusLightStatus ViewStatusLightStatusWhite { get; private set; }

    /// <summary>
    /// ステータスライトの明るさ(白)Viewクラス
    /// </summary>
    public ViewInt ViewStatusLightBrightnessWhite { get; private set; }

    /// <summary>
    /// 画面初期化処理
    /// (View表示時処理)
    /// </summary>
    public override void OnInitialzeView()
    {
      StatusLightPrmIO statusLightPrmIo = new StatusLightPrmIO();
      statusLightPrmIo.Read();

      bool isSupported = false;

      // Visibility comes from the instrument, per light type. A hidden pair still receives its
      // stored values below and is still saved by DoWork.
      isSupported = TSControl.IsSupportedStatusLightType( StatusLightType.GREEN_LED );
      this.ViewStatusLightStatusGreen.Visible = isSupported;
      this.ViewStatusLightBrightnessGreen.Visible = isSupported;

      isSupported = TSControl.IsSupportedStatusLightType( StatusLightType.RED_LED );
      this.ViewStatusLightStatusRed.Visible = isSupported;
      this.ViewStatusLightBrightnessRed.Visible = isSupported;

      isSupported = TSControl.IsSupportedStatusLightType( StatusLightType.WHITE_LED );
      this.ViewStatusLightStatusWhite.Visible = isSupported;
      this.ViewStatusLightBrightnessWhite.Visible = false; // 機種システムからの 起動／終了を要求できない問題により一時的に、白 LED では明るさ調整不可とする。

      // All six rows are filled regardless of visibility, so DoWork writes back the same values
      // for rows the user could not see, including the white brightness row.
      this.ViewStatusLightStatusGreen.Item = statusLightPrmIo.GreenStatusLightState;
      this.ViewStatusLightBrightnessGreen.Item = statusLightPrmIo.GreenBrightness;
      this.ViewStatusLightStatusRed.Item = statusLightPrmIo.RedStatusLightState;
      this.ViewStatusLightBrightnessRed.Item = statusLightPrmIo.RedBrightness;
      this.ViewStatusLightStatusWhite.Item = statusLightPrmIo.WhiteStatusLightState;
      this.ViewStatusLightBrightnessWhite.Item = statusLightPrmIo.WhiteBrightness;
    }
    
    /// <summary>
    /// 確定ボタンイベント関数
    /// </summary>
    public void DoWork()
    {
      // Reading first means Write starts from the stored parameters, with the six view values
      // replacing their fields.
      StatusLightPrmIO statusLightPrmIo = new StatusLightPrmIO();
      statusLightPrmIo.Read();

      statusLightPrmIo.GreenStatusLightState = this.ViewStatusLightStatusGreen.Item;
      statusLightPrmIo.GreenBrightness = this.ViewStatusLightBrightnessGreen.Item;
      statusLightPrmIo.RedStatusLightState = this.ViewStatusLightStatusRed.Item;
      statusLightPrmIo.RedBrightness = this.ViewStatusLightBrightnessRed.Item;
      statusLightPrmIo.WhiteStatusLightState = this.ViewStatusLightStatusWhite.Item;
      statusLightPrmIo.WhiteBrightness = this.ViewStatusLightBrightnessWhite.Item;

      // The file is written before the instrument is contacted, so the saved settings stand even
      // when no TSControl or configuration list is available.
      statusLightPrmIo.Write();

      if( TSControl != null )
      {
        // The instrument's own list is edited in place, so entries of types not handled below keep
        // the values it returned.
        List<IStatusLightConfiguration> setList = TSControl.GetStatusLightConfiguration();

        // A null list means nothing is sent to the instrument.
        if( setList != null )
        {
          foreach( var cnf in setList )
          {
            // These are separate ifs rather than else-if, but each entry matches at most one of
            // them, since LightType is compared with three different values.
            if( cnf.LightType == StatusLightType.GREEN_LED )
            {
              cnf.LightState = statusLightPrmIo.GreenStatusLightState;
              cnf.Brightness = statusLightPrmIo.GreenBrightness;
            }
            if( cnf.LightType == StatusLightType.RED_LED )
            {
              cnf.LightState = statusLightPrmIo.RedStatusLightState;
              cnf.Brightness = statusLightPrmIo.RedBrightness;
            }
            if( cnf.LightType == StatusLightType.WHITE_LED )
            {
              cnf.LightState = statusLightPrmIo.WhiteStatusLightState;
              cnf.Brightness = statusLightPrmIo.WhiteBrightness;
            }
          }

          // The whole list, modified entries and any others, is sent in one call.
          TSControl.SetStatusLightState( setList );
        }
      }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initializeparameter()
    {
      StatusLightPrmIO statusLightPrmIo = new StatusLightPrmIO();
      // This uses its own StatusLightPrmIO. OnInitialzeView reads with a new instance, so the rows
      // show what a fresh Read returns after Initialize.
      statusLightPrmIo.Initialize();

      this.OnInitialzeView();
    }

    /// <summary>
    /// オプションメニュー操作可能データ
    /// </summary>
    override public List<SelectItemData> OptionMenuDatas
    {
      get
      {
        // A new list is built on each get, holding one entry whose data is
        // OptionMenuItem.Initialize.
        List<SelectItemData> menu = new List<SelectItemData>();

        SelectItemData.AddMenuItem( Properties.Resources.CommonDetail_Initialze
                                    , OptionMenuItem.Initialize
                                    , ref menu );
        return menu;
      }
    }

    /// <summary>
    /// ステータスライト状態クラス
    /// </summary>
    public class View_StatusLightStatus : ViewObject
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="tsControl">TSコントロールクラス</param>
      public View_StatusLightStatus( TSControl tsControl
                                    , StatusLightType statusLightType )
      {
        this.ViewControlType = ViewControlType.Select;
        StatusLightType = statusLightType;
        // The state choices depend only on what tsControl supports, not on statusLightType, so all
        // three state rows list the same states.
        AddStack( tsControl );
      }

      /// <summary>
      /// セレクトリスト追加
      /// </summary>
      /// <param name="tsControl">TSコントロールクラス</param>
      private void AddStack( TSControl tsControl )
      {
        StackList.Clear();

        // States are listed in this fixed order, each only if supported. An unsupported state can
        // still be set through Item and gets its label from ToString.
        if( tsControl.IsSupportedStatusLightState( StatusLightState.OFF ) == true )
        {
          StackList.Add( GetSelectItemData( StatusLightState.OFF ) );
        }
        if( tsControl.IsSupportedStatusLightState( StatusLightState.ON ) == true )
        {
          StackList.Add( GetSelectItemData( StatusLightState.ON ) );
        }
        if( tsControl.IsSupportedStatusLightState( StatusLightState.ON_IF_INSTRUMENT_LOCKED ) == true )
        {
          StackList.Add( GetSelectItemData( StatusLightState.ON_IF_INSTRUMENT_LOCKED ) );
        }
        if( tsControl.IsSupportedStatusLightState( StatusLightState.ON_IF_UNLOCKED ) == true )
        {
          StackList.Add( GetSelectItemData( StatusLightState.ON_IF_UNLOCKED ) );
        }
        if( tsControl.IsSupportedStatusLightState( StatusLightState.FASTFLASH_IF_LOCKED ) == true )
        {
          StackList.Add( GetSelectItemData( StatusLightState.FASTFLASH_IF_LOCKED ) );
        }
        if( tsControl.IsSupportedStatusLightState( StatusLightState.FASTFLASH ) == true )
        {
          StackList.Add( GetSelectItemData( StatusLightState.FASTFLASH ) );
        }
        if( tsControl.IsSupportedStatusLightState( StatusLightState.SLOWFLASH ) == true )
        {
          StackList.Add( GetSelectItemData( StatusLightState.SLOWFLASH ) );
        }
      }

      /// <summary>
      /// SelectItemData取得
      /// </summary>
      /// <param name="type">タイプ</param>
      /// <returns>スタックに追加するデータ</returns>
      private static SelectItemData GetSelectItemData
        ( StatusLightState type )
      {
        return new SelectItemData( type, ToString( type ) );
      }

      /// <summary>
      /// ステータスの状態
      /// </summary>
      public StatusLightState Item
      {
        // The getter casts the current selection's data; the setter stores the state together with
        // its display text.
        get => (StatusLightState)this.SelectItemData.Data;
        set => this.SetData( value, ToString( value ) );
      }

      /// <summary>
      /// ステータスライトの種類
      /// </summary>
      private StatusLightType StatusLightType { get; set; }


      #region ToString実装
      /// <summary>
      /// 表示用文字取得
      /// </summary>
      /// <returns>表示用文字</returns>
      public override String ToString()
      {
        return ToString( Item );
      }
      /// <summary>
      /// 表示用文字取得
      /// </summary>
      /// <param name="mode">ステータスライトの状態</param>
      /// <returns>表示用文字</returns>
      static private String ToString( StatusLightState mode )
      {
        // Any state not matched by a case shows the same text as ON.
        switch( mode )
        {
          case StatusLightState.OFF:
            return Properties.Resources.CommonDetail_OFF; // Off

          case StatusLightState.ON:
            return Properties.Resources.UtilityHardwareSettingStatusLightState_On; // On

          case StatusLightState.ON_IF_INSTRUMENT_LOCKED:
            return Properties.Resources.UtilityHardwareSettingStatusLightState_OnIfLocked; // ロック中On

          case StatusLightState.ON_IF_UNLOCKED:
            return Properties.Resources.UtilityHardwareSettingStatusLightState_OnIfUnLocked; // ロック中でない場合On

          case StatusLightState.FASTFLASH_IF_LOCKED:
            return Properties.Resources.UtilityHardwareSettingStatusLightState_FastIfLocked; // ロック中に早く点滅

          case StatusLightState.SLOWFLASH:
            return Properties.Resources.UtilityHardwareSettingStatusLightState_Slow;

          case StatusLightState.FASTFLASH:
            return Properties.Resources.UtilityHardwareSettingStatusLightState_Fast; // 早く点滅

          default:

            return Properties.Resources.UtilityHardwareSettingStatusLightState_On;
        }
      }
      #endregion
    }
  }
}
