/*
 * Converts a log file to HTML using the XSL stylesheet kept in the application's asset folder.
 * Transform checks its arguments, forwards them to HtmlTransform.Transform with that stylesheet
 * path, and returns the result.
 */
using ObveDex.Mobile.Common;
using System.IO;

namespace ObveDex.Mobile.App
{
    class LogToHTML
    {
        /// <summary>
        /// 拡張子
        /// </summary>
        public const string FileExtension = ".html";

        /// <summary>
        /// XLTファイル
        /// </summary>
        public static string FileName_LogCSS
        {
            // This is the same file name that DefaultXslFile combines with the asset folder path.
            get { return "LogData.xsl"; }
        }

        /// <summary>
        /// デフォルトで使用してるXLSファイルパス。 (アプリケーションの\assert)
        /// </summary>
        private static readonly string DefaultXslFile = Path.Combine(Utility.GetAssertFolder(), "LogData.xsl");

        /// <summary>
        /// ログファイルをHTMLファイルに変換して出力する
        /// </summary>
        /// <param name="pathLogFile">ログファイルパス</param>
        /// <param name="pathHTML">HTMLファイルパス</param>
        /// <returns>true:成功、false:失敗</returns>
        public static bool Transform(string logfile, string pathHTML, LogSettings logSetting)
        {
            // This only passes on TransformMain's result.
            if (LogToHTML.TransformMain(logfile, pathHTML, logSetting))
            {
                return true;
            }
            return false;
        }

        #region Private(Functions)

        /// <summary>
        /// ログファイルをHTMLファイルに変換して出力するサブルーチン
        /// </summary>
        /// <param name="pathLogFile">ログファイルパス</param>
        /// <param name="pathHTML">HTMLファイルパス</param>
        /// <returns>true:成功、false:失敗</returns>
        private static bool TransformMain(string pathLogFile, string pathHTML, LogSettings logSetting)
        {
            // Empty paths or a null setting give false before any file is touched.
            if (string.IsNullOrEmpty(pathLogFile) || string.IsNullOrEmpty(pathHTML))
            {
                return false;
            }
            if (logSetting == null)
            {
                return false;
            }

            // XSLパスを用意
            string pathXSLT = LogToHTML.DefaultXslFile;
            string pathLog = pathLogFile;

            // The HTML is written to pathHTML, while the intermediate XML always goes to
            // HtmlTransform.TmpXMLFile.
            return HtmlTransform.Transform(pathXSLT, pathLog, pathHTML, logSetting);
        }

        #endregion Private(Functions)
    }
}
