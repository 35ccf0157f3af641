/*
 * Collects small helpers: int/bool conversion, and lookups in lists and arrays that return a
 * fallback instead of throwing. It also has a cast through object, path resolution against the
 * current directory, a bracket wrapper, a lenient integer parse and a call helper.
 */
using ObveDex.Mobile.App.Properties;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// Mobileアプリケーション開発時の共通的な処理を集めたユーティリティクラス
    /// </summary>
    public static class Util
    {
        // int -> bool 変換
        public static bool IntToBool(int input)
        {
            // Any nonzero value, negative ones included, gives true, so IntToBool(-5) is true and
            // BoolToInt of that result gives 1.
            return input != 0;
        }
        // bool -> int 変換
        public static int BoolToInt(bool input)
        {
            return input ? 1 : 0;
        }

        /// <summary>
        /// リストから取得
        /// </summary>
        /// <typeparam name="T">リストのデータ構造タイプ</typeparam>
        /// <param name="list">取得元</param>
        /// <param name="index">取得場所</param>
        /// <returns></returns>
        public static T Find<T>(this List<T> list, int index)
        {
            // A null list or an index outside 0..Count-1 gives default(T): null for references, 0
            // for numbers. A miss therefore can't be told apart from a stored default.
            if (list != null && 0 <= index && index < list.Count)
            {
                return list[index];
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// リストの先頭を取得
        /// </summary>
        public static T Find<T>(List<T> list)
        {
            // A null or empty list gives default(T).
            return Find(list, 0);
        }

        /// <summary>
        /// 配列から取得
        /// </summary>
        /// <typeparam name="T">配列のデータ構造タイプ</typeparam>
        /// <param name="array">取得元</param>
        /// <param name="index">取得場所</param>
        /// <returns></returns>
        public static T Find<T>(T[] array, int index)
        {
            // Same rule for arrays: a null array or an index outside 0..Length-1 gives default(T).
            return array != null && 0 <= index && index < array.Length ? array[index] : default(T);
        }

        /// <summary>
        /// リストから取得
        /// </summary>
        /// <typeparam name="T">リストのデータ構造タイプ</typeparam>
        /// <param name="list">取得元</param>
        /// <param name="index">取得場所</param>
        /// <param name="defaultValue">定数値</param>
        /// <returns></returns>
        public static T Find<T>(List<T> list, int index, T defaultValue)
        {
            // Same bounds rule, but a miss returns the caller's defaultValue.
            if (list != null && 0 <= index && index < list.Count)
            {
                return list[index];
            }
            else
            {
                return defaultValue;
            }
        }

        public static T2 Convert<T1, T2>(T1 input)
        {
            // Boxes the input and casts the object to T2, so the runtime types must match exactly.
            // A boxed int cast to long throws InvalidCastException, while a null input gives
            // default(T2).
            object val = input;
            if (val != null)
            {
                return (T2)val;
            }
            else
            {
                return default(T2);
            }
        }

        /// <summary>
        /// クラスのファイルパスを取得
        /// </summary>
        /// <param name="path">設定ファイルのフォルダパス</param>
        /// <param name="fileName">設定ファイルのファイル名</param>
        /// <returns>フルパス</returns>
        public static string GetFullPath(string path, string fileName)
        {
            // Both parts must be non-empty, or the result is an empty string. A relative folder is
            // made absolute against the process's current directory before the file name is
            // appended.
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(fileName))
            {
                return Path.Combine(Path.IsPathRooted(path) ? path : Path.GetFullPath(path), fileName);
            }
            return string.Empty;
        }

        /// <summary>
        /// クラスのファイルパスを取得
        /// </summary>
        /// <param name="fullPath">設定ファイルのフォルダパス</param>
        /// <returns>フルパス</returns>
        public static string GetFullPath(string fullPath)
        {
            if (!string.IsNullOrEmpty(fullPath))
            {
                // Rooted paths come back unchanged; only relative ones are resolved against the
                // current directory.
                if (!Path.IsPathRooted(fullPath))
                {
                    fullPath = Path.GetFullPath(fullPath);
                }
                return fullPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// DP　→　ピクセル変換
        /// </summary>
        /// <param name="dpValue">DP値</param>
        /// <returns></returns>
        public static int DPtoPIXEL(int dpValue)
        {
            int pixeValue = dpValue;
            return pixeValue;
        }

        /// <summary>
        /// ピクセル →　DP変換
        /// </summary>
        /// <param name="pixValue">ピクセル値</param>
        /// <returns></returns>
        public static int PIXELtoDP(int pixValue)
        {
            int dpValue = pixValue;
            return dpValue;
        }

        /// <summary>
        /// "括弧　[ ]　"を付ける
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string AddBrackets(string input)
        {
            // The bracket characters are read from the resources; a null input yields the two
            // brackets alone.
            return $"{Resources.DataEditFormCtrl_Braket_Left}{input}{Resources.DataEditFormCtrl_Braket_Right}";
        }

        /// <summary>
        /// 文字　→　整数変換
        /// </summary>
        /// <param name="str">文字</param>
        /// <returns>整数値</returns>
        public static int GetIntVal(string str)
        {
            const int defaultVal = 0;
            const int max = int.MaxValue;
            // Null or empty input gives 0. Text that int.TryParse rejects, including numbers
            // outside the int range, gives int.MaxValue: "12" gives 12 and "abc" gives 2147483647.
            if (string.IsNullOrEmpty(str)) return defaultVal;
            int val = 0;
            if (int.TryParse(str, out val))
            {
                return val;
            }
            return max;
        }

        public static void DebugLog([CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            string time = System.DateTime.Now.ToString("HH:mm:ss.fff");
            string msg =  $"{callerMemberName}:{callerLineNumber.ToString()} {time}";
        }
        /// <summary>
        /// Runs the action at once on the calling thread; a null action is ignored.
        /// </summary>
        public static void PostHandler(System.Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
