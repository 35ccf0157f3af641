/*
 * Holds the application's static project state: one settings container in the root directory that
 * all projects share, one in the current project's folder, and the open database. Initialize must
 * run first so both containers exist. InitProject then reopens the project named in the common
 * settings, or creates and opens the default one. OpenProject initialises the database, records
 * the project name, swaps in a new project container, opens the scan database on a worker task,
 * recolours the scans and applies correction settings through SetupLogicross. A project is any
 * folder under the root that holds database.ntdb.
 */
using Logicross.Container;
using Logicross.Database;
using Logicross.Support.Database;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Model;
using ProjectSally.Sde;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProjectSally.Controls;

namespace ProjectSally
{
	public static class ProjectManager
	{
		public static readonly string DefaultJobName = "genba1";
		/// <summary>
		/// Filled only by ProjectListInit with the deferred query from GetProjectList, so each
		/// enumeration rescans the root directory.
		/// </summary>
		public static IEnumerable<ProjectDataModel> ProjectList;

		public static ProjectDataModel CurrentProject
		{
			get; private set;
		} = null;

		/// <summary>
		/// Optional callback assigned by other code; OpenProject invokes it with ?. so it may stay
		/// null.
		/// </summary>
		public static Action ResetScanData
		{
			get;
			set;
		}

		public static Action RedrawOverlay
		{
			get;
			set;
		}

		public static Container CommonContainer { get; private set; }
		public static Container ProjectContainer { get; private set; }

		#region 初期化・クロージング
		public static void Initialize()
		{
			CommonContainer = new Container(SiteMeasure.App.RootDir, ".container.");
			var regCommon = CommonContainer.Pop<RegCommon>();
			// A blank JobName falls back to the default, e.g. an empty JobName gives RootDir
			// combined with "genba1".
			var jobDir = Path.Combine(SiteMeasure.App.RootDir, string.IsNullOrEmpty(regCommon.JobName) ? DefaultJobName : regCommon.JobName);

			var regPopupLoc = CommonContainer.Pop<RegPopupLocation>();
			// When no version is stored, the record is stamped with a version and an empty
			// location map and saved; because the record is Common, SetContainer flushes it at
			// once.
			if (string.IsNullOrEmpty(regPopupLoc.Version))
			{
				regPopupLoc.Version = "1.6.0.0";
				regPopupLoc.PopupLocations = new DictionaryData<string, string>();
				ProjectManager.SetContainer(regPopupLoc);
			}

			// The job folder must exist before the project container is created on it.
			if (!Directory.Exists(jobDir))
				Directory.CreateDirectory(jobDir);

			ProjectContainer = new Container(jobDir, ".container.");
		}

		/// <summary>
		/// A throwaway new T() is built only to read SaveTo, which picks the container; if that
		/// container has not been created yet, this default instance is returned instead.
		/// </summary>
		public static T GetContainer<T>() where T : class, ICustomContainerData, new()
		{
			var value = new T();
			if (value.SaveTo == SaveTo.Common)
			{
				return CommonContainer == null ? value : CommonContainer.Pop<T>();
			}
			return ProjectContainer == null ? value : ProjectContainer.Pop<T>();
		}

		/// <summary>
		/// Common data is flushed on every push; project data is flushed only when doFlush is true,
		/// otherwise it stays pending until a later Flush such as the ones in OpenProject or
		/// SetupLogicross.
		/// </summary>
		public static void SetContainer<T>(T data, bool doFlush = false) where T : class, ICustomContainerData, new()
		{
			if (data.SaveTo == SaveTo.Common)
			{
				CommonContainer?.Push<T>(data);
				CommonContainer?.Flush();
			}
			else
			{
				ProjectContainer?.Push<T>(data);
				if (doFlush)
					ProjectContainer?.Flush();
			}
		}
		#endregion 初期化・クロージング

		#region プロジェクト管理
		/// <summary>
		/// Returns true when the saved project was found and opened; otherwise returns the result
		/// of creating the default project.
		/// </summary>
		public static async System.Threading.Tasks.Task<bool> InitProject()
		{
			var container = ProjectManager.GetContainer<RegCommon>();
			var project = container.JobName;
			if (!string.IsNullOrEmpty(project))
			{
				ProjectListInit();
				var projectData = ProjectList;
				foreach (var data in projectData)
				{
					if (data.Name == project)
					{
						await ProjectManager.OpenProject(data);
						return true;
					}
				}
			}
			var result = await ProjectManager.CreateDefaultProject();
			if (result)
				ProjectListInit();

			return result;
		}

		public static void ProjectListInit()
		{
			ProjectList = GetProjectList();
		}

		public static IEnumerable<ProjectDataModel> GetProjectList()
		{
			// Folders without database.ntdb are dropped, and the rest are sorted newest creation
			// time first; GetProjectData is called twice per folder.
			return from x in Directory.GetDirectories(SiteMeasure.App.RootDir)
				   where GetProjectData(x) != null // プロジェクトファイルではないものは除く
				   select GetProjectData(x) into x
				   orderby x.CreationTime descending
				   select x;
		}

		public static async System.Threading.Tasks.Task OpenProject(ProjectDataModel project)
		{
			// The database and CurrentProject are set first, because later steps here, such as
			// SetupLogicross, read CurrentProject.Name.
			Database.Initialize(_support, project.Name, "database.ntdb");
			CurrentProject = project;
			CoordDataModel.Instance().InitCoordList();

			var container = ProjectManager.GetContainer<RegCommon>();
			container.JobName = project.Name;
			ProjectManager.SetContainer(container);

			// The old project container is flushed before it is replaced, so its pending settings
			// are written to the previous project's folder.
			CommonContainer.Flush();
			ProjectContainer?.Flush();

			ProjectContainer = new Container(Path.Combine(SiteMeasure.App.RootDir, project.Name), ".container.");

			// SdeManager.OpenDatabase runs on the thread pool and is awaited; its return value is
			// discarded.
			await System.Threading.Tasks.Task.Run(() =>
			{
				return SdeManager.OpenDatabase();
			});

            // colorIndex runs across all stations and wraps to 0 at the end of the palette; e.g.
            // with 3 palette colours and two stations of 2 scans each, the scans get entries 0, 1,
            // 2, 0. Each colour is stored as an "A,R,G,B" string, and updates are written once per
            // station.
            int colorIndex = 0;

            var tempScanStations = Database.Select<DbScanStation>();
            foreach (var item in tempScanStations)
            {
                var scans = Database.Select<DbScanData>(WhereSelector.Gen(nameof(DbScanData.ScanStationId), item.Id));
                foreach (var scan in scans)
                {
                    var color = ColorSelector.ColorPalettes[colorIndex++];
                    scan.ScanColor = $"{color.A},{color.R},{color.G},{color.B}";
                    if (colorIndex >= ColorSelector.ColorPalettes.Count)
                        colorIndex = 0;
                }
                Database.Update(scans);
            }

            // Invoked only after the new scan colours are saved.
            ProjectManager.ResetScanData?.Invoke();

			ScanParameterModel.Instance().Clear(true);
			InstrumentDataModel.Instance().ProjectName = CurrentProject.Name;
			InstrumentDataModel.Instance().LastInstrumentPoint = null;
			InstrumentDataModel.Instance().LastBacksightPoint = null;
			InstrumentDataModel.Instance().LastInstrumentHeight = 0.0;

			// SetupLogicross recreates both containers, so the project container built above is
			// replaced again.
			SetupLogicross();
		}

		public static void CloseProject()
		{
			Dispose();
		}

		/// <summary>
		/// Requires both containers to be non-null. Once ProjectContainer is null, GetContainer
		/// returns defaults for project data and SetContainer drops project pushes until a project
		/// is opened again.
		/// </summary>
		public static void Dispose()
		{
			CommonContainer.Flush();
			ProjectContainer.Dispose();
			ProjectContainer = null;
			Database.Dispose();
			CurrentProject = null;

			SdeManager.CloseDatabase();
		}

		/// <summary>
		/// An open project is closed first so its folder can be moved, and it is reopened
		/// afterwards. The "&lt;name&gt; Files" subfolder is renamed before the project folder.
		/// Paths here are built by concatenating RootDir with the name, so RootDir is expected to
		/// end with a separator.
		/// </summary>
		public static async System.Threading.Tasks.Task<bool> RenameProject(ProjectDataModel prjData, string rename)
		{
			var isReopen = false;
			if (CurrentProject.Name == prjData.Name)
			{
				CloseProject();
				isReopen = true;
			}

			if (prjData.Name != rename)
			{
				// isDirChange becomes false once the subfolder rename succeeds; the catch undoes
				// that rename only in that case, reopens the original project if it was open, and
				// returns false.
				var isDirChange = true;
				try
				{
					Directory.Move(Path.Combine(SiteMeasure.App.RootDir + prjData.Name, prjData.Name + " Files"),
						Path.Combine(SiteMeasure.App.RootDir + prjData.Name, rename + " Files"));
					isDirChange = false;
					Directory.Move(SiteMeasure.App.RootDir + prjData.Name, SiteMeasure.App.RootDir + rename);
				}
				catch (Exception)
				{
					if (!isDirChange)
						Directory.Move(Path.Combine(SiteMeasure.App.RootDir + prjData.Name, rename + " Files"),
							Path.Combine(SiteMeasure.App.RootDir + prjData.Name, prjData.Name + " Files"));

					if (isReopen)
						await OpenProject(prjData);

					return false;
				}
			}

			// When rename equals the current name, no folders are moved, but the project is still
			// reopened.
			var result = GetProjectData(SiteMeasure.App.RootDir + rename);

			if (isReopen)
				await OpenProject(result);

			return true;
		}

		/// <summary>
		/// Copies the folder tree recursively, then renames the copied "&lt;old&gt; Files"
		/// subfolder; e.g. copying "a" to "b" gives RootDir\b\b Files. Returns null when the copy
		/// holds no database.ntdb.
		/// </summary>
		public static ProjectDataModel CopyProject(ProjectDataModel prjData, string copy)
		{
			CopyDir(SiteMeasure.App.RootDir + prjData.Name, SiteMeasure.App.RootDir + copy);
			var dirInfo = new DirectoryInfo(Path.Combine(SiteMeasure.App.RootDir, copy, prjData.Name + " Files"));
			dirInfo.MoveTo(Path.Combine(SiteMeasure.App.RootDir, copy, copy + " Files"));
			return GetProjectData(SiteMeasure.App.RootDir + copy);
		}

		/// <summary>
		/// Empties the open project in place. Directory.GetFiles returns full paths, so each
		/// Path.Combine below yields the item path itself. EndsWith is case-sensitive, so only
		/// ".JPG" images are deleted.
		/// </summary>
		public static void ClearProject()
		{
			Database.DropAll();
			SdeManager.ClearScan();
			ScanParameterModel.Instance().Clear(true);
			CoordDataModel.Instance().InitCoordList();

			foreach (var item in Directory.GetFiles(Path.Combine(SiteMeasure.App.RootDir, CurrentProject.Name)))
			{
				if (item.EndsWith(".jxl") || item.EndsWith(".xml"))
					File.Delete(Path.Combine(SiteMeasure.App.RootDir, CurrentProject.Name, item));
			}
			foreach (var item in Directory.GetFiles(Path.Combine(SiteMeasure.App.RootDir, CurrentProject.Name, CurrentProject.Name + " Files")))
			{
				if (item.EndsWith(".JPG"))
					File.Delete(Path.Combine(SiteMeasure.App.RootDir, CurrentProject.Name, CurrentProject.Name + " Files", item));
			}

			InstrumentDataModel.Instance().LastInstrumentPoint = null;
			InstrumentDataModel.Instance().LastBacksightPoint = null;
			InstrumentDataModel.Instance().LastInstrumentHeight = 0.0;

			// After the project container is deleted, SetupLogicross rebuilds both containers and
			// reapplies the correction settings.
			ProjectContainer.Delete();
			SetupLogicross();
		}

		/// <summary>
		/// Initialises the database for newname after flushing the current project container, and
		/// returns false on any exception. CurrentProject is not changed here, so inside the loop
		/// it still names the old project.
		/// </summary>
		public static bool CreateProject(string newname)
		{
			try
			{
				string oldname = "";
				if (CurrentProject != null)
				{
					oldname = CurrentProject.Name;
					ProjectContainer.Flush();
				}
				Database.Initialize(_support, newname, "database.ntdb");
				if (oldname != "")
				{
					// For each file in the old folder with the .container extension, the file
					// named ".container" is copied into the new folder, overwriting any copy
					// already there.
					foreach (var file in Directory.GetFiles(Path.Combine(SiteMeasure.App.RootDir, CurrentProject.Name)))
					{
						var fi = new FileInfo(file);
						if (fi.Extension.Equals(".container"))
							File.Copy(Path.Combine(SiteMeasure.App.RootDir, oldname, ".container"), Path.Combine(SiteMeasure.App.RootDir, newname, ".container"), true);
					}
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Recursive delete; any exception gives false.
		/// </summary>
		public static bool DeleteProject(ProjectDataModel prjData)
		{
			try
			{
				Directory.Delete(Path.Combine(SiteMeasure.App.RootDir, prjData.Name), true);
			}
			catch
			{
				return false;
			}
			return true;
		}
		#endregion プロジェクト管理

		#region プライベート関数

		/// <summary>
		/// The project name comes from the folder name, and the times come from the database file.
		/// </summary>
		private static ProjectDataModel GetProjectData(string prjPath)
		{
			if (File.Exists(prjPath + "\\database.ntdb"))
			{
				var info = new FileInfo(prjPath + "\\database.ntdb");
				return new ProjectDataModel(info.Directory.Name, info.CreationTime, info.LastWriteTime);
			}
			return null;
		}

		/// <summary>
		/// Returns true whenever CreateProject succeeds, even when no database file is found
		/// afterwards and nothing is opened.
		/// </summary>
		private static async System.Threading.Tasks.Task<bool> CreateDefaultProject()
		{
			if (CreateProject(DefaultJobName))
			{
				var prjData = GetProjectData(SiteMeasure.App.RootDir + DefaultJobName);
				if (prjData != null)
					await OpenProject(prjData);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Existing files are overwritten. A separator is appended to dst so that file names can be
		/// concatenated onto it.
		/// </summary>
		private static void CopyDir(string src, string dst)
		{
			if (!Directory.Exists(dst))
			{
				Directory.CreateDirectory(dst);
			}
			if (dst[dst.Length - 1] != Path.DirectorySeparatorChar)
				dst += Path.DirectorySeparatorChar;

			foreach (var item in Directory.GetFiles(src))
			{
				File.Copy(item, dst + Path.GetFileName(item), true);
			}
			foreach (var item in Directory.GetDirectories(src))
			{
				CopyDir(item, dst + Path.GetFileName(item));
			}
		}

		/// <summary>
		/// Flushes and then recreates both containers so they reload from disk for CurrentProject,
		/// then copies the saved RegCorr into the correction calculator. Requires CurrentProject
		/// and both containers to be non-null.
		/// </summary>
		private static void SetupLogicross()
		{
			CommonContainer.Flush();
			ProjectContainer.Flush();

			CommonContainer = new Container(SiteMeasure.App.RootDir, ".container.");
			ProjectContainer = new Container(Path.Combine(SiteMeasure.App.RootDir, CurrentProject.Name), ".container.");

			var corr = GetContainer<RegCorr>();
			// 既知の情報を予め設定しておく
			Logicross.TotalStation.Calc.CorrectionCalc.RefractiveIndex = 269.36;
			Logicross.TotalStation.Calc.CorrectionCalc.CarrierWaveLength = 78.09;
			Logicross.TotalStation.Calc.CorrectionCalc.Humidity = 60.0;
			Logicross.TotalStation.Calc.CorrectionCalc.EnableWeather = corr.Weather;
			Logicross.TotalStation.Calc.CorrectionCalc.EnableScale = corr.Scale;
			Logicross.TotalStation.Calc.CorrectionCalc.EnableProjection = corr.Projection;
			Logicross.TotalStation.Calc.CorrectionCalc.EnableCurvatureRefraction = corr.Curvature;
			Logicross.TotalStation.Calc.CorrectionCalc.Temperature = corr.Temperature;
			Logicross.TotalStation.Calc.CorrectionCalc.Pressure = corr.Pressure;
			Logicross.TotalStation.Calc.CorrectionCalc.Scale = corr.ScaleFactor;
			Logicross.TotalStation.Calc.CorrectionCalc.Projection = corr.ProjectionHeight;
			Logicross.TotalStation.Calc.CorrectionCalc.CurvatureRefraction = corr.CurvatureConstant;
		}

		private static readonly DatabaseSupport _support = new DatabaseSupport();

		#endregion プライベート関数
	}
}
