/*
 * Exposes the licensing operations as static members that forward every call to one lazily created
 * IAppPackageTool, which the code always builds as the AWS-based implementation, passing the
 * stored package name. Initialize must run first: it records the package name and only then
 * touches the instance, so the instance is created with that name and its own Initialize reloads
 * the stored licence. The async methods await the underlying tasks and pass their results through
 * unchanged.
 */
using ObveDex.Mobile.Common;
using System;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Licence管理を司るIAppPackageToolへのAdaptor
    /// </summary>
    public class AppPackageTool
    {
        static IAppPackageTool _Instance = null;
        static IAppPackageTool _IAppPackageTool
        {
            get
            {
                // The first access creates the instance and later calls never replace it, so a
                // property read before Initialize leaves the instance built with whatever
                // _PackageName held at that moment, null by default.
                if( _Instance == null)
                {
                    _Instance = new AppPackageToolWithAWS(_PackageName);
                }
                return _Instance;
            }
        }

        /// <summary>
        /// パッケージ認証方式を表す
        /// </summary>
        public static AuthType AuthType => _IAppPackageTool.AuthType;

        /// <summary>
        /// （UI等で）入力されたライセンスコード
        /// </summary>
        public static string PassCode => _IAppPackageTool.PassCode;

        /// <summary>
        /// （デバイスで作られた）パッケージ認可情報
        /// </summary>
        public static uint Package => _IAppPackageTool.Package;

        /// <summary>
        /// （デバイスで求められた）シリアル番号
        /// </summary>
        public static string SerialNumber => _IAppPackageTool.SerialNumber;

        public static void Initialize(string packageName)
        {
            // Must be set before the next line, because that access is what may create the
            // instance, and the constructor takes _PackageName.
            _PackageName = packageName;

            _IAppPackageTool.Initialize();
        }

        #region Public API

        /// <summary>
        /// 特定のパッケージライセンスのチェックを行う
        /// </summary>
        /// <param name="packageType">AppPackageの型</param>
        public static bool CheckPackage(AppPackage packageType)
        {
            return _IAppPackageTool.CheckPackage(packageType);
        }

        /// <summary>
        /// 特定のパッケージライセンスのチェック
        /// </summary>
        /// <param name="package">チェックするパッケージ認可情報</param>
        /// <param name="packageType">AppPackageの型</param>
        public static bool CheckPackage(uint package, AppPackage packageType)
        {
            return _IAppPackageTool.CheckPackage(packageType);
        }

        /// <summary>
        /// パッケージライセンスのチェック
        /// </summary>
        public static bool IsLicensing()
        {
            return _IAppPackageTool.IsLicensing();
        }

        /// <summary>
        /// ライセンスコードをチェックする
        /// </summary>
        /// <param name="inputPasscode">チェックするライセンスコード</param>
        /// <returns>コードがOKだったかどうか（非同期なのでawaitして使う）</returns>
        public static async Task<bool> CheckCode(string inputPasscode)
        {
            return await _IAppPackageTool.CheckCode(inputPasscode);
        }

        /// <summary>
        /// SerialNumberに基づいてパッケージ情報を回収して、パッケージ認可情報を再構築する
        /// </summary>
        /// <returns>（回収したか？、更新があったか？）（非同期なのでawaitして使う）</returns>
        public static async Task<(bool, bool)> RebuildPackage()
        {
            // The tuple is (licence obtained, licence changed); with the AWS tool both are false
            // when the server cannot be reached.
            return await _IAppPackageTool.RebuildPackage();
        }

        /// <summary>
        /// AWS認証時に認証一覧を出すために利用するユーザ情報を返す
        /// </summary>
        /// <returns>ユーザ情報（パッケージ認証方式がAuth_PassCodeの場合は常にString.Empty）</returns>
        public static string GetUserCode()
        {
            return _IAppPackageTool.GetUserCode();
        }
        #endregion

        private static string _PackageName { get; set; }
    }
}
