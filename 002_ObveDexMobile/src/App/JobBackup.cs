/*
 * Keeps copies of files in a backup folder under the app registry path and trims that folder by
 * size. FileCopy copies a source file into the folder under its own name. MemoryCheck calls
 * MemoryCheckMain repeatedly. Each pass uses GetDirectorySize to total the folder and, while the
 * total is at or over the limit, deletes the two least recently accessed files. Exceptions in both
 * paths are shown through MesBox instead of being thrown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class JobBackup
    {
        private static string _backupPath = Path.Combine(ConstantData.AppRegistryPath, @"backup");

        /// <summary>
        /// バックアップのファイル最大値
        /// ファイル容量の最大が100MBを超えた場合には更新日が古いファイルを削除する
        /// 100MB:104857600Byte
        /// </summary>
        private static long _maxMemory = 104857600;

        /// <summary>
        /// バックアップファイル作成
        /// </summary>
        /// <param name="srcFilePath">バックアップ元</param>
        public static bool FileCopy(string srcFilePath)
        {
            if (string.IsNullOrEmpty(srcFilePath))
            {
                return false;
            }

            try
            {
                if (!Directory.Exists(_backupPath))
                {
                    Directory.CreateDirectory(_backupPath);
                }

                var srcFileName = Path.GetFileName(srcFilePath);
                // A path that ends in a directory separator has no file name, so nothing is
                // copied.
                if (string.IsNullOrEmpty(srcFileName))
                {
                    return false;
                }

                var distPath = Path.Combine(_backupPath, srcFileName);

                // Overwrites any existing backup with the same name, so same-named files from
                // different folders leave only the latest copy.
                File.Copy(srcFilePath, distPath, true);

                Utility.ScanFile(distPath);

                return true;
            }
            catch (System.Exception ex)
            {

                MesBox.ShowUnexpected(ex);
            }

            return false;
        }

        #region メモリチェック

        /// <summary>
        /// メモリチェック
        /// バックアップファイルが100MBを超えた場合は、更新日が古いファイルを削除を行う
        /// </summary>
        public static void MemoryCheck()
        {
            // MemoryCheckMain returns false only after deleting two files. The loop therefore ends
            // once the total drops below the limit, at most one file remains, or an exception
            // occurs. For example, five 30 MB files (150 MB) lose two on the first pass, leaving
            // 90 MB, and the second pass stops.
            do
            {
            } while (!MemoryCheckMain());
        }

        /// <summary>
        /// メモリチェック
        /// バックアップファイルが100MBを超えた場合は、更新日が古いファイルを削除を行う
        /// </summary>
        private static bool MemoryCheckMain()
        {
            try
            {
                var fileList = new List<FileInfo>();

                // トータルファイルサイズ
                var totalFileSize = GetDirectorySize(ref fileList);

                if (totalFileSize >= _maxMemory)
                {
                    // 更新日が古い順に並び変え
                    fileList = fileList.OrderBy(x => x.LastAccessTime.Ticks).ToList();

                    if (fileList.Count == 1)
                    {
                        // With a single file over the limit, that file is deleted and this pass
                        // returns true, ending the loop.
                        Utility.DeleteFile(fileList[0].FullName);
                        File.Delete(fileList[0].FullName);
                    }
                    else if (fileList.Count >= 2)
                    {

                        Utility.DeleteFile(fileList[0].FullName);
                        File.Delete(fileList[0].FullName);

                        Utility.DeleteFile(fileList[1].FullName);
                        File.Delete(fileList[1].FullName);

                        return false;
                    }

                    return true;
                }
            }
            catch (System.Exception ex)
            {

                MesBox.ShowUnexpected(ex);
            }

            return true;
        }

        /// <summary>
        /// get directory size
        /// </summary>
        public static long GetDirectorySize(ref List<FileInfo> fileList)
        {
            if (!Directory.Exists(_backupPath))
            {
                return 0;
            }

            var info = new DirectoryInfo(_backupPath);

            long size = 0;

            // Only top-level files are listed, and they replace the caller's list. If the folder
            // is missing, the list is left unchanged.
            fileList = info.GetFiles().ToList();

            foreach (var file in fileList)
            {
                size += file.Length;
            }

            return size;
        }

        #endregion
    }

}
