/*
 * Exports the current project's survey data as a JXL file on a background task. Export resets the
 * shared static state and writes the header and coordinate-system records. It then turns each
 * usable stored coordinate into a key-in point and walks each scan station, emitting instrument,
 * atmosphere, setup or resection, collect, image and scan records into one JXL object before
 * writing it under the application root folder. The static lists _keyins, _instruments and
 * _measurements are shared by all helpers during one export: points are looked up only in _keyins,
 * and each entry of _measurements is paired by index with an entry of _instruments to build
 * reduction records at the end. All state is static and is reset only at the start of Export, so
 * overlapping Export calls would share and reset the same fields.
 */
using Logicross;
using Logicross.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Brimeto.Jxl;
using Brimeto.Jxl.CoordinateSystem;
using Brimeto.Jxl.Job;
using Brimeto.Jxl.TotalStation;
using Brimeto.Jxl.Types;
using Brimeto.Jxl.Vision;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Sde;


namespace ProjectSally.Common.File
{
    /// <summary>
    /// JXL出力ハンドラクラス
    /// 3次元測量データファイルの仕様に基づいて出力
    /// </summary>
    public static class JxlHandler
    {
        /// <summary>
        /// Every point record written during the current export, in creation order. FindPointRecord
        /// searches only this list, so a point added to the JXL without also being added here
        /// cannot be found. Duplicate names resolve to the earliest entry.
        /// </summary>
        static List<JXLPointRecord> _keyins;
        /// <summary>
        /// Station point for the entry of _measurements at the same index; filled only by
        /// ScanStationRecord, StationSetupRecord and ResectionRecord.
        /// </summary>
        static List<JXLPointRecord> _instruments;
        /// <summary>
        /// Measurements that receive a reduction record at the end of Export; collect measurements
        /// are written to the JXL but are not listed here.
        /// </summary>
        static List<JXLTotalStationMeasurementRecord> _measurements;
        /// <summary>
        /// Chooses the naming scheme in GetPointName; Export sets it to true before any name is
        /// generated.
        /// </summary>
        static bool _isNameMode;

        /// <summary>
        /// Camera names recognised by GetCameraConstant; Overview also decides the lens-model
        /// fallback for panorama images.
        /// </summary>
        private const string Overview = "Overview";
        private const string Primary = "Primary";
        private const string Tele = "Tele";

        /// <summary>
        /// Numbering for placeholder station and backsight names in ScanStationRecord; reset to 1
        /// per export and raised by one per placeholder station.
        /// </summary>
        static int _freeIndex = 1;
        /// <summary>
        /// Export base name, used for the output file name and as the prefix of every image and
        /// scan path written into records.
        /// </summary>
        static string _fileName = "";
        /// <summary>
        /// Maps coordinate Id to its generated NoName_n label, so repeated lookups of one unnamed
        /// coordinate return the same label within an export.
        /// </summary>
        static Dictionary<int, string> _nonameDict = new Dictionary<int, string>();

        /// <summary>
        /// JXLファイルを出力
        /// </summary>
        /// <param name="enableScanData">取込み済みデータ</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns></returns>
        public static async Task Export(IEnumerable<DbScanData> enableScanData, string fileName = "")
        {
            // All record building and the file write run on a thread-pool thread; the awaited task
            // finishes only after the write has returned.
            await Task.Run(() =>
            {
                // State left from a previous export is reset before any point is named, because
                // KeyinRecord names points right away and the NoName counter depends on an empty
                // dictionary.
                _isNameMode = true;
                _fileName = fileName;
                _nonameDict.Clear();
                // With no file name given, the project name is used: for project P the file
                // becomes RootDir\P\P.jxl and image paths start with "P Files\".
                if (string.IsNullOrEmpty(_fileName))
                {
                    _fileName = ProjectManager.CurrentProject.Name;
                }

                // _keyins must exist before KeyinRecord runs. Key-in points must be written before
                // any station so that station and backsight lookups find real coordinates instead
                // of adding zero-valued points.
                _freeIndex = 1;
                _keyins = new List<JXLPointRecord>();
                CreateDirectory(System.IO.Path.Combine(SiteMeasure.App.RootDir, ProjectManager.CurrentProject.Name));
                JXL jxl = InitialJXL();
                KeyinRecord(jxl);

                // Created after the key-in pass because only the station methods fill these two
                // lists.
                _instruments = new List<JXLPointRecord>();
                _measurements = new List<JXLTotalStationMeasurementRecord>();

                Database.Select<DbScanStation>();
                // The output for each station depends on three things: whether it has collect
                // observations, whether any of its scans were selected by the caller, and whether
                // both its instrument and backsight coordinates are set.
                foreach (DbScanStation station in Database.Select<DbScanStation>())
                {
                    // Tracks whether the setup was already written for this station, so the
                    // branches below do not write it a second time.
                    var isStationRecordCalled = false;
                    WhereSelector ws = WhereSelector.Gen("ScanStationId", station.Id, Comparison.Equal);
                    // Collect measurements need a station setup ahead of them, so StationRecord
                    // always precedes CollectRecord.
                    if (Database.Count<DbScanCollect>(ws) > 0)
                    {
                        StationRecord(jxl, station);
                        CollectRecord(jxl, station);
                        isStationRecordCalled = true;
                    }

                    // Only scans of this station whose Id also appears in enableScanData are
                    // exported. Matching is by Id, so separate object instances of the same row
                    // still match.
                    IEnumerable<DbScanData> scans = Database.Select<DbScanData>(ws);
                    List<DbScanData> enableScans = new List<DbScanData>();
                    foreach (DbScanData scan in scans)
                    {
                        if (enableScanData.Count(x => x.Id == scan.Id) > 0)
                        {
                            enableScans.Add(scan);
                        }
                    }
                    if (enableScans.Count() > 0)
                    {
                        // With either coordinate unset, a numbered placeholder setup from
                        // ScanStationRecord carries the scans. Otherwise the real setup is reused,
                        // or written once, before them.
                        if (station.InstCoordId == 0 || station.BSCoordId == 0)
                        {
                            // FS未測量またはBS未測量の場合はフリーステーションとして出力しない
                            ScanStationRecord(jxl, station);
                            ScanRecord(jxl, enableScans);
                        }
                        else
                        {
                            if (!isStationRecordCalled)
                            {
                                StationRecord(jxl, station);
                            }
                            ScanRecord(jxl, enableScans);
                        }
                    }
                    else
                    {
                        // A station with both coordinates but no collects and no selected scans
                        // still gets its setup, so its backsight or resection observations appear
                        // without scan data.
                        if (station.InstCoordId != 0 && station.BSCoordId != 0 && !isStationRecordCalled)
                        {
                            StationRecord(jxl, station);
                        }
                    }
                }

                var tzRecord = new JXLTimeZoneRecord()
                {
                    HoursToUTC = -9.0,
                    Name = "東京（標準時）",
                };
                jxl.Add(tzRecord);

                // _measurements and _instruments are read by the same index, so every method that
                // adds a measurement to _measurements must first add exactly one point to
                // _instruments. If an extra instrument point is added, later measurements are
                // paired with the wrong station coordinates.
                for (var i = 0; i < _measurements.Count; i++)
                {
                    // Key-in points give the station coordinates for the grid record. Placeholder
                    // stations from ScanStationRecord carry NaN coordinates, so their grid values
                    // are NaN too. A paired point of any other type yields a grid record holding
                    // only the name.
                    var k = _instruments[i] as JXLPointKeyinRecord;
                    if (k != null)
                    {
                        jxl.AddReductionsRecord(_measurements[i], new JXLPointGridRecord()
                        {
                            Name = _measurements[i].Name,
                            Northing = k.Northing,
                            Easting = k.Easting,
                            Elevation = k.Elevation,
                        });
                    }
                    else
                    {
                        jxl.AddReductionsRecord(_measurements[i], new JXLPointGridRecord() { Name = _measurements[i].Name });
                    }
                }

                // Written into the project folder that CreateDirectory prepared at the start,
                // joined with a backslash separator.
                jxl.Write(System.IO.Path.Combine(SiteMeasure.App.RootDir, ProjectManager.CurrentProject.Name) + @"\" + _fileName + ".jxl");
            });

            // Adds a fixed one-second wait after the background work before the returned task
            // completes.
            await Task.Delay(1000);
        }

        /// <summary>
        /// Creates the folder when it does not exist and clears the read-only attribute on the new
        /// folder only; an existing folder is left untouched.
        /// </summary>
        private static void CreateDirectory(string directoryPath)
        {
            if (!System.IO.Directory.Exists(directoryPath))
            {
                System.IO.Directory.CreateDirectory(directoryPath);
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(directoryPath);
                di.Attributes = di.Attributes & ~System.IO.FileAttributes.ReadOnly;
            }
        }

        /// <summary>
        /// Builds the JXL object and writes the header records in a fixed order: units, feature
        /// coding, corrections with sea-level correction off and horizontal distances, then a
        /// scale-only coordinate system with scale 1.0 and no datum, job properties, linked and
        /// active map files, and the time zone.
        /// </summary>
        private static JXL InitialJXL()
        {
            // The version text in the header comes from the running assembly's version number.
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString() ?? "";
            JXL jxl = new JXL($"SiteMeasure", version);

            //ユニット
            JXLUnitsRecord units = new JXLUnitsRecord();
            jxl.Add(units);
            //地物記号
            JXLFeatureCodingRecord fc = new JXLFeatureCodingRecord();
            jxl.Add(fc);
            //補正
            JXLCorrectionsRecord crec = new JXLCorrectionsRecord { ApplySeaLevelCorrection = false, Distances = DistanceDisplayType.Horizontal };
            jxl.Add(crec);
            //座標系
            JXLEllipsoidRecord ellipsoid = new JXLEllipsoidRecord();
            JXLScaleOnlyProjectionRecord projection = new JXLScaleOnlyProjectionRecord { Scale = 1.0 };
            JXLNoDatumRecord datum = new JXLNoDatumRecord();
            JXLHorizontalAdjustmentRecord horiz = new JXLHorizontalAdjustmentRecord();
            JXLVerticalAdjustmentRecord vert = new JXLVerticalAdjustmentRecord();
            JXLCoordinateSystemRecord coordsys = new JXLCoordinateSystemRecord { SystemName = "", ZoneName = "", DatumName = "" };
            jxl.AddCoordinateSystem(ellipsoid, projection, datum, horiz, vert, coordsys);
            //プロジェクトプロパティー
            jxl.Add(new JXLJobPropertiesRecord());
            jxl.Add(new JXLLinkedFilesRecord());
            jxl.Add(new JXLActiveMapFilesRecord());
            //タイムゾーンレコード
            jxl.Add(new JXLTimeZoneRecord()
            {
                HoursToUTC = -9.0,
                Name = "東京（標準時）",
            });

            return jxl;
        }

        /// <summary>
        /// Writes one key-in point for each stored coordinate that has non-empty X and Y and no
        /// deleted X, Y or Z, and records each one in _keyins for later lookup. X is written as
        /// northing and Y as easting. This is the first naming pass, so unnamed coordinates get
        /// their NoName numbers in the order the database returns them.
        /// </summary>
        private static void KeyinRecord(JXL jxl)
        {
            foreach (var coord in Database.Select<DbCoordinateExt>().Where(x => !x.X.IsEmpty() && !x.Y.IsEmpty() && !x.X.IsDeleted() && !x.Y.IsDeleted() && !x.Z.IsDeleted()))
            {
                var rec = new JXLPointKeyinRecord()
                {
                    Name = GetPointName(coord),
                    Northing = coord.X,
                    Easting = coord.Y,
                    Elevation = coord.Z,
                };
                jxl.Add(rec);
                _keyins.Add(rec);
            }
        }

        /// <summary>
        /// Returns the first point in _keyins that matches the predicate, or null when none does.
        /// </summary>
        private static JXLPointRecord FindPointRecord(JXL jxl, Func<JXLPointRecord, bool> @delegate)
        {
            return _keyins.FirstOrDefault(@delegate);

        }

        /// <summary>
        /// Adds a point with all three coordinates set to defValue, both to the JXL and to _keyins
        /// so that later lookups see it. Callers pass 0 for stored points skipped by the key-in
        /// pass and NaN for placeholder stations.
        /// </summary>
        private static void AddPointKeyinRecord(JXL jxl, string pointName, double defValue)
        {
            var rec = new JXLPointKeyinRecord()
            {
                Name = pointName,
                Northing = defValue,
                Easting = defValue,
                Elevation = defValue,
            };
            jxl.Add(rec);
            _keyins.Add(rec);
        }

        /// <summary>
        /// The source point is resolved from _keyins at this moment, so it must already be there;
        /// if no point has sourcePointName, SourcePoint is null. The new record also goes into
        /// _keyins, so a later lookup of pointName finds it.
        /// </summary>
        private static void JXLPointAzimuthOnlyRecord(JXL jxl, string pointName, string sourcePointName)
        {
            var rec = new JXLPointAzimuthOnlyRecord()
            {
                Name = pointName,
                SourcePoint = FindPointRecord(jxl, x => x.Name == sourcePointName)
            };
            jxl.Add(rec);
            _keyins.Add(rec);
        }

        /// <summary>
        /// Writes a tilt-compensator status record and then an instrument record built from the
        /// station's model, serial and firmware. It returns the instrument record for the station
        /// record to reference. A substring test on the model string picks one of two instrument
        /// type names.
        /// </summary>
        private static JXLInstrumentRecord InstrumentRecord(JXL jxl, DbScanStation table)
        {
            jxl.Add(new JXLTiltCompensatorStatusRecord { Enabled = table.IsEnabledCompensator() });

            //器械レコード
            var instRec = new JXLInstrumentRecord
            {
                Type = table.Model.Contains("SX12") ? "BrimetoSX12" : "BrimetoSX10",
                RefractiveIndex = Logicross.TotalStation.Calc.CorrectionCalc.RefractiveIndex,
                CarrierWavelength = Logicross.TotalStation.Calc.CorrectionCalc.CarrierWaveLength,
                HorizontalAnglePrecision = (1.34722e-9).ToRadians(),
                VerticalAnglePrecision = (1.34722e-9).ToRadians(),
                EDMPrecision = 1e-3,
                EDMppm = 1.5,
                Model = table.Model,
                Serial = table.Serial,
                FirmwareVersion = table.Firmware,
                InstrumentAppliedHorizontalCollimation = double.NaN,
                InstrumentAppliedVerticalCollimation = double.NaN,
                TrunionAxisTiltCorrection = 0.0,
                InstrumentAppliedAutolockHorizontalCollimation = 0.0,
                InstrumentAppliedAutolockVerticalCollimation = 0.0,
                InstrumentAppliedEDMConstant = 0.0,
                AtmosphericCorrectionCoefficient = double.NaN,
            };
            jxl.Add(instRec);
            return instRec;
        }

        /// <summary>
        /// Writes an atmosphere record from the registered correction settings, with curvature and
        /// refraction application turned off. Each call writes a new record, so each station setup
        /// references its own.
        /// </summary>
        private static JXLAtmosphereRecord AtmosphereRecord(JXL jxl)
        {
            //大気補正レコード
            var atmRec = new JXLAtmosphereRecord
            {
                Pressure = ProjectManager.GetContainer<RegCorr>().Pressure,
                Temperature = ProjectManager.GetContainer<RegCorr>().Temperature,
                PPM = Logicross.TotalStation.Calc.CorrectionCalc.CalcPPM(),
                ApplyEarthCurvature = false,
                ApplyRefraction = false,
                RefractionCoefficient = ProjectManager.GetContainer<RegCorr>().CurvatureConstant,
                PressureReadFromInstrument = false,
                ApplyPPMToRawDistances = false,
            };
            jxl.Add(atmRec);
            return atmRec;
        }

        /// <summary>
        /// Writes fresh instrument and atmosphere records and then picks the setup form. A station
        /// with no resection rows gets a known-station setup from its stored instrument and
        /// backsight coordinates; otherwise it gets a resection setup.
        /// </summary>
        private static void StationRecord(JXL jxl, DbScanStation table)
        {
            var inst = InstrumentRecord(jxl, table);
            var atmos = AtmosphereRecord(jxl);
            if (Database.Count<DbScanResection>(WhereSelector.Gen("ScanStationId", table.Id, Comparison.Equal)) == 0)
            {
                // FreeStation
                StationSetupRecord(jxl, table, inst, atmos);
            }
            else
            {
                // Resection.
                ResectionRecord(jxl, table, inst, atmos);

            }
        }

        /// <summary>
        /// Writes a placeholder setup for a station that lacks its instrument or backsight
        /// coordinate. With _freeIndex at 1, the station point is Station0001 with NaN coordinates
        /// and the backsight is BackSight0001, an azimuth-only point based on that station. The
        /// backsight measurement has HA 0 and prism constant 0. Exactly one point goes to
        /// _instruments and one measurement to _measurements, which keeps the index pairing used at
        /// the end of Export.
        /// </summary>
        private static void ScanStationRecord(JXL jxl, DbScanStation table)
        {
            var inst = InstrumentRecord(jxl, table);
            var atmos = AtmosphereRecord(jxl);

            string instPntName = $"Station{_freeIndex:0000}";
            // If _keyins already holds a point with this name, for example a stored coordinate
            // named Station0001, that point serves as the station instead of a NaN placeholder.
            if (FindPointRecord(jxl, x => x.Name == instPntName) == null)
            {
                AddPointKeyinRecord(jxl, instPntName, double.NaN);
            }
            var instscan = FindPointRecord(jxl, x => x.Name == instPntName);
            if (instscan != null)
            {
                _instruments.Add(instscan);
            }
            // スキャンステーションレコード
            var scanstranRec = new JXLScanStation
            {
                InstrumentRecord = inst,
                AtmosphereRecord = atmos,
                StationName = instPntName,
                StationHeight = 0.0,
                NumberOfMeasurements = 1,
                NumberOfPoints = 1,
                FixScale = false,
                ScaleFactor = ProjectManager.GetContainer<RegCorr>().ScaleFactor
            };
            jxl.Add(scanstranRec);

            string bsPntName = $"BackSight{_freeIndex:0000}";
            // The backsight point is created only when no point with that name exists yet, and its
            // source is the station point resolved just above.
            if (FindPointRecord(jxl, x => x.Name == bsPntName) == null)
            {
                JXLPointAzimuthOnlyRecord(jxl, bsPntName, instPntName);
            }

            var backsiteRec = new JXLBackBearingRecord()
            {
                BacksightName = bsPntName,
                Orientation =
                {
                    HorizontalCircleOrientatedFace1 = 0,
                    OrientationOffset = 0,
                    OrientationStdDev = double.NaN
                }
            };
            jxl.Add(backsiteRec);

            var targetRec = new JXLTargetRecord() { Type = PrismType.One396MiniPrism, PrismConstant = 0 };
            jxl.Add(targetRec);

            //観測レコード
            var mrec = new JXLTotalStationMeasurementRecord()
            {
                Name = bsPntName,
                Target = targetRec,
                BackSight = true,
                HA = 0
            };
            jxl.Add(mrec);
            _measurements.Add(mrec);



            //残差
            var residRec = new JXLStationResidualsRecord();
            residRec.AddResdiuals(mrec, 2, 0, 0, 0, 0, 0, 0);
            jxl.Add(residRec);

            // Raised only after both names have been used, so the next placeholder station gets
            // the following number.
            _freeIndex++;
        }

        /// <summary>
        /// フリーステーションレコード
        /// </summary>
        private static void StationSetupRecord(JXL jxl, DbScanStation table, JXLInstrumentRecord ir, JXLAtmosphereRecord ar)
        {
            // 標定点
            var coord = Database.Select<DbCoordinateExt>(WhereSelector.Gen("Id", table.InstCoordId, Logicross.Database.Comparison.Equal)).FirstOrDefault();
            // InstCoordId and BSCoordId must match stored coordinates, because a row that is not
            // found leaves coord or b null before it is named. A coordinate skipped by the key-in
            // pass is added at 0,0,0 so the station name resolves to a point.
            string instPntName = GetPointName(coord);
            if (FindPointRecord(jxl, x => x.Name == instPntName) == null)
            {
                AddPointKeyinRecord(jxl, instPntName, 0);
            }
            // pp is always found once the step above has run, so exactly one instrument entry is
            // pushed for the single backsight measurement written below.
            var pp = FindPointRecord(jxl, x => x.Name == instPntName);
            if (pp != null)
            {
                _instruments.Add(pp);
            }
            //フリーステーションレコード
            var rec = new JXLKnownStationRecord
            {
                InstrumentRecord = ir,
                AtmosphereRecord = ar,
                StationName = instPntName,
                StationHeight = table.GetTrueHeight(),
                MeasuredHeight = table.Hi,
                HeightMeasurement = table.IsBottomNotch() ? HeightMeasurementType.Slope : HeightMeasurementType.Vertical,
                NumberOfMeasurements = 1,
                NumberOfPoints = 1,
                FixScale = ProjectManager.GetContainer<RegCorr>().Scale,
                ScaleFactor = ProjectManager.GetContainer<RegCorr>().ScaleFactor,
            };
            jxl.Add(rec);

            // 後視点
            var b = Database.Select<DbCoordinateExt>(WhereSelector.Gen("Id", table.BSCoordId, Logicross.Database.Comparison.Equal)).FirstOrDefault();
            string bsPntName = GetPointName(b);
            if (FindPointRecord(jxl, x => x.Name == bsPntName) == null)
            {
                AddPointKeyinRecord(jxl, bsPntName, 0);
            }

            // The orientation starts from the grid direction dp from the station point, taken at
            // height Hi, to the backsight point. stda = dp - BSAngle and f1a = dp - stda, so f1a
            // equals BSAngle up to rounding. For example, dp 1.2 and BSAngle 0.5 give offset 0.7
            // and a face-1 reading of 0.5.
            var pc = coord.GetPoint(table.Hi);
            var p = b.GetPoint(0);
            var n = table.BSAngle;
            var dp = Logicross.TotalStation.Calc.BasicCalc.DirectionAngle(pc, p);
            var stda = dp - n;
            var f1a = (dp - stda);

            var backsiteRec = new JXLBackBearingRecord()
            {
                BacksightName = bsPntName,
                Orientation =
                {
                    HorizontalCircleOrientatedFace1 = f1a,
                    OrientationOffset = stda,
                    OrientationStdDev = double.NaN
                }
            };
            jxl.Add(backsiteRec);

            // The prism constant comes from the registered instrument settings, prism or non-prism
            // depending on IsPrism, negated and divided by 1000: a setting of 30 becomes -0.03.
            var targetRec = new JXLTargetRecord() { Type = PrismType.One396MiniPrism, PrismConstant = ProjectManager.GetContainer<RegInst>().IsPrism ? -ProjectManager.GetContainer<RegInst>().PrismConst / 1000 : -ProjectManager.GetContainer<RegInst>().NonPrismConst / 1000 };
            jxl.Add(targetRec);

            var mrec = new JXLTotalStationMeasurementRecord()
            {
                Name = bsPntName,
                Target = targetRec,
                BackSight = true,
                HA = f1a
            };
            jxl.Add(mrec);
            _measurements.Add(mrec);

            var residRec = new JXLStationResidualsRecord();
            residRec.AddResdiuals(mrec, 2, 0, 0, 0, 0, 0, 0);
            jxl.Add(residRec);

            // Only the first station-setup shot of this station, if any, is attached as an image
            // to the backsight measurement.
            WhereSelector ws = WhereSelector.Gen("ScanStationId", table.Id, Comparison.Equal);
            ws.And("ShotType", ShotType.StationSetup, Comparison.Equal);
            DbScanShot scan = Database.SelectFirst<DbScanShot>(ws);
            if (scan != null)
            {
                // Image paths are relative to the export, so shot file s.jpg in export P becomes
                // "P Files\s.jpg". Zero width or height fields fall back to 2592 and 1944, and
                // stored values are cast to uint, so they are expected to be non-negative.
                var cameraRec = CreateCameraRecord(jxl, scan, scan.Camera);
                var imageRec = new JXLImageFromPointRecord
                {
                    Camera = cameraRec,
                    PointRecord = mrec,
                    FileName = string.Empty,
                    FileNameModified = _fileName + @" Files\" + scan.FileName,
                    Width = (uint)(scan.Width == 0 ? 2592 : scan.Width),
                    Height = (uint)(scan.Height == 0 ? 1944 : scan.Height),
                    SourceX = (uint)scan.SourceX,
                    SourceY = (uint)scan.SourceY,
                    SourceWidth = (uint)(scan.SourceWidth == 0 ? 2592 : scan.SourceWidth),
                    SourceHeight = (uint)(scan.SourceHeight == 0 ? 1944 : scan.SourceHeight),
                    ImageType = ImageType.CameraFull,
                    Rotated180 = scan.IsFlip,
                    TelescopeOffset =
                    {
                        X = scan.TeleOffsetX,
                        Y = scan.TeleOffsetY,
                        Z = scan.TeleOffsetZ,
                    },
                    TelescopeAngle =
                    {
                        XX = scan.XX,
                        YY = scan.YY,
                        ZZ = scan.ZZ,
                    },
                };
                jxl.Add(imageRec);
            }
        }

        /// <summary>
        /// 後方交会法レコード
        /// </summary>
        private static void ResectionRecord(JXL jxl, DbScanStation table, JXLInstrumentRecord ir, JXLAtmosphereRecord ar)
        {
            //後方交会レコード
            var resection = Database.Select<DbScanResection>(WhereSelector.Gen("ScanStationId", table.Id, Logicross.Database.Comparison.Equal)).FirstOrDefault();
            // With no resection row or no measurements, the method returns before writing a setup.
            // No measurement is pushed, so the _instruments pairing stays intact. The instrument
            // and atmosphere records already written by StationRecord remain in the output.
            if (resection == null)
            {
                return;
            }

            var measurement = Database.Select<DbScanResectionMeasurement>(WhereSelector.Gen("ScanResectionId", resection.Id, Logicross.Database.Comparison.Equal));
            if (measurement == null || !measurement.Any())
            {
                return;
            }

            // 標定点
            var coord = Database.Select<DbCoordinateExt>(WhereSelector.Gen("Id", resection.PointId, Logicross.Database.Comparison.Equal)).FirstOrDefault();
            // The resected station point comes from the resection's PointId. If the key-in pass
            // skipped that coordinate, it is added at 0,0,0.
            string instPntName = GetPointName(coord);
            if (FindPointRecord(jxl, x => x.Name == instPntName) == null)
            {
                AddPointKeyinRecord(jxl, instPntName, 0);
            }

            //フリーステーションレコード
            var rec = new JXLFreeStationSinglePointAdjustmentRecord()
            {
                InstrumentRecord = ir,
                AtmosphereRecord = ar,
                StationName = instPntName,
                StationHeight = table.IsBottomNotch()
                    ? DbScanStation.CalcTrueHeight(resection.InstrumentHeight)
                    : resection.InstrumentHeight,
                MeasuredHeight = resection.InstrumentHeight,
                HeightMeasurement = table.IsBottomNotch() ? HeightMeasurementType.Slope : HeightMeasurementType.Vertical,
                NumberOfMeasurements = measurement.Count(),
                NumberOfPoints = measurement.Count(),
                FixScale = ProjectManager.GetContainer<RegCorr>().Scale,
                ScaleFactor = ProjectManager.GetContainer<RegCorr>().ScaleFactor,
            };
            // A bottom-notch station converts the measured instrument height with CalcTrueHeight
            // and marks it as a slope measurement; otherwise the measured height is written
            // unchanged. Both counts equal the number of resection measurements.
            jxl.Add(rec);

            // 後視点
            var b = Database.Select<DbCoordinateExt>(WhereSelector.Gen("Id", measurement.First().PointId, Logicross.Database.Comparison.Equal)).FirstOrDefault();
            // The backsight is the point of the first resection measurement, and the orientation
            // below uses the same formula as StationSetupRecord.
            string bsPntName = GetPointName(b);
            if (FindPointRecord(jxl, x => x.Name == bsPntName) == null)
            {
                AddPointKeyinRecord(jxl, bsPntName, 0);
            }

            var pc = coord.GetPoint(table.Hi);
            var p = b.GetPoint(0);
            var n = table.BSAngle;
            var dp = Logicross.TotalStation.Calc.BasicCalc.DirectionAngle(pc, p);
            var stda = dp - n;
            var f1a = (dp - stda);

            var backsiteRec = new JXLBackBearingRecord()
            {
                BacksightName = bsPntName,
                Orientation =
                {
                    HorizontalCircleOrientatedFace1 = f1a,
                    OrientationOffset = stda,
                    OrientationStdDev = double.NaN
                }
            };
            jxl.Add(backsiteRec);

            //ターゲット
            var tgts = new List<JXLTotalStationMeasurementRecord>();
            // tgts collects this station's measurements for the residual record written after the
            // loop; ap holds the angle offset shared by all of them.
            var ap = 0.0;
            foreach (var m in measurement)
            {
                //交会点
                var inspt = FindPointRecord(jxl, x => x.Name == instPntName);
                // The station point always exists here, since it was added above if needed.
                // Pushing it once per measurement matches the single push to _measurements further
                // down.
                if (inspt != null)
                {
                    _instruments.Add(inspt);
                }
                // The prism constant is negated for the target and added to the raw slope
                // distance: with a constant of 0.03, SD 50.00 is written as 50.03.
                var targetRec = new JXLTargetRecord()
                {
                    Type = m.IsPrismTarget ? PrismType.One396MiniPrism : PrismType.None,
                    PrismConstant = -m.PrismConstant,
                    TargetHeight = m.TargetHeight,
                };
                jxl.Add(targetRec);

                //観測レコード
                var pp = Database.Select<DbCoordinateExt>(WhereSelector.Gen("Id", m.PointId, Logicross.Database.Comparison.Equal)).FirstOrDefault();
                // pp must match a stored coordinate; its Id also selects the shots attached below.
                string measurePointName = GetPointName(pp);
                if (tgts.Count == 0)
                {
                    //最初のターゲットの時にのみ求められる
                    ap = Logicross.Calc.AngUtil.Normalize(m.HorizontalAngle - table.BSAngle);
                }

                // Every measured HA is shifted by ap so that the first target reads BSAngle. With
                // BSAngle 0.5 and a first HA of 2.0, ap is 1.5; the first target then reads 0.5
                // and a target at HA 3.0 reads 1.5, both before normalization.
                var ha = ((m.HorizontalAngle - ap));
                ha = Logicross.Calc.AngUtil.Normalize(ha);
                var mrec = new JXLTotalStationMeasurementRecord()
                {
                    Name = measurePointName,
                    Target = targetRec,
                    Northing = pp.X,
                    Easting = pp.Y,
                    Elevation = pp.Z,
                    BackSight = true,
                    HA = ha,
                    VA = m.VerticalAngle,
                    SD = m.SlopeDistance + m.PrismConstant,
                };
                // Each measurement goes to the JXL, to tgts for residuals and to _measurements for
                // the reduction pass.
                jxl.Add(mrec);
                tgts.Add(mrec);
                _measurements.Add(mrec);

                WhereSelector ws = WhereSelector.Gen("ScanStationId", table.Id, Comparison.Equal);
                ws.And("ShotType", ShotType.Resection, Comparison.Equal);
                ws.And("PointId", pp.Id, Comparison.Equal);
                // Every resection shot for this station and measured point becomes an image tied
                // to this measurement.
                IEnumerable<DbScanShot> scanShots = Database.Select<DbScanShot>(ws);
                foreach(var scan in scanShots)
                {
                    var cameraRec = CreateCameraRecord(jxl, scan, scan.Camera);
                    var imageRec = new JXLImageFromPointRecord
                    {
                        Camera = cameraRec,
                        PointRecord = mrec,
                        FileName = string.Empty,
                        FileNameModified = _fileName + @" Files\" + scan.FileName,
                        Width = (uint)(scan.Width == 0 ? 2592 : scan.Width),
                        Height = (uint)(scan.Height == 0 ? 1944 : scan.Height),
                        SourceX = (uint)scan.SourceX,
                        SourceY = (uint)scan.SourceY,
                        SourceWidth = (uint)(scan.SourceWidth == 0 ? 2592 : scan.SourceWidth),
                        SourceHeight = (uint)(scan.SourceHeight == 0 ? 1944 : scan.SourceHeight),
                        ImageType = ImageType.CameraFull,
                        Rotated180 = scan.IsFlip,
                        TelescopeOffset =
                        {
                            X = scan.TeleOffsetX,
                            Y = scan.TeleOffsetY,
                            Z = scan.TeleOffsetZ,
                        },
                        TelescopeAngle =
                        {
                            XX = scan.XX,
                            YY = scan.YY,
                            ZZ = scan.ZZ,
                        },
                    };
                    jxl.Add(imageRec);
                }
            }

            //交会レコード
            var initial = new JXLPointResectionRecord()
            {
                Name = instPntName,
                Northing = coord.X,
                Easting = coord.Y,
                Elevation = coord.Z,
            };
            // The resection point record repeats the station point's stored coordinates and is
            // written after all measurements and images.
            jxl.Add(initial);

            //残差
            var residRec = new JXLStationResidualsRecord();
            // One residual entry per resection measurement, in measurement order.
            foreach (var t in tgts)
            {
                residRec.AddResdiuals(t, 3, 0, 0, 0, 0, 0, 0);
            }
            jxl.Add(residRec);
        }

        /// <summary>
        /// コレクトレコードを変換する
        /// </summary>
        private static void CollectRecord(JXL jxl, DbScanStation table)
        {
            // Each collect observation of the station becomes a target, a non-backsight
            // measurement and its images. These measurements are not added to _measurements, so
            // they get no reduction record and need no _instruments entry. A prism constant of 30
            // gives target constant -0.03 and adds 0.03 to the slope distance.
            foreach (DbScanCollect collect in Database.Select<DbScanCollect>(WhereSelector.Gen("ScanStationId", table.Id, Comparison.Equal)))
            {
                var targetRec = new JXLTargetRecord()
                {
                    Type = collect.IsPrismTarget ? PrismType.One396MiniPrism : PrismType.None,
                    PrismConstant = -collect.PrismConstant / 1000,
                    TargetHeight = collect.TargetHeight,
                };
                jxl.Add(targetRec);

                //観測レコード
                var pp = Database.SelectFirst<DbCoordinateExt>(WhereSelector.Gen("Id", collect.PointId, Comparison.Equal));
                string measurePointName = GetPointName(pp);
                if (FindPointRecord(jxl, x => x.Name == measurePointName) == null)
                {
                    AddPointKeyinRecord(jxl, measurePointName, 0);
                }
                var mrec = new JXLTotalStationMeasurementRecord()
                {
                    Name = measurePointName,
                    Target = targetRec,
                    BackSight = false,
                    HA = collect.HorizontalAngle,
                    VA = collect.VerticalAngle,
                    SD = collect.SlopeDistance + collect.PrismConstant / 1000,
                    Northing = pp.X,
                    Easting = pp.Y,
                    Elevation = pp.Z,
                };
                jxl.Add(mrec);

                //画像レコード
                WhereSelector ws = WhereSelector.Gen("ScanStationId", table.Id, Comparison.Equal);
                ws.And("ShotType", ShotType.Collect, Comparison.Equal);
                ws.And("PointId", pp.Id, Comparison.Equal);
                IEnumerable<DbScanShot> scanShots = Database.Select<DbScanShot>(ws);
                foreach (var scan in scanShots)
                {
                    var cameraRec = CreateCameraRecord(jxl, scan, scan.Camera);
                    var imageRec = new JXLImageFromPointRecord
                    {
                        Camera = cameraRec,
                        PointRecord = mrec,
                        FileName = string.Empty,
                        FileNameModified = _fileName + @" Files\" + scan.FileName,
                        Width = (uint)(scan.Width == 0 ? 2592 : scan.Width),
                        Height = (uint)(scan.Height == 0 ? 1944 : scan.Height),
                        SourceX = (uint)scan.SourceX,
                        SourceY = (uint)scan.SourceY,
                        SourceWidth = (uint)(scan.SourceWidth == 0 ? 2592 : scan.SourceWidth),
                        SourceHeight = (uint)(scan.SourceHeight == 0 ? 1944 : scan.SourceHeight),
                        ImageType = ImageType.CameraFull,
                        Rotated180 = scan.IsFlip,
                        TelescopeOffset =
                        {
                            X = scan.TeleOffsetX,
                            Y = scan.TeleOffsetY,
                            Z = scan.TeleOffsetZ,
                        },
                        TelescopeAngle =
                        {
                            XX = scan.XX,
                            YY = scan.YY,
                            ZZ = scan.ZZ,
                        },
                    };
                    jxl.Add(imageRec);
                }
            }
        }

        /// <summary>
        /// スキャンデータ処理
        /// </summary>
        private static void ScanRecord(JXL jxl, List<DbScanData> scans)
        {
            // For each selected scan, one scanning record is built per listed file. It is written
            // either alone or after a camera, a panorama and the panorama images.
            foreach (var data in scans)
            {
                //スキャナー自体の画像
                List<JXLScanningRecord> scanRecords = new List<JXLScanningRecord>();
                // FileName holds file names separated by semicolons. Empty parts are dropped, so
                // "a;;b" yields two records and an empty string yields none.
                foreach (var fileName in data.FileName.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The point count is read from the scan file inside the Sde.rwi folder and
                    // narrowed to int for the record.
                    long nScanPoint = SdeManager.GetScanPointsCount(@"/Sde.rwi/" + fileName);
                    // Both angular steps take the same value derived from Density: a Density of
                    // 0.002 gives 0.05729577951308 × 2 = 0.11459155902616 before ToRadians.
                    var scanRecord = new JXLScanningRecord
                    {
                        ScanType = (ScanType)data.FrameType,
                        FileName = _fileName + @" Files\Sde.rwi\" + fileName,
                        NumberOfPoints = (int)nScanPoint,
                        HorizontalStep = (0.05729577951308 * (data.Density / 0.001)).ToRadians(),       //データセットリストの密度
                        VerticalStep = (0.05729577951308 * (data.Density / 0.001)).ToRadians(),           //データセットリストの密度
                        Note = data.ProgramVersion,
                    };
                    scanRecords.Add(scanRecord);
                }

                //スキャナーに付加された画像
                IEnumerable<DbPanoramaData> panoramaDatas = Database.Select<DbPanoramaData>(WhereSelector.Gen("ScanDataId", data.Id, Comparison.Equal)).Where(x => x.FileName.StartsWith(data.PanoramaCamera));

                // Only panorama images whose file name starts with the scan's PanoramaCamera name
                // are attached.
                if (panoramaDatas.Count() > 0)
                {
                    //撮影済みの画像リストがある場合は、スキャンデータに撮影済み画像のカメラ情報、画像情報を追加して出力する
                    foreach (var scanRecord in scanRecords)
                    {
                        // A new camera and panorama are written before the first image of each
                        // scanning record. Every file of a multi-file scan therefore gets its own
                        // camera, panorama and copies of the image records.
                        int id = 0;
                        bool panoramaCreated = false;
                        JXLCameraRecord2 camera = null;
                        JXLPanoramaRecord panorama = null;
                        foreach (DbPanoramaData dbImage in panoramaDatas)
                        {
                            if (!panoramaCreated)
                            {
                                // カメラの情報をパノラマ撮影ごとに作成する。
                                camera = CreateCameraRecord(jxl, dbImage, data.PanoramaCamera);
                                // The panorama ScanID is derived from the camera record Id: Id 10
                                // with 5 images gives 17, which is written as 00000011 in eight
                                // hex digits.
                                id = camera.Id + panoramaDatas.Count() + 2;

                                panorama = new JXLPanoramaRecord
                                {
                                    FrameType = (ScanType)data.FrameType,
                                    ScanID = string.Format("{0:X8}", id),
                                    AtDistance = data.AtDistance,
                                    Overlap = data.Overlap.ToString(),
                                    Resolution = "0",
                                    FixedExposure = data.FixedExposure,
                                    NumberOfImages = panoramaDatas.Count(),
                                };
                                jxl.Add(panorama);
                                panoramaCreated = true;
                            }

                            var imageRec = new JXLImageFromPanoramaRecord
                            {
                                Camera = camera,
                                PanoramaItem = panorama,
                                FileName = _fileName + @" Files\" + dbImage.FileName,
                                FileNameModified = string.Empty,
                                HorizontalAngle = dbImage.HorizontalAngle,
                                VerticalAngle = dbImage.VerticalAngle,
                                Width = (uint)(dbImage.Width == 0 ? 2592 : dbImage.Width),
                                Height = (uint)(dbImage.Height == 0 ? 1944 : dbImage.Height),
                                SourceX = (uint)dbImage.SourceX,
                                SourceY = (uint)dbImage.SourceY,
                                SourceWidth = (uint)(dbImage.SourceWidth == 0 ? 2592 : dbImage.SourceWidth),
                                SourceHeight = (uint)(dbImage.SourceHeight == 0 ? 1944 : dbImage.SourceHeight),
                                ImageType = ImageType.CameraFull,
                                Rotated180 = dbImage.IsFlip,
                                TelescopeOffset =
                                {
                                    X = dbImage.TeleOffsetX,
                                    Y = dbImage.TeleOffsetY,
                                    Z = dbImage.TeleOffsetZ,
                                },
                                TelescopeAngle =
                                {
                                    XX = dbImage.XX,
                                    YY = dbImage.YY,
                                    ZZ = dbImage.ZZ,
                                },
                            };
                            jxl.Add(imageRec);
                        }
                        // Each scanning record is written after its panorama and images.
                        jxl.Add(scanRecord);

                    }
                }
                else
                {
                    //他の画像がないのでそのまま出力
                    scanRecords.ForEach(scanRecord => { jxl.Add(scanRecord); });
                }
            }
        }

        /// <summary>
        /// カメラ情報の出力
        /// </summary>
        /// <param name="jxl"></param>
        /// <param name="data">専用カメラの画像情報</param>
        /// <param name="camera">専用カメラの名称</param>
        private static JXLCameraRecord2 CreateCameraRecord(JXL jxl, DbPanoramaData data, string camera)
        {
            // Builds a design record and a camera record for a panorama image. Any calibration
            // field that is exactly zero in data is replaced by a default or by the constant from
            // GetCameraConstant, so a stored zero is never written. The lens model comes from the
            // stored string, falling back to FTheta for Overview and to Rectilinear for other
            // cameras. The position comes from CameraId unless that is zero. For an unknown camera
            // name cam is null, so such a name works only while every field that falls back to cam
            // is nonzero.
            var cam = GetCameraConstant(camera);

            var cameraDesign = new JXLCameraDesignRecord()
            {
                Type = $"Camera: {camera}",
                WidthPixel = (uint)(data.Width == 0 ? 2592 : data.Width),
                HeightPixel = (uint)(data.Height == 0 ? 1944 : data.Height),
                PixelSize = data.PixelSize == 0.0 ? 1.4e-6 : data.PixelSize,
                LensModel = data.LensModel switch
                {
                    "Rectilinear" => LensModelType.Rectilinear,
                    "FTheta" => LensModelType.FTheta,
                    _ => camera == Overview ? LensModelType.FTheta : LensModelType.Rectilinear,
                },
                NominalFocalLength = 0.0,
            };
            // The design record is written before the camera record that references it.
            jxl.Add(cameraDesign);

            var cameraRec = new JXLCameraRecord2()
            {
                CameraDesign = cameraDesign,
                CameraPosition = data.CameraId == 0 ? cam.Position : data.CameraId,
                Optics =
                {
                    IdealAngularMagnification = data.AngularMagnification == 0.0 ? 1.0 : data.AngularMagnification,
                    AngleSymmetricDistortion =
                    {
                        Order3 = data.Order3 == 0.0 ? cam.Order3 : data.Order3,
                        Order5 = data.Order5 == 0.0 ? cam.Order5 : data.Order5,
                        Order7 = data.Order7 == 0.0 ? cam.Order7 : data.Order7,
                        Order9 = data.Order9 == 0.0 ? cam.Order9 : data.Order9,
                    },
                    AngleDecenteringDistortion =
                    {
                        Column = data.OrderColumn == 0.0 ? cam.Column : data.OrderColumn,
                        Row = data.OrderRow == 0.0 ? cam.Row : data.OrderRow,
                    },
                },
                Geometry =
                {
                    PerspectiveCenterPixels =
                    {
                        PrincipalPointColumn = data.PrincipalColumn == 0.0 ? 1296 : data.PrincipalColumn,
                        PrincipalPointRow = data.PrincipalRow == 0.0 ? 972 : data.PrincipalRow,
                        PrincipalDistance = data.PrincipalDistance == 0.0 ? cam.Distance : data.PrincipalDistance,
                    },
                    VectorOffset =
                    {
                        X = data.VectorOffsetX == 0.0 ? cam.VectorX : data.VectorOffsetX,
                        Y = data.VectorOffsetY == 0.0 ? cam.VectorY : data.VectorOffsetY,
                        Z = data.VectorOffsetZ == 0.0 ? cam.VectorZ : data.VectorOffsetZ,
                    },
                    BiVectorAngle =
                    {
                        XX = data.VectorAngleX == 0.0 ? cam.VectorXX : data.VectorAngleX,
                        YY = data.VectorAngleY == 0.0 ? cam.VectorYY : data.VectorAngleY,
                        ZZ = data.VectorAngleZ == 0.0 ? cam.VectorZZ : data.VectorAngleZ,
                    },
                },
            };
            jxl.Add(cameraRec);

            return cameraRec;
        }

        /// <summary>
        /// カメラ情報の出力
        /// </summary>
        /// <param name="jxl"></param>
        /// <param name="data">カメラの画像情報</param>
        /// <param name="camera">使用したカメラの名称</param>
        private static JXLCameraRecord2 CreateCameraRecord(JXL jxl, DbScanShot data, string camera)
        {
            // Works like the panorama overload, except that the lens model and camera position
            // always come from the constants. Here camera must be Overview, Primary or Tele,
            // because cam is read regardless of the stored data.
            var cam = GetCameraConstant(camera);

            var cameraDesign = new JXLCameraDesignRecord()
            {
                Type = $"Camera: {camera}",
                WidthPixel = (uint)(data.Width == 0 ? 2592 : data.Width),
                HeightPixel = (uint)(data.Height == 0 ? 1944 : data.Height),
                PixelSize = data.PixelSize == 0.0 ? 1.4e-6 : data.PixelSize,
                LensModel = cam.Lens,
                NominalFocalLength = 0.0,
            };
            jxl.Add(cameraDesign);

            var cameraRec = new JXLCameraRecord2()
            {
                CameraDesign = cameraDesign,
                CameraPosition = cam.Position,
                Optics =
                {
                    IdealAngularMagnification = data.AngularMagnification == 0.0 ? 1.0 : data.AngularMagnification,
                    AngleSymmetricDistortion =
                    {
                        Order3 = data.Order3 == 0.0 ? cam.Order3 : data.Order3,
                        Order5 = data.Order5 == 0.0 ? cam.Order5 : data.Order5,
                        Order7 = data.Order7 == 0.0 ? cam.Order7 : data.Order7,
                        Order9 = data.Order9 == 0.0 ? cam.Order9 : data.Order9,
                    },
                    AngleDecenteringDistortion =
                    {
                        Column = data.OrderColumn == 0.0 ? cam.Column : data.OrderColumn,
                        Row = data.OrderRow == 0.0 ? cam.Row : data.OrderRow,
                    },
                },
                Geometry =
                {
                    PerspectiveCenterPixels =
                    {
                        PrincipalPointColumn = data.PrincipalColumn == 0.0 ? 1296 : data.PrincipalColumn,
                        PrincipalPointRow = data.PrincipalRow == 0.0 ? 972 : data.PrincipalRow,
                        PrincipalDistance = data.PrincipalDistance == 0.0 ? cam.Distance : data.PrincipalDistance,
                    },
                    VectorOffset =
                    {
                        X = data.VectorOffsetX == 0.0 ? cam.VectorX : data.VectorOffsetX,
                        Y = data.VectorOffsetY == 0.0 ? cam.VectorY : data.VectorOffsetY,
                        Z = data.VectorOffsetZ == 0.0 ? cam.VectorZ : data.VectorOffsetZ,
                    },
                    BiVectorAngle =
                    {
                        XX = data.VectorAngleX == 0.0 ? cam.VectorXX : data.VectorAngleX,
                        YY = data.VectorAngleY == 0.0 ? cam.VectorYY : data.VectorAngleY,
                        ZZ = data.VectorAngleZ == 0.0 ? cam.VectorZZ : data.VectorAngleZ,
                    },
                },
            };
            jxl.Add(cameraRec);

            return cameraRec;
        }

        /// <summary>
        /// 使用したカメラの位置の定数を取得する
        /// </summary>
        /// <param name="camera">取得したカメラの名称</param>
        private static ICameraConstant GetCameraConstant(string camera)
        {
            // Returns a new constant set on each call; any other name gives null.
            return camera switch
            {
                Overview => new OverviewCameraConstant(),
                Primary => new PrimaryCameraConstant(),
                Tele => new TeleCameraConstant(),
                _ => null,
            };
        }


        private static string GetPointName(DbCoordinateExt coord)
        {
            // In name mode, unnamed coordinates get NoName_n, numbered by how many distinct
            // unnamed Ids were met earlier in this export. The first two such Ids become NoName_1
            // and NoName_2 and keep those labels. Named coordinates have invalid characters
            // replaced with underscores.
            if (_isNameMode)
            {
                if (string.IsNullOrEmpty(coord.Name))
                {
                    if (!_nonameDict.ContainsKey(coord.Id))
                    {
                        var count = _nonameDict.Count + 1;
                        _nonameDict.Add(coord.Id, $"NoName_{count}");
                    }
                    return _nonameDict[coord.Id];
                }
                else
                {
                    return NameMaker.ReplaceInvalidChar(coord.Name, '_');
                }
            }
            else
            {
                // Otherwise the coordinate number is used, followed by the cleaned name in
                // parentheses when one exists. For example, No 12 named P1 gives 12(P1), provided
                // ReplaceInvalidChar changes nothing in P1.
                if (string.IsNullOrEmpty(coord.Name))
                {
                    return coord.No.ToString();
                }
                else
                {
                    return $"{coord.No}({NameMaker.ReplaceInvalidChar(coord.Name, '_')})";
                }
            }
        }

        /// <summary>
        /// 広角カメラの定数
        /// </summary>
        private class OverviewCameraConstant : ICameraConstant
        {
            /// <summary>
            /// Fixed values that CreateCameraRecord reads for fields that are zero in stored image
            /// data. Lens and Position are also read directly for station, resection and collect
            /// shots.
            /// </summary>
            public LensModelType Lens => LensModelType.FTheta;
            public int Position => 4;
            public double Order3 => 0.02008428875569;
            public double Order5 => 0.01345812021659;
            public double Order7 => 0.01179923402304;
            public double Order9 => 0.0;
            public double Column => -0.00021724929176;
            public double Row => -0.00049502287105;
            public double Distance => 2588.6692694725;
            public double VectorX => 0.033;
            public double VectorY => 0.06866;
            public double VectorZ => -0.04201;
            public double VectorXX => 1.2089230517322;
            public double VectorYY => 1.205513325829;
            public double VectorZZ => -1.2082523212792;
        }

        /// <summary>
        /// 主カメラの定数
        /// </summary>
        private class PrimaryCameraConstant : ICameraConstant
        {
            /// <summary>
            /// Fixed fallbacks for the Primary camera, read in the same way as the Overview set.
            /// </summary>
            public LensModelType Lens => LensModelType.Rectilinear;
            public int Position => 6;
            public double Order3 => 0.38925776163556;
            public double Order5 => -2.6805158137153;
            public double Order7 => 57.547334772397;
            public double Order9 => 0.0;
            public double Column => -0.00268854950338;
            public double Row => -0.00161750212683;
            public double Distance => 11261.158756366;
            public double VectorX => -0.03747;
            public double VectorY => 0.05221;
            public double VectorZ => -0.04392;
            public double VectorXX => 1.20185450372;
            public double VectorYY => 1.2125085091356;
            public double VectorZZ => -1.2222602184801;
        }

        /// <summary>
        /// 望遠カメラの定数
        /// </summary>
        private class TeleCameraConstant : ICameraConstant
        {
            /// <summary>
            /// Fixed fallbacks for the Tele camera, read in the same way as the other two sets.
            /// </summary>
            public LensModelType Lens => LensModelType.Rectilinear;
            public int Position => 5;
            public double Order3 => -3.776508;
            public double Order5 => -7.083984;
            public double Order7 => -14.589517;
            public double Order9 => 0.0;
            public double Column => 0.0;
            public double Row => 0.0;
            public double Distance => -59730.378808149;
            public double VectorX => 0.0;
            public double VectorY => -0.07929;
            public double VectorZ => 0.0;
            public double VectorXX => 1.2086818478652;
            public double VectorYY => 1.2092488032356;
            public double VectorZZ => -1.2088854004022;
        }

        /// <summary>
        /// カメラの定数
        /// </summary>
        private interface ICameraConstant
        {
            /// <summary>
            /// Each member is read by the CreateCameraRecord overloads. The distortion, principal
            /// distance and vector values replace zero fields in stored data, and Lens and Position
            /// also serve as direct values for shot images.
            /// </summary>
            LensModelType Lens { get; }
            int Position { get; }
            double Order3 { get; }
            double Order5 { get; }
            double Order7 { get; }
            double Order9 { get; }
            double Column { get; }
            double Row { get; }
            double Distance { get; }
            double VectorX { get; }
            double VectorY { get; }
            double VectorZ { get; }
            double VectorXX { get; }
            double VectorYY { get; }
            double VectorZZ { get; }
        }
    }
}
