/*
 * Static helpers for the Windows build of the app: version and device identification from the
 * executable, licensing and WMI, packing of 16-bit words, and setup of a total-station controller.
 * CreateTSContorol builds a TSControl from the protocol and options stored in InstrumentPrmIO.
 * SetParameter later saves the controller's reported instrument info back to storage and pushes
 * the current target set and weather correction into it. CheckAngleRound and EnableLockAndGoInit
 * read that controller to adjust the shared angle rounding and to decide whether lock-and-go setup
 * runs. The version, device and serial lookups catch any exception and return an empty or fixed
 * string instead.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Resources;
using System.Text;
using System.Windows;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;
using ProjectSally.Ssi;
using Brimeto.Ssi.Interfaces;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
 public class Utility
 {
  /// <summary>
  /// Pairs each asset file name with its encoding: demo_default.scp uses Shift_JIS and every other
  /// entry uses UTF-8.
  /// </summary>
  private static readonly fileinfo[] Assets_file = new[]
   {
    new fileinfo { file = "demo_default.scp", encoding = Encoding.GetEncoding("SHIFT_JIS") },
    new fileinfo { file = "LogData.xsl", encoding = Encoding.UTF8 },
    new fileinfo { file = "GTFormControlData-1.1.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "RoadGMxml.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "RoadGMxml_20.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "RoadGMxml-1.0.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "RoadGMxml-1.1.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "RoadXMLSchema-6.3.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "TSFormControlData_20.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "TSFormControlData-4.0.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "TSFormControlData-4.1.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "MAFF_RoadGMxml-1.1.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "TSForm_Control_MAFF-1.0.xsd", encoding = Encoding.UTF8 },
    new fileinfo { file = "WorkProgressControlSVSet.xsd", encoding = Encoding.UTF8 },

    new fileinfo { file = "CodeList.xml", encoding = Encoding.UTF8 },
    new fileinfo { file = "DefaultCodeList.xml", encoding = Encoding.UTF8 }
   };

  private struct fileinfo
  {
   public string file;
   public Encoding encoding;
  }


  /// <summary>
  /// Resolved once, at type initialization, as an Assets folder beside the executing assembly. It
  /// therefore does not depend on the process's current directory, unlike the relative executable
  /// path that the version lookups use.
  /// </summary>
  private static string Filepath = Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Assets");

  public static string GetVersion()
  {
   try
   {
    // The relative path is resolved against the current working directory. If the executable is
    // not found there, GetVersionInfo throws and the method returns an empty string.
    FileVersionInfo ver = FileVersionInfo.GetVersionInfo(@".\SiteMeasure.exe");
    return ver.FileVersion;
   }
   catch (System.Exception)
   {
    return string.Empty;
   }
  }

  public static bool GetVersion(ref string version, ref string build)
  {
   string ver = GetVersion();
   if (!string.IsNullOrEmpty(ver))
   {
    // build is cleared as soon as any version string exists, but version is replaced only when
    // there are exactly four parts. A three-part "1.2.3" therefore returns false with build empty
    // and version unchanged.
    build = string.Empty;
    string[] tmp = ver.Split('.');
    if (tmp.Length == 4)
    {
     version = string.Empty;
     for (int i = 0; i < 3; i++)
     {
      version += tmp[i];
      if (i != 2)
      {
       version += ".";
      }
     }
     build = tmp[tmp.Length - 1];
     return true;
    }
   }

   return false;
  }

  public static string GetProgramName()
  {
   try
   {

    FileVersionInfo ver = FileVersionInfo.GetVersionInfo(@".\SiteMeasure.exe");
    return ver.ProductName;


   }
   catch (System.Exception)
   {
    return string.Empty;
   }
  }

  public static string GetAppVersion(string name)
  {
   try
   {

    FileVersionInfo ver = FileVersionInfo.GetVersionInfo(@".\SiteMeasure.exe");
    return ver.FileMajorPart + "." + ver.FileMinorPart + "." + ver.FileBuildPart;


   }
   catch (System.Exception)
   {
    return string.Empty;
   }
  }

  public static void ScanFile(string filePath)
  {
  }


  public static void DeleteFile(string filePath)
  {
  }

#region Property
  /// <summary>
  /// MacAddressを取得します。
  /// </summary>
  /// <returns>MacAddress取得」</returns>
  public static string GetMacAddress()
  {
   string macAddress = string.Empty;

   try
   {
    // Despite the method name, the value comes from the licensing serial number. Any exception
    // from the licensing call falls back to the fixed string below.
    macAddress = Brimeto.Licensing.LicensingFactory.CreateV1Licensing().SerialNumber.Serial;
   }
   catch
   {
    macAddress = "00:00:00:00:00:00";
   }

   return macAddress;
  }

  private static string GetSerialNumberAndriodR()
  {
   string SerialNumber = string.Empty;
   return SerialNumber;
  }

  /// <summary>
  /// AndroidR版以上は取得出来ないので空白とする
  /// </summary>
  /// <param name="val">値</param>
  /// <returns>値</returns>
  public static string InsertBlankAndroidR(string val)
  {
   // Null and empty both come back as an empty string; any other value is returned unchanged.
   if (string.IsNullOrEmpty(val))
   {
    return string.Empty;
   }
   else
   {
    return val;
   }
  }

  public static string HostSerial { get; set; }


  /// <summary>
  /// 端末番号を取得します。
  /// </summary>
  /// <returns>端末番号</returns>
  public static string GetDeviceNo()
  {

   try
   {
    System.Management.ManagementScope scope = new System.Management.ManagementScope("root\\cimv2");
    scope.Connect();
    // Queries every Win32_BIOS instance for its serial and joins several results with hyphens.
    // Serials A and B give "Tablet-A-B", and a single serial S gives "Tablet-S".
    System.Management.ObjectQuery query = new System.Management.ObjectQuery("select SerialNumber from Win32_BIOS");
    System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(scope, query);
    var ns = from System.Management.ManagementObject o in searcher.Get()
       select o.GetPropertyValue("SerialNumber").ToString();
    string serialNo = string.Join("-", ns.ToArray());

    return string.Format("Tablet-{0}", serialNo);
   }
   catch (System.Exception)
   {
    // A failed connection or query, or a null serial property (whose ToString throws while the
    // query is enumerated), ends here with an empty string.
    return string.Empty;
   }
  }

  public static bool IsOnbordDevice => false;

  /// <summary>
  /// スクリーンの向きを取得する
  /// </summary>
  public static bool IsScreenOrientationLandscape => false;

  /// <summary> 
  /// 引数を 2 ワードデータにエンコードして返す 
  /// </summary> 
  /// <param name="loWord"></param> 
  /// <param name="hiWord"></param> 
  /// <returns></returns> 
  public static uint MakeLParam(int loWord, int hiWord)
  {
   // hiWord fills the upper 16 bits and loWord is masked to the lower 16. For loWord 0x1234 and
   // hiWord 5 the result is 0x00051234, and a loWord of -1 contributes 0xFFFF.
   return (uint)((hiWord << 16) | (loWord & 0xffff));
  }

  /// <summary> 
  /// input 値を lparam と hparam に分けて out パラメータに返します。 
  /// </summary> 
  /// <param name="input"></param> 
  /// <param name="lParam"></param> 
  /// <param name="hParam"></param> 
  public static void GetParam(int input, out int lParam, out int hParam)
  {
   //lParamを取る 
   lParam = input & 0xffff;
   //hParamを取る 
   int a = input >> 16;
   // Masking after the arithmetic shift keeps hParam in 0..0xFFFF even for negative input.
   // 0x00051234 splits into lParam 0x1234 and hParam 5, the reverse of MakeLParam.
   hParam = a & 0xffff;
  }

  /// <summary>
  /// 指定したパッケージ存在を確認する。
  /// </summary>
  /// <param name="name"></param>
  /// <returns></returns>
  public static bool ExistPackage(string name)
  {
   return true;
  }

  public static bool IsAndroidOS13Over => false;

  /// <summary>
  /// HDDのシリアルナンバーを取得する。
  /// </summary>
  /// <returns></returns>
  private static string GetHDDSerialNumber()
  {
   try
   {
    // Reads the volume serial of drive C:. Any failure falls through to the fixed twelve-character
    // string below.
    System.Management.ManagementObject disk = new System.Management.ManagementObject
     ("Win32_LogicalDisk=\"C:\"");
    return (string)disk.Properties["VolumeSerialNumber"].Value;
   }
   catch (System.Exception)
   {
   }

   return "000000000000";
  }

  /// <summary>
  /// TSコントロールインスタンスを作り、ColDBの値を取得する
  /// </summary>
  /// <returns>TSコントロールインスタンス</returns>
  public static TSControl CreateTSContorol()
  {
   // The stored protocol, EDM type, timeout and options decide which controller is built. Each
   // branch passes the same TotalStationID both to the constructor and to SetTotalStationID.
   InstrumentPrmIO prmIo = new InstrumentPrmIO();
   prmIo.Read();

   TSControl ts = null;
   int timeout = prmIo.Timeout;
   switch (prmIo.Protocol)
   {
    // These first four branches set only the station ID. BaseTimeout and IsTurnToStakeout are
    // assigned only in the BellerioDR branch and the branches after it.
    case TSControl.TSProtocolType.BrimetoSSeries:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.TRSSERIES_ETC);
     ts.SetTotalStationID(TSControl.TotalStationID.TRSSERIES_ETC);
     break;

    case TSControl.TSProtocolType.DalroRio:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.TRXSERIES_ETC);
     ts.SetTotalStationID(TSControl.TotalStationID.TRXSERIES_ETC);
     break;

    case TSControl.TSProtocolType.BrimetoRiSeries:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.TRRISERIES_ETC);
     ts.SetTotalStationID(TSControl.TotalStationID.TRRISERIES_ETC);
     break;

    case TSControl.TSProtocolType.Brimeto:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.TR_ETC);
     ts.SetTotalStationID(TSControl.TotalStationID.TR_ETC);
     break;

    case TSControl.TSProtocolType.BrimetoMock:
     ts = SetMockInstance();
     break;

    case TSControl.TSProtocolType.BellerioDR:
     // The EDM type picks the Bellerio station ID. The timeout and turn-to-stakeout settings after
     // the inner switch apply to whichever ID was chosen.
     switch (prmIo.TypeEDM)
     {
      case TSControl.EDMType.NPL:
       ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.NT_ETCN);
       ts.SetTotalStationID(TSControl.TotalStationID.NT_ETCN);
       break;

      case TSControl.EDMType.Venus:
       ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.NT_ETCV);
       ts.SetTotalStationID(TSControl.TotalStationID.NT_ETCV);
       break;

      case TSControl.EDMType.Other:
       ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.NT_ETC);
       ts.SetTotalStationID(TSControl.TotalStationID.NT_ETC);
       break;
     }
     ts.BaseTimeout = timeout;
     ts.IsTurnToStakeout = prmIo.TurnToStakeout;
     break;

    case TSControl.TSProtocolType.Sokkia:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.SO_ETC);
     ts.SetTotalStationID(TSControl.TotalStationID.SO_ETC);
     // The stored checksum option is an integer: zero disables checksums and any other value
     // enables them.
     ts.ChecksumEnabled = prmIo.Checksum == 0 ? false : true;
     ts.IsTurnToStakeout = prmIo.TurnToStakeout;
     ts.BaseTimeout = timeout;
     break;

    case TSControl.TSProtocolType.Topcon:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.TO_ETC);
     ts.SetTotalStationID(TSControl.TotalStationID.TO_ETC);
     ts.TerminalEnabled = prmIo.EndMark;
     ts.IsTurnToStakeout = prmIo.TurnToStakeout;
     ts.BaseTimeout = timeout;
     break;

    case TSControl.TSProtocolType.Leica:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.LE_ETC);
     ts.SetTotalStationID(TSControl.TotalStationID.LE_ETC);
     ts.TerminalEnabled = prmIo.EndMark;
     ts.BaseTimeout = timeout;
     ts.IsTurnToStakeout = prmIo.TurnToStakeout;
     break;

    case TSControl.TSProtocolType.Leica2:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.LE_ETCGC);
     ts.SetTotalStationID(TSControl.TotalStationID.LE_ETCGC);
     ts.TerminalEnabled = prmIo.EndMark;
     ts.IsTurnToStakeout = prmIo.TurnToStakeout;
     ts.BaseTimeout = timeout;
     break;

    case TSControl.TSProtocolType.Pentax:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.PE_ETCN);
     ts.SetTotalStationID(TSControl.TotalStationID.PE_ETCN);
     ts.BaseTimeout = timeout;
     ts.IsTurnToStakeout = prmIo.TurnToStakeout;
     break;

    case TSControl.TSProtocolType.Pentax2:
     ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.PE_ETCSP);
     ts.SetTotalStationID(TSControl.TotalStationID.PE_ETCSP);
     // Only the Pentax2 branch carries the HA-command option.
     ts.IsUseHACommand = prmIo.IsUseHACommand;
     ts.BaseTimeout = timeout;
     ts.IsTurnToStakeout = prmIo.TurnToStakeout;
     break;

    default:
     // An unrecognised protocol yields null, so callers must check the result before using it.
     return null;
   }
   return ts;
  }

  /// <summary>
  /// モックのTSコントロールインスタンスを作成する
  /// </summary>
  /// <returns>TSコントロールインスタンス</returns>
  public static TSControl SetMockInstance()
  {
   // The mock ID follows the same pattern as the real instruments: it is passed both to the
   // constructor and to SetTotalStationID.
   var ts = new TSControl(ObveDex.Mobile.Communications.TSControl.TotalStationID.TR_MOCK);
   ts.SetTotalStationID(ObveDex.Mobile.Communications.TSControl.TotalStationID.TR_MOCK);
   return ts;
  }

  /// <summary>
  /// プロトコル名を取得する
  /// </summary>
  /// <returns>プロトコル名</returns>
  public static string GetProcolName()
  {
   InstrumentPrmIO prmIo = new InstrumentPrmIO();
   prmIo.Read();

   // Only nine protocols have a brand resource. BrimetoRiSeries, DalroRio, BrimetoMock and any
   // other value return an empty string.
   switch (prmIo.Protocol)
   {
    case TSControl.TSProtocolType.Brimeto:
     return Resources.CommunicationsBrand_Focus35;

    case TSControl.TSProtocolType.BrimetoSSeries:
     return Resources.CommunicationsBrand_SSeries;

    case TSControl.TSProtocolType.BellerioDR:
     return Resources.CommunicationsBrand_Bellerio;

    case TSControl.TSProtocolType.Sokkia:
     return Resources.CommunicationsBrand_SOKKIA;

    case TSControl.TSProtocolType.Topcon:
     return Resources.CommunicationsBrand_TOPCON;

    case TSControl.TSProtocolType.Leica:
     return Resources.CommunicationsBrand_LEICA1;

    case TSControl.TSProtocolType.Leica2:
     return Resources.CommunicationsBrand_LEICA2;

    case TSControl.TSProtocolType.Pentax:
     return Resources.CommunicationsBrand_Pentax1;

    case TSControl.TSProtocolType.Pentax2:
     return Resources.CommunicationsBrand_Pentax2;

    default:
     return string.Empty;
   }
  }

  /// <summary>
  /// ラウンド値を確認する
  /// </summary>
  /// <param name="tsControl">TSコントロールのインスタンス</param>
  public static void CheckAngleRound(TSControl tsControl)
  {
   if (tsControl != null)
   {
    // For instruments matched by IsAngleRound5, the shared ConstantData.AngleRound is raised in
    // place and stays changed for every later reader.
    if (IsAngleRound5(tsControl) == true)
    {
     switch (ConstantData.AngleUnit)
     {
      case AngleUnit.DMS:
      case AngleUnit.Degree:
       // In DMS or degrees only 5 and 10 are kept; any other value, such as 1, becomes 5.
       if (ConstantData.AngleRound != 5 && ConstantData.AngleRound != 10)
       {
        ConstantData.AngleRound = 5;
       }
       break;

      case AngleUnit.Gon:
       // Gon and mil each replace only their single finest step, 0.0002 with 0.001 and 0.005 with
       // 0.02. The test is an exact double comparison, so the stored value must equal these
       // literals exactly. Other units are left alone.
       if (ConstantData.AngleRound == 0.0002)
       {
        ConstantData.AngleRound = 0.001;
       }
       break;

      case AngleUnit.Mil:
       if (ConstantData.AngleRound == 0.005)
       {
        ConstantData.AngleRound = 0.02;
       }
       break;
     }
    }
   }
  }


  private static bool IsAngleRound5(TSControl tsControl)
  {
   // FOCUS30機
   if (tsControl.InstInformation.Protocol == TSControl.TSProtocolType.Brimeto)
   {
    if (tsControl.InstInformation.Driver == SensorManagerTS.DriverType.FOCUS30)
    {
     return true;
    }
   }

   // Apart from a FOCUS30 on the Brimeto protocol, only these four model numbers match.
   int mNo = tsControl.ModelNumber;
   // SERIES080機 or NIKON機、SokkiaSx101
   if ((mNo == 844) || (mNo == 845) || (mNo == 884) || (mNo == 889))
   {
    return true;
   }

   return false;
  }

  public static void SetParameter(TSControl tsControl)
  {
   if (tsControl == null)
    return;

   //計器情報保存
   InstrumentPrmIO prmIo = new InstrumentPrmIO();
   // Reading before writing keeps every stored field not overwritten here. Name and serial are
   // replaced only when the instrument reported non-empty values, while the grade is always
   // copied.
   prmIo.Read();

   if (!string.IsNullOrEmpty(tsControl.InstInformation.Name))
   {
    prmIo.ModelName = tsControl.InstInformation.Name;
   }

   if (!string.IsNullOrEmpty(tsControl.InstInformation.Serial))
   {
    prmIo.SerialNo = tsControl.InstInformation.Serial;
   }
   prmIo.TypeJPGrade = tsControl.InstInformation.JPGrade;

   prmIo.Write();

   //機器情報保存
   SensorManager.Model = tsControl.InstInformation.Name;
   // SensorManager takes the reported name, serial and firmware as they are, even when empty,
   // unlike the stored parameters above.
   SensorManager.SerialNumber = tsControl.InstInformation.Serial;
   SensorManager.FwNumber = tsControl.InstInformation.Firmware;

   TargetSetData targetSet = TargetSetReg.ReadCurrent();

   // The current target set is applied to the controller before the weather settings.
   TargetSetTool.SetTSControl(tsControl, targetSet);

   // 気象補正の情報の反映
   CorrectionPrmIO prmCorrection = new CorrectionPrmIO();
   prmCorrection.Read();
   // With meteorological correction on, the stored temperature and pressure are sent. With it off,
   // PPM is forced to 0 and neither value is sent.
   if (prmCorrection.CorrectionMeteorological)
   {
    tsControl.Temperature = prmCorrection.Temperature;
    tsControl.Pressure = prmCorrection.Pressure;
   }
   else
   {
    tsControl.PPM = 0;
   }

  }

  /// <summary>
  /// 他社機とデータレーザを同期させるか
  /// </summary>
  /// <param name="SyncData"></param>
  /// <returns></returns>
  public static bool IsSameSyncData(Communications.TSControlDR.DoYouSetData SyncData)
  {
   // A null argument counts as in sync.
   if (SyncData == null)
   {
    return true;
   }

   // Each pair is compared only when both sides hold data, and a DataEmpty side skips that pair.
   // AverageDR empty against AverageTS 5 passes, while 5 against 6 returns false. The result is
   // true only when no compared pair differs.
   if ((SyncData.AverageDR != Distance.DataEmpty) &&
     (SyncData.AverageTS != Distance.DataEmpty) &&
     (SyncData.AverageDR != SyncData.AverageTS))
    return false;

   if ((SyncData.TargetTypeDR != MeasureTarget.Unknown) &&
     (SyncData.TargetTypeTS != MeasureTarget.Unknown) &&
     (SyncData.TargetTypeDR != SyncData.TargetTypeTS))
    return false;

   if ((SyncData.PressureDR != Common.Pressure.DataEmpty) &&
     (SyncData.PressureTS != Common.Pressure.DataEmpty) &&
     (SyncData.PressureDR != SyncData.PressureTS))
    return false;

   if ((SyncData.PrismConstDR != Distance.DataEmpty) &&
     (SyncData.PrismConstTS != Distance.DataEmpty) &&
     (SyncData.PrismConstDR != SyncData.PrismConstTS))
    return false;

   if ((SyncData.TemperatureDR != Temperature.DataEmpty) &&
     (SyncData.TemperatureTS != Temperature.DataEmpty) &&
     (SyncData.TemperatureDR != SyncData.TemperatureTS))
    return false;

   if ((SyncData.V0DirectionDR != Distance.DataEmpty) &&
     (SyncData.V0DirectionTS != Distance.DataEmpty) &&
     (SyncData.V0DirectionDR != SyncData.V0DirectionTS))
    return false;

   return true;
  }


  #endregion

  public static string GetSerialNumber()
  {
   // SiteMeasureMiniではシリアル番号を使用しない
   return "000000";
  }

  public static void CloseApp()
  {
   // Ends the application through Application.Current, so it must run where Application.Current is
   // set.
   System.Windows.Application.Current.Shutdown();
  }

  public static void InitAssertFile()
  {
  }

  /// <summary>
  /// Assets配下の指定したファイルのパスを返します。
  /// </summary>
  /// <param name="file">\Assert配下のファイル名</param>
  /// <param name="encoding">文字コード</param>
  /// <returns>ファイルパス</returns>
  public static string GetAssertFile(string file, Encoding encoding)
  {
   // Null or empty names return null. Any other name is combined with the Assets folder and
   // returned without checking that the file exists.
   if (string.IsNullOrEmpty(file))
   {
    return null;
   }

   var ePath = Path.Combine(Filepath, file);
   try
   {
    return ePath;
   }
   catch
   {
    return null;
   }
  }

  public static string GetAssertFolder()
  {
   return Filepath;
  }

  public static bool WriteMeminfo(string msg)
  {
   return true;
  }

  /// <summary>
  /// ロックアンドGO初期化するか判断
  /// </summary>
  /// <returns>ロックアンドGO初期化が必要ならTrue</returns>
  public static async Task<bool> EnableLockAndGoInit(TSControl tsControl)
  {
   // The checks run in order, and each one that fires returns false before the stored lock-and-go
   // flag decides.
   if (tsControl == null)
   {
    return false;
   }

   // デモ、DR一体型は先に抜けてしまうが念のため処理追加
   if (TSControl.IsDataRecorderMode == true)
   {
    return false;
   }

   // データレーザ一体型の場合は目的フィート機能が「ロックアンドGO」かつ、ターゲット設定が「ノンプリ」ならロックアンドGO初期化は行わない
   LockAndGoPrmIO lockAndGoIo = new LockAndGoPrmIO();
   lockAndGoIo.Read();
   // When lock-and-go is enabled but the controller targets TARGET_DR, the user is shown a message
   // and must dismiss it before the method returns false.
   if ((lockAndGoIo.Enable == true) && (tsControl.TargetType == TSControl.MsrTarget.TARGET_DR) == true)
   {
    await MesBox.ShowOKAsync("測距ターゲットの設定がノンプリのため、ロックアンドGOの初期化を行いません。");
    return false;
   }

   // Otherwise the stored enable flag alone decides the result.
   return lockAndGoIo.Enable;
  }
 }
}
