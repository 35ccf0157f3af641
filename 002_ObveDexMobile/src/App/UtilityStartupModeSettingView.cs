/*
 * Edits the instrument's startup mode. The nested select view lists only the modes the TSControl
 * reports as supported, so the TSControl must exist before that view is built. OnInitialzeView
 * loads the stored mode into the row. DoWork reads the stored parameters, replaces the mode,
 * writes them back and, when a TSControl is present, sends the mode to it. The option menu offers
 * a single initialise entry, handled by Initializeparameter, which resets through StartupModePrmIO
 * and reloads the row.
 */
namespace ObveDex.Mobile.App
{
  using ObveDex.Mobile.Common;
  using ObveDex.Mobile.Communications;
  using System;
  using System.Collections.Generic;
  using Brimeto.Ssi.Interfaces.StartupConfiguration;
  using static ObveDex.Mobile.App.UtilityStartupModeSettingView.View_StartupMode;


  /// <summary>
  /// ユーティリティ起動モード設定
  /// </summary>   
  public class UtilityStartupModeSettingView : BaseView
  { 
    /// <summary>
    /// 起動モード設定メニューオプション
    /// </summary>   
    public enum OptionMenuItem
    {
      /// <summary>
      /// 初期化
      /// </summary>   
      Initialize,
      /// <summary>
      /// This alias has the same underlying value as Initialize, so either name matches the one
      /// menu entry.
      /// </summary>
      Intializeparameter = Initialize,
    };

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="tsControl">TSコントロールクラス</param>
    public UtilityStartupModeSettingView( TSControl tsControl )
    {
      // This must come before Initialize, which passes this.TSControl to View_StartupMode; that
      // constructor calls IsSupportedStartupMode on it while building the choices.
      this.TSControl = tsControl;

      Initialize();      
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize()
    {
      this.ViewList = new List<BaseViewObject>();

      this.ViewTitle = Properties.Resources.UtilityHardwareSettingStartupMode_Title;
                  
      this.ViewStartupMode = new View_StartupMode( this.TSControl );
      this.ViewStartupMode.TextMain = Properties.Resources.UtilityHardwareSettingStartupModeType;
      this.ViewList.Add( this.ViewStartupMode );
    }

    /// <summary>
    /// Tsコントロールクラス
    /// </summary>
    private TSControl TSControl { get; set; }

    /// <summary>
    /// 起動モードViewクラス
    /// </summary>
    public View_StartupMode ViewStartupMode { get; private set; }

    /// <summary>
    /// 画面初期化処理
    /// (View表示時処理)
    /// </summary>
    public override void OnInitialzeView()
    {
      StartupModePrmIO startupModePrmIo = new StartupModePrmIO();
      startupModePrmIo.Read();
      
      // The stored mode is set even if it is not one of the listed choices. Its text then comes
      // from the ToString switch, which also covers modes never offered.
      this.ViewStartupMode.Item = startupModePrmIo.StartupMode;
    }
   
    /// <summary>
    /// 確定ボタンイベント関数
    /// </summary>
    public void DoWork()
    {
      // Reading first means Write starts from the stored parameters, with only StartupMode
      // replaced.
      StartupModePrmIO startupModePrmIo = new StartupModePrmIO();
      startupModePrmIo.Read();
      
      startupModePrmIo.StartupMode = this.ViewStartupMode.Item;

      startupModePrmIo.Write();

      if( this.TSControl != null )
      {
        this.TSControl.SetStartupMode( startupModePrmIo.StartupMode );
      }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initializeparameter()
    {
      StartupModePrmIO startupModePrmIo = new StartupModePrmIO();
      // A separate StartupModePrmIO instance is used here. OnInitialzeView then reads with its own
      // new instance, so the row shows what a fresh Read returns after Initialize.
      startupModePrmIo.Initialize();
             
      this.OnInitialzeView();
    }
    
    // オプションメニュー操作可能データ
    override public List<SelectItemData> OptionMenuDatas
    {
      get
      {
        var menu = new List<SelectItemData>();

        // A new list is built on every get, holding one entry whose data is
        // OptionMenuItem.Initialize.
        SelectItemData.AddMenuItem( Properties.Resources.CommonDetail_Initialze
                                    , OptionMenuItem.Initialize
                                    , ref menu );
        
        return menu;
      }
    }

    /// <summary>
    /// 起動モードクラス
    /// </summary>
    public class View_StartupMode : ViewObject
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="tsContrtol">TSコントロールクラス</param>
      public View_StartupMode( TSControl tsContrtol )
      {
        this.ViewControlType = ViewControlType.Select;
        AddStack( tsContrtol );
      }

      /// <summary>
      /// セレクトリスト追加
      /// </summary>
      /// <param name="tsControl">TSコントロールクラス</param>
      private void AddStack( TSControl tsControl )
      {
        StackList.Clear();

        // The order of adding fixes the order shown: NETWORK, AUTO_LEVEL, SURVEY. If none is
        // supported, the list stays empty.
        if( tsControl.IsSupportedStartupMode( StartupMode.NETWORK ) == true )
        {
          StackList.Add( GetSelectItemData( StartupMode.NETWORK ) );
        }
        if( tsControl.IsSupportedStartupMode( StartupMode.AUTO_LEVEL ) == true )
        {
          StackList.Add( GetSelectItemData( StartupMode.AUTO_LEVEL ) );
        }
        if( tsControl.IsSupportedStartupMode( StartupMode.SURVEY ) == true )
        {
          StackList.Add( GetSelectItemData( StartupMode.SURVEY ) );
        }
      }

      /// <summary>
      /// SelectItemData取得
      /// </summary>
      /// <param name="type">タイプ</param>
      /// <returns>スタックに追加するデータ</returns>
      private static SelectItemData GetSelectItemData
        ( StartupMode type )
      {
        return new SelectItemData( type, ToString( type ) );
      }

      /// <summary>
      /// 起動モード 
      /// </summary>
      public StartupMode Item
      {
        // The getter casts the current selection's data; the setter stores the mode together with
        // its display text.
        get => (StartupMode)this.SelectItemData.Data;
        set => this.SetData( value, ToString( value ) );
      }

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
      /// <param name="mode">起動モード</param>
      /// <returns>表示用文字</returns>
      static private String ToString( StartupMode mode )
      {
        // This switch covers six modes, three more than AddStack ever lists, so stored values
        // outside the choices still get a label. Any other value shows the Survey text.
        switch( mode )
        {
          case StartupMode.NETWORK:
            return Properties.Resources.UtilityHardwareSettingStartupMode_AutoStart; // 自動開始
          case StartupMode.AUTO_LEVEL:
            return Properties.Resources.UtilityHardwareSettingStartupMode_AutoLevel; // 自動水平
          case StartupMode.SURVEY:
            return Properties.Resources.UtilityHardwareSettingStartupMode_Survey; // 測量
          case StartupMode.TEST:
            return Properties.Resources.UtilityHardwareSettingStartupMode_Monitoring; // モニタリング
          case StartupMode.MACHINE_CONTROL:
            return Properties.Resources.UtilityHardwareSettingStartupMode_MachineControl; // マシンコントロール
          case StartupMode.COMMAND_WITH_MECHANICS:
            return Properties.Resources.UtilityHardwareSettingStartupMode_Network; // ネットワーク
          default:
            return Properties.Resources.UtilityHardwareSettingStartupMode_Survey; // 測量
        }
      }
    }
  }
}
