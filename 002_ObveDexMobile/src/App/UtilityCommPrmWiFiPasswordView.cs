/*
 * Backs a settings screen with a single password field for the Wi-Fi connection. The stored
 * password lives in a RadioConnectPrmIO whose protocol type comes from the saved instrument
 * settings. OnInitialzeView reads it into the field, DoWork writes the field back, and
 * InitializePassword writes an empty password after confirmation and reloads the result.
 * CheckInputData checks the length, accepts the protocol's default password as it is, and
 * otherwise requires allowed characters with at least one digit and one symbol, showing a message
 * box on each failure; DoWork itself does not validate.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
  public class UtilityCommPrmWiFiPasswordView : BaseView
  {
    #region コンストラクタ
    public UtilityCommPrmWiFiPasswordView(TSControl tsControl)
    {
      // Initialize runs before TSControl is assigned, and it only builds the title and view list.
      Initialize();
      TSControl = tsControl;
    }
    #endregion

    #region プロパティ
    /// <summary>
    /// WiFi接続パスワード
    /// </summary>
    public ViewStringPassword ViewWiFiPassword { get; private set; }
    #endregion

    #region 初期化メソッド

    private void Initialize()
    {
      // ViewListTop stays empty; only the password field goes into ViewList.
      this.ViewListTop = new List<BaseViewObject>();

      // 表示リスト作成  
      this.ViewList = new List<BaseViewObject>();

      // 共通文
      this.ViewTitle = Resources.CommunicationsWiFi_Title;

      // 総画面タイプ
      this.LayoutType = LayoutType.Normal;

      // パスワード入力
      this.ViewWiFiPassword = new ViewStringPassword();
      this.ViewWiFiPassword.TextMain = Resources.CommunicationsWiFi_Password;
      this.ViewWiFiPassword.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);

      // 表示リストに追加
      this.ViewList.Add(this.ViewWiFiPassword);
    }
    #endregion


    #region プロパティ
    /// <summary> TS保有オブジェクト</summary>
    private TSControl TSControl { get; set; }
    #endregion

    #region 入力値チェックメソッド
    /// <summary>
    /// 画面を初期化します
    /// </summary>
    public override void OnInitialzeView()
    {
      UtilityCommPrmScanView.RadioConnectPrmIO rrcio = Read();

      //画面データセット
      this.ViewWiFiPassword.Item = rrcio.Password;
    }

    /// <summary>
    /// 入力値チェック
    /// </summary>
    /// <returns></returns>
    public bool CheckInputData()
    {
      // 入力文字のチェック
      string inputTarget = this.ViewWiFiPassword.Item;

      //文字列長のチェック
      if (!CheckInputDataLength(inputTarget))
      {
        return false;
      }

      //条件式：初期化用の式　格納しているのが初期値と同じなら他のチェック外す
      UtilityCommPrmScanView.RadioConnectPrmIO rrcio = new UtilityCommPrmScanView.RadioConnectPrmIO(GetTSProtocolType());
      // A value equal to the protocol's default password skips the character rules, but only after
      // the length check has passed.
      if (inputTarget == rrcio.GetDefaultPassword())
      {
        return true;
      }

      //文字のチェック
      return CheckInputDataCore(inputTarget);
    }

    private static bool CheckInputDataLength(string passwordStr)
    {
      if (String.IsNullOrEmpty(passwordStr))
      {
        // Null or empty input shows the generic input-required error.
        MesBox.ShowError(Resources.CommonMessage_InputData);
        return false;
      }

      // Accepted lengths are 8 to 63 characters inclusive; 7 or 64 characters show the range error
      // with these bounds.
      if (8 <= passwordStr.Length && passwordStr.Length <= 63)//8文字以上
      {
        return true;
      }
      else
      {
        MesBox.ShowError(string.Format(Resources.CommonMessage_OverRange2, 8, 63));
        return false;
      }
    }


    /// <summary>
    /// 入力データのチェック
    /// </summary>
    /// <param name="inputTarget">対象文字列</param>	
    /// <returns>許可条件の是非（true:許可　false:拒否）</returns>
    private static bool CheckInputDataCore(string passwordStr)
    {
      // The anchored pattern ^[...]*$ requires every character to be a letter, digit or listed
      // symbol, while the single-class patterns below need only one match anywhere. For example,
      // "abcd1234" passes the first two tests and fails the symbol test, and "abcd123!" passes all
      // three.
      string patternStr = string.Format("^[{0}{1}{2}]*$",
                                        GetPatternStr(PatternType.Alphabet),
                                        GetPatternStr(PatternType.Num),
                                        GetPatternStr(PatternType.Symbol));
      if (RegexMatch(passwordStr, patternStr))
      {
        //数検定
        string patternStrForNum = string.Format("[{0}]", GetPatternStr(PatternType.Num));
        if (RegexMatch(passwordStr, patternStrForNum))
        {
          //記号検定
          string patternStrForSymbol = string.Format("[{0}]", GetPatternStr(PatternType.Symbol));
          if (RegexMatch(passwordStr, patternStrForSymbol))
          {
            return true;
          }
          else
          {
            MesBox.ShowWarning(Resources.CommonMessage_IncludeAtLeastOneSymble);
            return false;
          }
        }
        else
        {
          MesBox.ShowWarning(Resources.CommonMessage_IncludeAtLeastOneNum);
          return false;
        }
      }
      else
      {
        MesBox.ShowWarning(Resources.CommonMessage_InvalidInput);
        return false;
      }
    }

    private static string GetPatternStr(PatternType patternType)
    {
      switch (patternType)
      {
        case PatternType.Alphabet:
          return "a-zA-Z";
        case PatternType.Num:
          return "0-9";
        case PatternType.Symbol:
          return GetPatternStrSymbol();
        default:
          return string.Empty;
      }
    }

    private static string GetPatternStrSymbol()
    {
      // Each piece is a character-class range with the hyphen as the operator: ":-@" covers : ; <
      // = > ? @, and "--/" runs from the hyphen itself to the slash. The result only works inside
      // the brackets that CheckInputDataCore builds around it.
      string symbolStr01 = "!" + "-" + @"+";
      string symbolStr02 = @"-" + "-" + @"/";
      string symbolStr03 = ":" + "-" + "@";
      string symbolStr04 = "[" + "-" + "`";
      string symbolStr05 = "{" + "-" + "~";
      string result = symbolStr01 + symbolStr02 + symbolStr03 + symbolStr04 + symbolStr05;

      return result;


    }

    private static bool RegexMatch(string inputValue, string pattern)
    {
      // Patterns come only from the fixed strings above, so the input value is never part of a
      // pattern.
      Regex re = new Regex(pattern);
      return re.Match(inputValue).Success;
    }

    public void DoWork()
    {
      // Saves the field as it stands; nothing here calls CheckInputData.
      Write(this.ViewWiFiPassword.Item);
    }

    public void ShowPassword()
    {
      // Shows the current password in plain text in a warning box.
      MesBox.ShowWarning(this.ViewWiFiPassword.Item);
    }

    public async System.Threading.Tasks.Task<bool> InitializePassword()
    {
      if (await MesBox.ShowQuestionAsync(Resources.CommunicationsWiFiMessage_PasswordInitialization))
      {
        // Writing an empty password and reading the settings back lets the field show whatever
        // Read yields for the reset value, not the empty string itself.
        UtilityCommPrmScanView.RadioConnectPrmIO tmpRC = Write(string.Empty);
        tmpRC.Read();
        this.ViewWiFiPassword.Item = tmpRC.Password;
        return true;
      }
      return false;
    }
    #endregion

    #region ファイル部分
    /// <summary>
    /// パスワードの取得
    /// </summary>
    /// <returns></returns>
    private UtilityCommPrmScanView.RadioConnectPrmIO Read()
    {
      // The protocol type is looked up from the instrument settings on every read, so a changed
      // instrument style changes which settings are read.
      UtilityCommPrmScanView.RadioConnectPrmIO tmpRC = new UtilityCommPrmScanView.RadioConnectPrmIO(GetTSProtocolType());
      tmpRC.Read();
      return tmpRC;
    }

    private static TSControl.TSProtocolType GetTSProtocolType()
    {
      UtilityCommSubMenuTSView.InstrumentPrmIO inPrmIO = new UtilityCommSubMenuTSView.InstrumentPrmIO();
      inPrmIO.Read();

      // BrimetoSSeries is the fallback for any instrument style the switch does not list.
      TSControl.TSProtocolType tsProtocolType = TSControl.TSProtocolType.BrimetoSSeries;

      switch (inPrmIO.ConnectInstrumnetStyle)
      {
        case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSX:
          tsProtocolType = TSControl.TSProtocolType.DalroRio;
          break;
        case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi:
          tsProtocolType = TSControl.TSProtocolType.BrimetoRiSeries;
          break;
      }

      return tsProtocolType;
    }


    /// <summary>
    /// 文字の格納
    /// </summary>
    /// <returns></returns>
    private UtilityCommPrmScanView.RadioConnectPrmIO Write(string password)
    {
      // Starting from a fresh Read means only Password is replaced before Write stores the
      // settings.
      UtilityCommPrmScanView.RadioConnectPrmIO tmpRC = Read();
      tmpRC.Password = password;
      tmpRC.Write();
      return tmpRC;
    }
    #endregion

    #region ポップアップメニュー専用
    /// <summary>
    /// ポップアップメニュー操作
    /// </summary>
    public List<SelectItemData> PopupMenu
    {
      get
      {
        // The menu order is Detail, then Initialize, matching the PopupMenuItem value given with
        // each entry.
        var popMenuList = new List<SelectItemData>();
        SelectItemData.AddMenuItem(Resources.CommunicationsWiFi_PasswordConfirmation, PopupMenuItem.Detail, ref popMenuList);
        SelectItemData.AddMenuItem(Resources.CommunicationsWiFi_PasswordInitialization, PopupMenuItem.Initialize, ref popMenuList);
        return popMenuList;
      }
    }

    private enum PatternType
    {
      /// <summary> アルファベット</summary>
      Alphabet,
      /// <summary>　数字</summary>
      Num,
      /// <summary>　記号</summary>
      Symbol
    }

    /// <summary>
    /// ポップアップメニュー
    /// </summary>
    public enum PopupMenuItem
    {
      /// <summary>詳細表示</summary>
      Detail,
      /// <summary>初期化</summary>
      Initialize,
      /// <summary>
      /// These aliases share values with Initialize and Detail, so each alias compares equal to its
      /// partner, and a switch cannot list both names of a pair as separate cases.
      /// </summary>
      Initalize = Initialize,
      Display = Detail,
    }
    #endregion

  }
}
