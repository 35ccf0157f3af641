/*
 * Builds a select list of files from one folder, showing each file by its name without extension
 * and holding its full path as the data. GetFiles fills StackList from GetFileInfos, which filters
 * the folder by the extensions GetExtensions pulls from a dialog-style filter string and orders
 * the result by last write time. Item always ends empty after GetFiles, so no file is chosen until
 * the user picks one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// ファイル
    /// </summary>
    public class ViewFile : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewFile()
        {
            Initalize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initalize()
        {
            Item = string.Empty;
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// 項目（Selectの時使用）
        /// </summary>
        public string Item
        {
            get
            {
                return (string)SelectItemData.Data;
            }
            set
            {
                // Data keeps the full path while the text shows only the bare name; for
                // "\Data\Job1.stp" the display is "Job1".
                SetData(value, Path.GetFileNameWithoutExtension(value));
            }
        }


        /// <summary>
        /// ファイル一覧取得
        /// </summary>
        public bool GetFiles(string path, string extention, bool isStackClear = true)
        {
            if (isStackClear)
            {
                // Clearing puts a blank first entry so the list always offers "no file"; with
                // isStackClear false the new files are appended after whatever entries are already
                // there, and no blank entry is added.
                this.StackList.Clear();
                var EmptyItem = new SelectItemData(string.Empty, string.Empty);
                this.StackList.Add(EmptyItem);
            }

            // An empty path or filter, a missing folder, or a folder with no files all fall
            // through to the false return with Item emptied.
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(extention))
            {
                if (Directory.Exists(path))
                {
                    List<FileInfo> fileInfos = GetFileInfos(path, extention);
                    if (fileInfos != null)
                    {
                        foreach (var fi in fileInfos)
                        {
                            // ステップファイルリスト作成
                            string text = Path.GetFileNameWithoutExtension(fi.FullName);
                            var item = new SelectItemData(fi.FullName, text);
                            this.StackList.Add(item);
                        }
                        // Success resets the selection to empty even when files were found, so
                        // callers must set Item themselves to pick one.
                        Item = string.Empty;
                        return true;
                    }
                }
            }

            // Item is reset on failure too, so a stale path from an earlier folder never stays
            // selected.
            Item = string.Empty;
            return false;
        }

        /// <summary>
        /// ファイルリスト（更新順）取得
        /// </summary>
        /// <param name="path">パス</param>
        /// <param name="extention">拡張子（|区切りの文字列）</param>
        /// <returns>ファイル名リスト</returns>
        private static List<FileInfo> GetFileInfos(string path, string extention)
        {
            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(extention))
            {
                var dir = new DirectoryInfo(path);
                if (dir != null)
                {
                    // Only files directly in the folder are listed; subfolders are not searched.
                    FileInfo[] fileInfos = dir.GetFiles();
                    if (fileInfos.Length > 0)
                    {
                        List<FileInfo> list = new List<FileInfo>();
                        // The outer loop runs over extensions, so a repeated extension in the
                        // filter adds each matching file once per repeat.
                        List<string> extensions = GetExtensions(extention);
                        if (extensions != null)
                        {
                            foreach (string ext in extensions)
                            {
                                foreach (FileInfo fileInfo in fileInfos)
                                {
                                    string fileExtension = Path.GetExtension(fileInfo.Name);
                                    if (!string.IsNullOrEmpty(fileExtension))
                                    {
                                        // The comparison ignores case, so ".STP" on disk matches
                                        // ".stp" in the filter; files with no extension never
                                        // match.
                                        if (string.Compare(ext, fileExtension, true) == 0)
                                        {
                                            list.Add(fileInfo);
                                        }
                                    }
                                }
                            }
                        }
                        // The comparison is reversed (y before x) to put the most recently written
                        // file first.
                        list.Sort((x, y) => y.LastWriteTime.CompareTo(x.LastWriteTime));
                        return list;
                    }
                }
            }
            // Null here, rather than an empty list, is what makes GetFiles report false for an
            // empty folder.
            return null;
        }

        /// <summary>
        /// ファイルオープンダイアログ等の 拡張子文字列から拡張子リストを作成。
        /// </summary>
        /// <param name="input">"拡張子|*.拡張子|拡張子2|*.拡張子2"のような文字列</param>
        /// <returns>拡張子リスト</returns>
        private static List<string> GetExtensions(string input)
        {
            List<string> extensions = null;
            if (!string.IsNullOrEmpty(input))
            {
                // Each '|' piece is trimmed and reduced to its extension, so
                // "Step|*.stp|Text|*.txt" yields "", ".stp", "", ".txt"; the empty entries are
                // harmless because files without an extension are skipped.
                var arrayExtensions = input.Split('|');
                for (int i = 0; i < arrayExtensions.Length; i++)
                {
                    if (extensions == null)
                    {
                        extensions = new List<string>();
                    }
                    string text = arrayExtensions[i];
                    text = text.TrimStart(); // 先頭の空白を除去
                    text = text.TrimEnd(); // 末尾の空白を除去
                    // Path.GetExtension keeps the leading dot, matching what GetFileInfos gets
                    // from each file name.
                    text = Path.GetExtension(text);    // 拡張子だけ
                    extensions.Add(text);
                }
            }
            return extensions;
        }
    }
}
