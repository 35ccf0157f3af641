/*
 * Implements device licensing in two interchangeable ways behind IAppPackageTool. A shared base
 * holds the registry names, a helper for the stored passcode, and the device serial derived from
 * the MAC address. The AWS variant keeps a licence string fetched from a server in the registry
 * and decrypts it with the package name and serial into a cached licence. It answers feature
 * checks by matching a feature's key and bit against that licence. The passcode variant decodes a
 * typed passcode into serial, package bits and version, and accepts it only for this device and
 * version 10. It then stores the bits and the passcode in the registry and tests features against
 * those bits.
 */
using ObveDex.Mobile.Misc;
using GARTEBEX.Licensing;
using ObveDex.Mobile.Common;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// パッケージ認可機能の抽象型
    /// </summary>
    public abstract class AppPackageToolBase : IAppPackageTool
    {
        #region レジストリ関連

        // レジストリ関連（旧Pass Code）
        protected static string RegKey_Security = "Settings\\Security";
        protected static string RegKey_MainMenu = "App\\Main";
        protected static string RegKey_MyMenu = "App\\Main\\MyMenu";
        protected static string RegField_PassCode = "AuthorizationCode";
        protected static string RegField_Package = "Package";
        protected static string RegField_PackageAWS = "PackageAWS";

        /// <summary>
        /// Wraps one string registry value, the stored passcode under RegKey_Security and
        /// RegField_PassCode; Read replaces the field with the stored value, or String.Empty when
        /// none is stored, and Write saves the field back.
        /// </summary>
        protected class AuthCodePrmIO
        {
            private static readonly string RegAuthorizationCode = AppPackageToolBase.RegField_PassCode;

            private System.String m_AuthorizationCode = String.Empty;

            public System.String AuthorizationCode
            {
                set
                {
                    m_AuthorizationCode = value;
                }
                get
                {
                    return m_AuthorizationCode;
                }
            }

            public void Read()
            {
                m_AuthorizationCode = RegistryMgr.GetValue<System.String>(
                    AppPackageToolBase.RegKey_Security,
                    RegAuthorizationCode,
                    String.Empty);
            }

            public void Write()
            {
                RegistryMgr.SetValue<System.String>(
                    AppPackageToolBase.RegKey_Security,
                    RegAuthorizationCode, m_AuthorizationCode);
            }

            /// <summary>
            /// Loads the stored value, replaces it with inputPasscode and saves it, so after the
            /// call the registry holds exactly inputPasscode.
            /// </summary>
            public static void Write(string inputPasscode)
            {
                AuthCodePrmIO code = new AuthCodePrmIO();
                code.Read();

                code.AuthorizationCode = inputPasscode;

                code.Write();
            }
        }
        #endregion

        /// <summary>
        /// パッケージ認証方式を表す
        /// </summary>
        public abstract AuthType AuthType { get; }

        /// <summary>
        /// （UI等で）入力されたライセンスコード
        /// </summary>
        public abstract string PassCode { get; }

        /// <summary>
        /// （デバイスで作られた）パッケージ認可情報
        /// </summary>
        public abstract uint Package { get; }

        /// <summary>
        /// （デバイスで求められた）シリアル番号
        /// </summary>
        public virtual string SerialNumber
        {
            get
            {
                // Passcode mode uses a short serial: the MAC address with colons removed, cut to
                // its last six characters when it has at least six, or the whole string
                // upper-cased when it is shorter; a twelve-character stripped address keeps only
                // its final six. Other modes use the full colon-free address. Passcodes are
                // compared with the short form, while AWS fetches, decryption and the user-code
                // registry value use the full form, so changing either form changes what stored
                // data is matched against.
                if (AuthType == AuthType.Auth_PassCode)
                {
                    string rawText = Utility.GetMacAddress();
                    rawText = rawText.Replace(":", "");
                    string hw6 = rawText.ToUpper();
                    if (rawText.Length >= 6)
                    {
                        hw6 = rawText.Substring(rawText.Length - 6);
                    }

                    return hw6;
                }
                else
                {
                    return Utility.GetMacAddress().Replace(":", "");
                }
            }
        }

        public abstract void Initialize();
        public abstract bool CheckPackage(AppPackage packageType);
        public abstract bool CheckPackage(uint package, AppPackage packageType);
        public abstract bool IsLicensing();
        public abstract Task<bool> CheckCode(string inputPasscode);
        public abstract Task<(bool, bool)> RebuildPackage();
        public abstract string GetUserCode();
    }

    /// <summary>
    /// AWS licensing: the licence string saved under RegField_PackageAWS is the only source of
    /// rights. PassCode and Package are fixed at empty and 0, and feature checks go through the
    /// decrypted licence cached in the static _licenceInfo, which every refresh replaces.
    /// </summary>
    class AppPackageToolWithAWS : AppPackageToolBase
    {
        /// <summary>
        /// Each string is the key that a definition in the decrypted licence's PackageDefines must
        /// carry for the matching AppPackage; _PackageDict pairs them, so CheckPackageCore finds a
        /// definition only when the key matches exactly.
        /// </summary>
        private readonly static string TSBasic = "@p:ST-CNST-BSS_BaseTS";
        private readonly static string FormControl = "@p:ST-CNST-BSS_FormCtrl";
        private readonly static string Tsuikai = "@p:ST-CNST-BSS_Tsuikai";
        private readonly static string GNSSBasic = "@p:ST-CNST-BSS_BaseGNSS";
        private readonly static string Output = "@p:ST-CNST-BSS_Output";
        private readonly static string Scanner = "@p:ST-CNST-BSS_Scan";
        private readonly static string GNSS_Ledger = "@p:ST-CNST-BSS_GNSSForm";
        private readonly static string GNSS_R12i = "@p:ST-CNST-BSS_GNSSR12i";
        private readonly static string Surface = "@p:ST-CNST-BSS_Surface";
        private readonly static string Road = "@p:ST-CNST-BSS_Road";
        private readonly static string Demo = "@p:ST-CNST-BSS_Demo";

        private readonly static string Dev_TS_Focus = "@p:ST-CNST-BSS_Dev_TS-Focus";
        private readonly static string Dev_TS_SPS = "@p:ST-CNST-BSS_Dev_TS-SPS";
        private readonly static string Dev_TS_S = "@p:ST-CNST-BSS_Dev_TS-S";
        private readonly static string Dev_TS_RTS = "@p:ST-CNST-BSS_Dev_TS-RTS";
        private readonly static string Dev_TS_SX = "@p:ST-CNST-BSS_Dev_TS-SX";
        private readonly static string Dev_TS_Bellerio = "@p:ST-CNST-BSS_Dev_TS-Bellerio";

        private readonly static string Dev_GNSS_SP = "@p:ST-CNST-BSS_Dev_GNSS-SP";
        private readonly static string Dev_GNSS_R4s = "@p:ST-CNST-BSS_Dev_GNSS-R4s";
        private readonly static string Dev_GNSS_DA2 = "@p:ST-CNST-BSS_Dev_GNSS-DA2";
        private readonly static string Dev_GNSS_R = "@p:ST-CNST-BSS_Dev_GNSS-R";
        private readonly static string Dev_GNSS_SPS = "@p:ST-CNST-BSS_Dev_GNSS-SPS";

        private readonly static string SalesDept_ST = "@p:ST-CNST-BSS_SalesDept_ST";
        private readonly static string SalesDept_BSS = "@p:ST-CNST-BSS_SalesDept_BSS";
        private readonly static string SalesDept_NCD = "@p:ST-CNST-BSS_SalesDept_NCD";
        private readonly static string SalesDept_NSD = "@p:ST-CNST-BSS_SalesDept_NSD";

        private readonly static string Limited = "@p:ST-CNST-BSS_Limited";

        private readonly static string Dev_TS_Ri = "@p:ST-CNST-BSS_Dev_TS-Ri";

        /// <summary>
        /// Passed along with the package name and serial to every AwsLicenseManagement, both for
        /// fetching and for decrypting.
        /// </summary>
        private readonly static AwsStaging _Staging = AwsStaging.Release;
        /// <summary>
        /// Static, so it is shared by all instances; it is null whenever the last UpdatePackageInfo
        /// into it failed, and then CheckPackageCore denies every type.
        /// </summary>
        private static AwsLicenseInfo _licenceInfo; // License manager info in app.

        private string _PackageName;
        private Dictionary<AppPackage, string> _PackageDict = new Dictionary<AppPackage, string>()
        {
            {AppPackage.TSBasic, TSBasic},
            {AppPackage.FormControl, FormControl },
            {AppPackage.Tsuikai, Tsuikai },
            {AppPackage.GNSSBasic, GNSSBasic },
            {AppPackage.Output, Output },
            {AppPackage.Scanner, Scanner },
            {AppPackage.GNSS_Ledger, GNSS_Ledger },
            {AppPackage.GNSS_R12i, GNSS_R12i},
            {AppPackage.Surface, Surface },
            {AppPackage.Road, Road },
            {AppPackage.Demo, Demo },
            {AppPackage.Dev_TS_Focus, Dev_TS_Focus},
            {AppPackage.Dev_TS_SPS, Dev_TS_SPS},
            {AppPackage.Dev_TS_S, Dev_TS_S},
            {AppPackage.Dev_TS_RTS, Dev_TS_RTS},
            {AppPackage.Dev_TS_SX, Dev_TS_SX},
            {AppPackage.Dev_TS_Bellerio, Dev_TS_Bellerio},
            { AppPackage.Dev_GNSS_SP, Dev_GNSS_SP},
            { AppPackage.Dev_GNSS_R4s, Dev_GNSS_R4s},
            { AppPackage.Dev_GNSS_DA2, Dev_GNSS_DA2},
            { AppPackage.Dev_GNSS_R, Dev_GNSS_R},
            { AppPackage.Dev_GNSS_SPS, Dev_GNSS_SPS},
            { AppPackage.SalesDept_ST, SalesDept_ST},
            { AppPackage.SalesDept_BSS, SalesDept_BSS},
            { AppPackage.SalesDept_NCD, SalesDept_NCD},
            { AppPackage.SalesDept_NSD, SalesDept_NSD},
            { AppPackage.Dev_TS_Ri, Dev_TS_Ri },
            { AppPackage.Limited, Limited},
        };
        /// <summary>
        /// One distinct bit per package; CreateAwsPackageDefinitions pairs these bits with the keys
        /// from _PackageDict.
        /// </summary>
        private Dictionary<AppPackage, ulong> _PackageBit = new Dictionary<AppPackage, ulong>()
        {
            {AppPackage.TSBasic, 0x00000001},
            {AppPackage.FormControl, 0x00000002 },
            {AppPackage.Tsuikai, 0x00000004 },
            {AppPackage.GNSSBasic, 0x00000008 },
            {AppPackage.Output, 0x00000010 },
            {AppPackage.Scanner, 0x00000020 },
            {AppPackage.GNSS_Ledger, 0x00000040 },
            {AppPackage.GNSS_R12i, 0x00000080},
            {AppPackage.Surface, 0x00000100 },
            {AppPackage.Road, 0x00000200 },
            {AppPackage.Demo, 0x00000400 },
            {AppPackage.Dev_TS_Focus, 0x00000800},
            {AppPackage.Dev_TS_SPS, 0x00001000},
            {AppPackage.Dev_TS_S, 0x00002000},
            {AppPackage.Dev_TS_RTS, 0x00004000},
            {AppPackage.Dev_TS_SX, 0x00008000},
            {AppPackage.Dev_TS_Bellerio, 0x00010000},
            { AppPackage.Dev_GNSS_SP, 0x00020000},
            { AppPackage.Dev_GNSS_R4s, 0x00040000},
            { AppPackage.Dev_GNSS_R, 0x00080000},
            { AppPackage.Dev_GNSS_SPS, 0x00100000},
            { AppPackage.SalesDept_ST, 0x00200000},
            { AppPackage.SalesDept_BSS, 0x00400000},
            { AppPackage.SalesDept_NCD, 0x00800000},
            { AppPackage.SalesDept_NSD, 0x01000000},
            { AppPackage.Dev_TS_Ri, 0x02000000 },
            { AppPackage.Limited, 0x04000000},
        };


        /// <summary>
        /// Loads any licence already stored, so checks work even before Initialize; Initialize
        /// repeats the same load.
        /// </summary>
        public AppPackageToolWithAWS(string packageName)
        {
            _PackageName = packageName;
            UpdatePackageInfo(out _licenceInfo);
        }

        public override AuthType AuthType => AuthType.Auth_AWS;

        public override string PassCode => string.Empty;

        public override uint Package => 0;

        public override void Initialize()
        {
            UpdatePackageInfo(out _licenceInfo);
        }

        public override bool CheckPackage(AppPackage packageType)
        {
            return CheckPackage(Package, packageType);
        }

        /// <summary>
        /// Checks permission of function.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="packageType"></param>
        /// <returns></returns>
        public override bool CheckPackage(uint package, AppPackage packageType)
        {
            // AutoFocus and Dev_TS_Ri are granted without consulting the licence; every other type
            // needs a matching licence definition.
            if (packageType == AppPackage.AutoFocus)
            {
                return true;
            }
            else if (packageType == AppPackage.Dev_TS_Ri)
            {
                return true;
            }
            else
            {
                return CheckPackageCore(packageType);
            }
        }

        /// <summary>
        /// Checks permission in detail.
        /// </summary>
        /// <param name="packageType"></param>
        /// <returns></returns>
        private bool CheckPackageCore(AppPackage packageType)
        {
            string bitKey;

            // Types with no key in _PackageDict are denied before the licence is looked at.
            if (_PackageDict.ContainsKey(packageType))
            {
                bitKey = _PackageDict[packageType];
            }
            else
            {
                return false;
            }

            if (_licenceInfo == null ||
                !_licenceInfo.PackageDefines.Any(x => x.Key == bitKey))
            {
                return false;
            }
            else
            {
                // The first definition with the key decides, and all of its bits must be set in
                // the licence's package value. For example, package 0x05 with bit 0x04 gives 0x04
                // and is granted, while bit 0x02 gives 0 and is denied; a definition whose bit is
                // 0 always passes.
                var cont = _licenceInfo.PackageDefines.First(x => x.Key == bitKey);
                return (_licenceInfo.Package & cont.Bit) == cont.Bit;
            }
        }

        public override bool IsLicensing()
        {
            // Reloads the licence from the registry first, so a licence written by RebuildPackage,
            // or one removed from the registry, takes effect here.
            UpdatePackageInfo(out _licenceInfo);

            if (_licenceInfo != null)
            {
                // Returns on the first granted type; because CheckPackage grants Dev_TS_Ri
                // unconditionally and Dev_TS_Ri is a key of _PackageDict, any licence that decodes
                // makes this return true.
                foreach (var pair in _PackageDict)
                {
                    if (CheckPackage(pair.Key))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public override Task<bool> CheckCode(string code)
        {
            string inputPasscode = code;

            // Activation codes are not processed here; the delegated method always completes with
            // false.
            return RebuildPackageByCode(inputPasscode);
        }

        public override async Task<(bool, bool)> RebuildPackage()
        {
            bool isUpdated = false;     //ライセンス情報が更新されていたかどうか
            bool isLincenced = false;   //ライセンスを取得できたか
            try
            {
                var fetchResult = await new AwsLicenseManagement(_Staging, _PackageName, SerialNumber).FetchAsync();
                // A null result means the server could not be reached; both flags stay false and
                // the registry is left untouched.
                if (fetchResult == null)
                {//通信できてない。
                    return (isLincenced, isUpdated);
                }

                AwsLicenseInfo oldLicence;
                // The previous licence must be decoded before the registry is overwritten below,
                // otherwise nothing would be left to compare against.
                UpdatePackageInfo(out oldLicence);

                RegistryMgr.SetValue<string>(RegKey_Security, RegField_PackageAWS, fetchResult.License);
                // The user code is stored under a value whose name is the serial number itself,
                // which is where GetUserCode reads it back.
                RegistryMgr.SetValue<string>(RegKey_Security, SerialNumber, fetchResult.Code);

                // Replaces the cached licence; if the fetched string cannot be decrypted, the
                // cache becomes null, the licensed flag is false and the updated flag stays false.
                isLincenced = UpdatePackageInfo(out _licenceInfo);

                // A licence that decodes where none decoded before counts as a change.
                if (oldLicence == null && _licenceInfo != null) isUpdated = true;

                if (oldLicence != null && _licenceInfo != null)
                {
                    // Key-to-bit maps of both licences; a later definition with a repeated key
                    // overwrites the earlier one.
                    Dictionary<string, ulong> newDefine = new Dictionary<string, ulong>();
                    Dictionary<string, ulong> currentDefine = new Dictionary<string, ulong>();
                    foreach (var def in oldLicence.PackageDefines)
                    {
                        currentDefine[def.Key] = def.Bit;
                    }
                    foreach (var def in _licenceInfo.PackageDefines)
                    {
                        newDefine[def.Key] = def.Bit;
                    }

                    // Flags a key that disappeared or whose bit changed. Added keys are caught by
                    // the count comparison below, and a changed package value by the Package
                    // comparison. For example, old {A:1, B:2} and new {A:1, B:2, C:4} pass this
                    // loop but differ in count.
                    foreach (var cur in currentDefine)
                    {
                        string key = cur.Key;
                        if (!newDefine.ContainsKey(key))
                        {
                            isUpdated = true;
                            break;
                        }
                        else if (newDefine[key] != currentDefine[key])
                        {
                            isUpdated = true;
                            break;
                        }
                    }

                    isUpdated |= (oldLicence.Package != _licenceInfo.Package);
                    isUpdated |= (currentDefine.Count != newDefine.Count);
                }

                return (isLincenced, isUpdated);
            }
            catch
            {
                // Any exception returns the flags reached so far, for instance (false, false) when
                // the fetch itself throws.
                return (isLincenced, isUpdated);
            }
        }

        public override string GetUserCode()
        {
            // Returns the code saved by RebuildPackage under the serial-named value, or empty
            // before any successful fetch.
            return RegistryMgr.GetValue<string>(RegKey_Security, SerialNumber, string.Empty);
        }

        /// <summary>
        /// レジストリに保存されたライセンス情報を復号して、パッケージ情報を求める。
        /// licenseInfo：失敗した時はnull
        /// </summary>
        /// <returns></returns>
        private bool UpdatePackageInfo(out AwsLicenseInfo licenseInfo)
        {
            // Cleared first so that every failure path, exceptions included, hands back null;
            // callers that pass _licenceInfo therefore drop the cached licence on failure.
            licenseInfo = null;
            try
            {
                var license = RegistryMgr.GetValue<string>(RegKey_Security, RegField_PackageAWS, string.Empty);
                // An empty or missing value means nothing has been fetched yet.
                if (license == string.Empty)
                {
                    return false;
                }
                AwsLicenseManagement manageLicence = new AwsLicenseManagement(_Staging, _PackageName, SerialNumber);
                // Decryption is set up with the same staging, package name and serial as the fetch
                // in RebuildPackage.
                licenseInfo = manageLicence.Decrypt(license);
                if (licenseInfo == null)
                {
                    return false;
                }

                return true;
                
            }
            catch
            {
                return false;
            }
        }

        private List<AppPackage> AppPackages
        {
            get
            {
                // Builds a new list on every read, so callers may change it freely; it names four
                // types to turn into definitions.
                return new List<AppPackage>()
                {
                    AppPackage.TSBasic,
                    AppPackage.SalesDept_ST,
                    AppPackage.Limited,
                    AppPackage.Dev_TS_Ri
                };
            }
        }

        /// <summary>
        /// Turns a list of types into licence definitions that pair each type's key with its bit,
        /// and sums the bits into packageBit. For the four types in AppPackages the sum is
        /// 0x00000001 + 0x00200000 + 0x04000000 + 0x02000000 = 0x06200001. Since the bits are
        /// distinct, the sum equals their bitwise OR as long as no type is listed twice.
        /// </summary>
        private void CreateAwsPackageDefinitions(List<AppPackage> inputList, out List<AwsPackageDefine> packageDefines, out ulong packageBit)
        {
            packageBit = 0;
            packageDefines = new List<AwsPackageDefine>();

            foreach (var item in inputList)
            {
                packageBit += _PackageBit[item];
                packageDefines.Add(new AwsPackageDefine(_PackageDict[item], _PackageBit[item]));
            }
        }

        /// <summary>
        /// アクティベーションコードによるパッケージの登録（現在は常に失敗を返す）
        /// </summary>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        public async Task<bool> RebuildPackageByCode(string activationCode)
        {
            try
            {
                // Awaiting the short delay makes the task complete asynchronously; the result is
                // false either way.
                await Task.Delay(1);
                return false;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// パスコードによる認証
    /// </summary>
    public class AppPackageToolWithPasscode : AppPackageToolBase
    {
        /// <summary>
        /// A decoded passcode is accepted only when its version equals this value.
        /// </summary>
        const int AuthorizationVersion = 10;
        /// <summary>
        /// Single-bit flags for the nine types this mode understands; the stored package value is
        /// tested against them.
        /// </summary>
        private static readonly uint TSBasic = 0x00000001;
        private static readonly uint FormControl = 0x00000002;
        private static readonly uint Tsuikai = 0x00000004;
        private static readonly uint GNSSBasic = 0x00000008;
        private static readonly uint Output = 0x00000010;
        private static readonly uint Scanner = 0x00000020;
        private static readonly uint GNSS_Ledger = 0x00000040;
        private static readonly uint GNSS_R12i = 0x00000080;
        private static readonly uint Surface = 0x00000100;
        /// <summary>
        /// Static cache of the stored package bits, shared by all instances. Here 0 also means not
        /// yet loaded, so a stored value of 0 is re-read from the registry on every access.
        /// </summary>
        private static uint m_Package = 0;

        public override AuthType AuthType => AuthType.Auth_PassCode;
        public override uint Package
        {
            get
            {
                if (m_Package == 0)
                {
                    // Stored as an int and reinterpreted as uint, so a negative stored value
                    // becomes a value with the top bit set.
                    m_Package = (uint)RegistryMgr.GetValue<int>(RegKey_Security,
                        RegField_Package, 0);
                }
                return m_Package;
            }
        }

        /// <summary>
        /// 次回参照時にパッケージ情報を再取得させる
        /// </summary>
        private void Reset()
        {
            m_Package = 0;
        }

        /// <summary>
        /// 特定のパッケージライセンスのチェックを行う
        /// </summary>
        /// <param name="packageType">AppPackageの型</param>
        public override bool CheckPackage(AppPackage packageType)
        {
            return CheckPackage(Package, packageType);
        }

        /// <summary>
        /// 特定のパッケージライセンスのチェック
        /// </summary>
        /// <param name="package">チェックするパッケージ認可情報</param>
        /// <param name="packageType">AppPackageの型</param>
        public override bool CheckPackage(uint package, AppPackage packageType)
        {
            // Tsuikai and AutoFocus are granted without looking at the package bits.
            if (packageType == AppPackage.Tsuikai)
            {
                return true;
            }

            if (packageType == AppPackage.AutoFocus)
            {
                return true;
            }
            uint chk;
            switch (packageType)
            {
                case AppPackage.TSBasic:
                    chk = TSBasic;
                    break;
                case AppPackage.FormControl:
                    chk = FormControl;
                    break;
                case AppPackage.Tsuikai:
                    chk = Tsuikai;
                    break;
                case AppPackage.GNSSBasic:
                    chk = GNSSBasic;
                    break;
                case AppPackage.Output:
                    chk = Output;
                    break;
                case AppPackage.Scanner:
                    chk = Scanner;
                    break;
                case AppPackage.GNSS_Ledger:
                    chk = GNSS_Ledger;
                    break;
                case AppPackage.GNSS_R12i:
                    chk = GNSS_R12i;
                    break;
                case AppPackage.Surface:
                    chk = Surface;
                    break;
                default:
                    // Types this mode has no bit for, such as the development and sales types, are
                    // denied.
                    return false;
            }

            // Any overlap grants the type; for example, package 0x09 grants TSBasic (0x01) and
            // GNSSBasic (0x08) but not FormControl (0x02).
            return (package & chk) != 0;
        }

        /// <summary>
        /// レジストリに保存されてるパスワードを参照して返す
        /// </summary>
        public override string PassCode
        {
            get
            {
                // Read afresh from the registry on every access, giving an empty string when
                // nothing is stored.
                AuthCodePrmIO authorizationcode = new AuthCodePrmIO();
                authorizationcode.Read();
                return authorizationcode.AuthorizationCode;
            }
        }

        /// <summary>
        /// ライセンスのチェック
        /// </summary>
        public override bool IsLicensing()
        {
            // Re-validates the stored passcode against the current serial on every call; a success
            // also rewrites the package bits and the passcode in the registry through
            // CheckCodeMain.
            string PassCode = this.PassCode;
            bool IsLicensing = false;

            if (!string.IsNullOrEmpty(PassCode))
            {
                // パスワード入力済み
                if (CheckCodeMain(PassCode))
                {
                    IsLicensing = true;
                }
            }

            return IsLicensing;
        }

        /// <summary>
        /// ライセンスコードをチェックする
        /// </summary>
        /// <param name="inputPasscode">チェックするライセンスコード</param>
        /// <returns>パッケージが作られたかどうか（非同期なのでawaitして使う）</returns>
        public override Task<bool> CheckCode(string inputPasscode)
        {
            // The check is synchronous, and its result is wrapped in an already completed task to
            // match the interface.
            return Task.FromResult(CheckCodeMain(inputPasscode));
        }

        /// <summary>
        /// レジストリのパッケージ認可情報と、
        /// レジストリにあるシリアルナンバー
        /// パスコードから計算して求められたシリアルナンバー
        /// さらにパスコードから計算して求めたパッケージ認可情報を利用して
        /// 比較するためのメソッド
        /// </summary>
        /// <param name="inputPasscode">比較したいパスコード</param>
        /// <returns>パッケージが作られたかどうか</returns>
        private bool CheckCodeMain(string inputPasscode)
        {
            // パスコードから認証情報へ変換
            Encript enc = new Encript();
            string serial = string.Empty;
            int package = 0;
            int version = 0;
            // The decoded values are used only after the test that follows: the serial must equal
            // this device's short serial and the version must equal AuthorizationVersion,
            // otherwise nothing is written and false is returned.
            enc.ReverseFromPassCode(inputPasscode, ref serial, ref package, ref version);

            // 認証 & 認証処理
            if ((serial == this.SerialNumber) && (version == AuthorizationVersion))
            {
                // The package bits are written before the passcode is saved, and both happen only
                // for an accepted code.
                this.UpdateRegistry(package);

                // パスコードを保存
                AuthCodePrmIO authorizationcode = new AuthCodePrmIO();
                authorizationcode.AuthorizationCode = inputPasscode;
                authorizationcode.Write();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 引数のパッケージ認可情報が保存されているパッケージ認可情報と違うなら更新する
        /// </summary>
        /// <param name="newPackage">新しいパッケージ認可情報</param>
        private void UpdateRegistry(int newPackage)
        {
            // Writes only when the value differs. Reset is needed because Package caches the old
            // bits and would otherwise keep returning them for the life of the process.
            if ((int)Package != newPackage)
            {
                RegistryMgr.SetValue<int>(RegKey_Security, RegField_Package, newPackage);
                Reset();
            }
        }

        /// <summary>
        /// 何もしない（戻り値にfalseを入れる）
        /// </summary>
        /// <returns>（回収したか？、更新があったか？）（非同期なのでawaitして使う）</returns>
        public override Task<(bool, bool)> RebuildPackage()
        {
            return Task.FromResult((false, false));
        }

        /// <summary>
        /// 何もしない
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// 何もしない（戻り値にString.Emptyを入れる）
        /// </summary>
        /// <returns>ユーザ情報（パッケージ認証方式がAuth_PassCodeの場合は常にString.Empty）</returns>
        public override string GetUserCode()
        {
            return string.Empty;
        }
    }
}
