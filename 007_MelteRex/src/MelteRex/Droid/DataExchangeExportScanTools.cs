/*
 * Builds the export list rows from the scan records in the database and copies the chosen scans
 * out of the project. Each row gets a display number, a frame name, a density name, a station name
 * and the times of its raw file. OutputJxl first has JxlHandler write the .jxl for the selected
 * rows, then builds two lists of paths indexed in step. The source paths sit under App.RootDir and
 * the project name, and the target paths sit under folderPath, with the project's "Files" folder
 * renamed after the export file name. The lists hold the .jxl, Sde.sdb, each selected scan's raw
 * files and panorama images, and every scan-shot file. Copying happens only when the drive has
 * more free space than the existing sources take up.
 */
#region Using Directives

using MelteRex;
using Logicross.Database;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DataExchange;
using ProjectSally;
using ProjectSally.Common.File;
using ProjectSally.DatabaseExtensions;
using SiteMeasure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace MelteRex.Droid
{
    internal class DataExchangeExportScanTools
    {
        #region Method

        /// <summary>
        /// データ入力編集アイテムの設定
        /// </summary>
        /// <returns></returns>
        public static List<ScanDataEditItem> ReadScanDataEditItems()
        {
            // Numbering is post-incremented, so the first record gets 1 and the second gets 2, in
            // the order Database.Select returns them.
            int idx = 1; // 表示用連番

            var list = new List<ScanDataEditItem>();
            var lstScanData = Database.Select<DbScanData>();
            foreach (var data in lstScanData)
            {
                // リスト編集オブジェクト
                var item = SetupData(new ScanDataEditItem(idx++, data));
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// データの設定
        /// </summary>
        /// <param name="scanData"></param>
        private static ScanDataEditItem SetupData(ScanDataEditItem scanData)
        {
            // An item whose object is not a DbScanData is returned unchanged.
            var data = scanData.DbDataObject as DbScanData;
            if (data != null)
            {
                scanData.Frame = GetFrameName(data);
                scanData.Density = GetDensityName(data);
                scanData.StationName = GetPointName(data);
                scanData.DataCount = data.DataCount;
                scanData.ScanTime = GetFileDate(data);
                scanData.LastWriteTime = GetLastWriteTime(data);
            }
            return scanData;
        }

        /// <summary>
        /// データの表示名を返す
        /// </summary>
        /// <param name="dbScanData">走査データ</param>
        /// <returns>データの表示名 </returns>
        private static string GetFrameName(DbScanData dbScanData)
        {
            // FrameType is stored as an int and compared with the enum cast to int. Any other
            // value gives an empty name.
            switch (dbScanData.FrameType)
            {
                case (int)Brimeto.Jxl.Types.ScanType.Ring:
                    return AppResources.SurveyScanFrameType_Ring;
                case (int)Brimeto.Jxl.Types.ScanType.Rectangular:
                    return AppResources.SurveyScanFrameType_Rectangular;
                case (int)Brimeto.Jxl.Types.ScanType.Polygonal:
                    return AppResources.SurveyScanFrameType_Polygonal;
                case (int)Brimeto.Jxl.Types.ScanType.Dome:
                    return AppResources.SurveyScanFrameType_Dome;
                default:
                    return "";
            }
        }

        /// <summary>
        /// 走査間隔の設定
        /// </summary>
        /// <param name="dbScanData">走査データ</param>
        /// <returns>走査間隔</returns>
        private static string GetDensityName(DbScanData dbScanData)
        {
            // The double is matched exactly against the constants, so 1 / 2000.0 = 0.0005 gives
            // Standard, but a rounded value such as 0.00050001 falls through to "".
            switch (dbScanData.Density)
            {
                case 1 / 1000.0:
                    return AppResources.SurveyScanDensityType_Coarse;
                case 1 / 2000.0:
                    return AppResources.SurveyScanDensityType_Standard;
                case 1 / 4000.0:
                    return AppResources.SurveyScanDensityType_Fine;
                case 1 / 8000.0:
                    return AppResources.SurveyScanDensityType_Superfine;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gives "FREE" when the station has InstCoordId 0, otherwise the coordinate's No and Name,
        /// e.g. 12 and "A" give "12:A". A missing station gives an empty string, and any exception,
        /// such as a missing coordinate, also gives "".
        /// </summary>
        private static string GetPointName(DbScanData dbScanData)
        {
            //点名
            try
            {
                var dbScanStation = Database.SelectFirst<DbScanStation>(WhereSelector.Gen("Id", dbScanData.ScanStationId, Comparison.EQ));
                if (dbScanStation != null)
                {
                    if (dbScanStation.InstCoordId == 0)
                    {
                        return "FREE";
                    }
                    var coord = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", dbScanStation.InstCoordId, Comparison.EQ));
                    return coord.No.ToString() + ":" + coord.Name;
                }
                return string.Empty;
            }
            catch
            {
                return "";
            }
        }

        private static string GetFileDate(DbScanData dbScanData)
        {
            // The path is RootDir/project/"project Files"/Sde.rwi/FileName, and the whole FileName
            // is used as one name.
            string file = Path.Combine(App.RootDir, ProjectManager.CurrentProject.Name, ProjectManager.CurrentProject.Name + " Files", "Sde.rwi", dbScanData.FileName);
            if (File.Exists(file))
            {
                // In this custom format, "/" and ":" are replaced by the current culture's date
                // and time separators.
                return new FileInfo(file).LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");
            }
            return "";
        }

        private static DateTime GetLastWriteTime(DbScanData dbScanData)
        {
            string file = Path.Combine(App.RootDir, ProjectManager.CurrentProject.Name, ProjectManager.CurrentProject.Name + " Files", "Sde.rwi", dbScanData.FileName);
            if (File.Exists(file))
            {
                return new FileInfo(file).LastWriteTime;
            }
            // MinValue marks a missing file, which places it before every real time.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Export and copying run in this order: the .jxl written by JxlHandler is itself the first
        /// file copied. Nothing is copied when free space is too small, and no error is raised in
        /// that case.
        /// </summary>
        public static async Task OutputJxl(string folderPath, string fileName, List<ScanDataEditItem> scanList)
        {
            try
            {
                var targetDir = folderPath;
                var sourceDir = Path.Combine(App.RootDir, ProjectManager.CurrentProject.Name);

                await JxlHandler.Export(scanList.Where(x => x.IsSelected).Select(x => x.DbDataObject as DbScanData), fileName);

                // Index i in sourcefiles pairs with index i in targetfiles. For example, with
                // project "P1" and file name "Exp", "P1 Files/Sde.sdb" is copied to "Exp
                // Files/Sde.sdb".
                List<string> sourcefiles = new List<string>
                {
                    fileName + ".jxl",
                    Path.Combine(ProjectManager.CurrentProject.Name + " Files", "Sde.sdb"),
                };
                List<string> targetfiles = new List<string>
                {
                    fileName + ".jxl",
                    Path.Combine(fileName + " Files", "Sde.sdb"),
                };

                foreach (var scanData in scanList.Where(x => x.IsSelected))
                {
                    var dbScanData = scanData.DbDataObject as DbScanData;
                    // FileName can hold several raw file names separated by ';', and each one gets
                    // its own pair of paths.
                    foreach (var file in dbScanData.FileName.Split(';'))
                    {
                        sourcefiles.Add(Path.Combine(ProjectManager.CurrentProject.Name + " Files", "Sde.rwi", file));
                        targetfiles.Add(Path.Combine(fileName + " Files", "Sde.rwi", file));
                    }
                    var panoramaList = Database.Select<DbPanoramaData>(WhereSelector.Gen("ScanDataId", dbScanData.Id, Comparison.EQ));
                    foreach (var pmData in panoramaList)
                    {
                        sourcefiles.Add(Path.Combine(ProjectManager.CurrentProject.Name + " Files", pmData.FileName));
                        targetfiles.Add(Path.Combine(fileName + " Files", pmData.FileName));
                    }
                }

                // Every scan-shot record is included, whether or not its scan was selected.
                var scanDataAll = Database.Select<DbScanShot>();
                foreach(var scanDataEach in scanDataAll)
                {
                    sourcefiles.Add(Path.Combine(ProjectManager.CurrentProject.Name + " Files", scanDataEach.FileName));
                    targetfiles.Add(Path.Combine(fileName + " Files", scanDataEach.FileName));
                }

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                // Uses only the first character of folderPath as the drive name, e.g. "D:\Out"
                // gives "D".
                var drive = new DriveInfo(folderPath.Substring(0, 1));

                long filesize = 0;
                // Sources that do not exist are skipped, so the total counts only files that are
                // present.
                foreach (var file in sourcefiles)
                {
                    try
                    {
                        filesize += new FileInfo(Path.Combine(sourceDir, file)).Length;
                    }
                    catch (FileNotFoundException)
                    {
                        continue;
                    }
                }

                // The comparison is strict: equal space and size copy nothing.
                if (drive.AvailableFreeSpace > filesize)
                {
                    // Also creates "<fileName> Files", which the panorama and shot targets need.
                    Directory.CreateDirectory(Path.Combine(folderPath, fileName + " Files","Sde.rwi"));
                    int i = 0;
                    // i moves on only when the source is missing or the target exists after the
                    // copy. Otherwise the same pair is copied again.
                    while (i < sourcefiles.Count)
                    {
                        if (!File.Exists(Path.Combine(sourceDir,sourcefiles[i])))
                        {
                            i++;
                            continue;
                        }
                        // Overwrite is on, so files left by an earlier export with the same name
                        // are replaced.
                        File.Copy(Path.Combine(sourceDir, sourcefiles[i]), Path.Combine(targetDir, targetfiles[i]), true);
                        if (File.Exists(Path.Combine(targetDir, targetfiles[i])))
                        {
                            i++;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
