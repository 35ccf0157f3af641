using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// アプリパッケージツールのインターフェース
    /// </summary>
    public interface IAppPackageTool
    {
        /// <summary>
        /// 認証タイプ
        /// </summary>
        AuthType AuthType { get; }

        /// <summary>
        /// パスコード
        /// </summary>
        string PassCode { get; }

        /// <summary>
        /// パッケージ数
        /// </summary>
        uint Package { get; }

        /// <summary>
        /// シリアル番号
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// パッケージツールの初期化を行います。
        /// </summary>
        void Initialize();

        /// <summary>
        /// 現在参照しているパッケージ数から機能の実行が許容できるかの判定を行います。
        /// </summary>
        /// <param name="packageType">ドップライトファイルに記載するアプリパッケージ</param>
        /// <returns>判定結果：true=認証された、false=認証されていないから実行できない</returns>
        bool CheckPackage(AppPackage packageType);

        /// <summary>
        /// 指定されたパッケージ数から機能の実行が許容できるかの判定を行います。
        /// </summary>
        /// <param name="package">対象とするパッケージ値</param>
        /// <param name="packageType">ドップライトファイルに記載するアプリパッケージ</param>
        /// <returns>判定結果：true=認証された、false=認証されていないから実行できない</returns>
        bool CheckPackage(uint package, AppPackage packageType);

        /// <summary>
        /// ライセンスをロス済みかどうかを判定します
        /// </summary>
        /// <returns>判定結果：true=ライセンスをロス済み、false=ライセンスをロスしていない</returns>
        bool IsLicensing();

        /// <summary>
        /// パッケージおよびパスコードを取得し、値のチェックを行います。
        /// </summary>
        /// <param name="inputPasscode">ユーザが入力したパスコード文字列</param>
        /// <returns>バリデートに成功したかどうか</returns>
        Task<bool> CheckCode(string inputPasscode);

        /// <summary>
        /// 自動で証券認証ファイルを取得し、パッケージファイルを作成します。
        /// パッケージ作成に成功したら、パッケージを自動で更新します。
        /// </summary>
        /// <returns>
        /// 証券認証が、有効かどうか
        /// </returns>
        Task<(bool, bool)> RebuildPackage();

        /// <summary>
        /// ユーコードを取得し、文字列として返します
        /// </summary>
        /// <returns>ユーコード文字列</returns>
        string GetUserCode();
    }
}
