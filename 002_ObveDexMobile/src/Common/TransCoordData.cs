/*
 * Keeps a job's coordinate transformation settings and its known/observed point pairs, moves them
 * between this object and the job database, and hands them to the shared TransCoord. GetDataFromDB
 * and InsetToDB choose the job or control-job connection through GetConnection. On writing, the
 * settings row and the pair rows go through one transaction, and the pair rows are replaced
 * wholesale. Only the known point's CoordID is stored per pair, so on reading its coordinate and
 * name are looked up again in the job, while the observed coordinate is stored and restored as
 * values.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// ジョブに保存する座標変換の設定と既知点の一覧。
	/// 設定は TransCoordInfo テーブル、既知点は TransCoord テーブルに保存し、
	/// SetCalcParameter で TransCoord（共通の変換パラメータ）に計算させます。
	/// </summary>
	public class TransCoordData
	{
		public TransCoordData()
		{
			// Starts with an empty list so callers can add pairs before any load.
			CoordList = new List<TransCoord.KnownCoord>();
		}

		/// <summary>座標変換を使う</summary>
		public bool Enable { get; set; }

		/// <summary>高さも変換する</summary>
		public bool Is3DCalc { get; set; }

		/// <summary>変換パラメータの設定が済んでいる</summary>
		public bool IsSettingDone { get; set; }

		/// <summary>既知点と観測点の組</summary>
		public List<TransCoord.KnownCoord> CoordList { get; set; }

		#region DB

		/// <summary>
		/// 設定と既知点をジョブから読み込みます。
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="isControlJob">true:基準ジョブ（ControlJobDBConnection）から読む</param>
		/// <param name="isSettingOnly">true:設定だけを読み、既知点の一覧は変えない</param>
		/// <returns>true:読み込めた false:接続が無い</returns>
		public bool GetDataFromDB(DataCenter dataCenter, bool isControlJob, bool isSettingOnly)
		{
			DBConnection dbConnection = GetConnection(dataCenter, isControlJob);
			if (dbConnection == null)
			{
				return false;
			}
			TblTransCoordInfo info = TblTransCoordInfo.ReadFromDB(dbConnection);
			// With no settings row, every flag reads false, just as for a job that never set up a
			// transformation.
			Enable = (info != null) && info.Enable;
			Is3DCalc = (info != null) && info.Is3DCalc;
			IsSettingDone = (info != null) && info.IsSettingDone;
			if (!isSettingOnly)
			{
				// Replaces the whole list with the pairs read from the database.
				CoordList = ReadCoordList(dbConnection);
			}
			return true;
		}

		/// <summary>
		/// 設定と既知点をジョブに書き込みます（既知点は書き直します）。
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="isControlJob">true:基準ジョブ（ControlJobDBConnection）に書く</param>
		/// <returns>true:書き込めた</returns>
		public bool InsetToDB(DataCenter dataCenter, bool isControlJob)
		{
			DBConnection dbConnection = GetConnection(dataCenter, isControlJob);
			if (dbConnection == null)
			{
				return false;
			}
			// Settings and pairs share one transaction, so a failure leaves both as they were.
			dbConnection.BeginTransaction();
			try
			{
				// An existing settings row is updated; a new one is created when the job has none.
				TblTransCoordInfo info = TblTransCoordInfo.ReadFromDB(dbConnection) ?? new TblTransCoordInfo();
				info.Enable = Enable;
				info.Is3DCalc = Is3DCalc;
				info.IsSettingDone = IsSettingDone;
				bool result = info.WriteToDB(dbConnection);

				// All stored pairs are deleted and the current list is written anew, so pairs
				// removed from CoordList disappear and an empty list leaves the table empty.
				TblTransCoord.DeleteAllFromDB(dbConnection);
				var rows = new List<TblTransCoord>();
				foreach (TransCoord.KnownCoord item in CoordList)
				{
					var row = new TblTransCoord();
					// Only the known point's CoordID is saved; its coordinates are read back from
					// the job on load.
					row.KnownCoordID = item.Kwn.CoordID;
					row.ObsN = item.Obs.Coordinate.N;
					row.ObsE = item.Obs.Coordinate.E;
					row.ObsZ = item.Obs.Coordinate.Z;
					row.ObsPointName = item.Obs.PointName;
					row.Checked = item.Checked;
					// Use is stored as its integer value and cast back in ReadCoordList.
					row.UseType = (int)item.Use;
					row.RawID = item.RawID;
					rows.Add(row);
				}
				if (rows.Count > 0)
				{
					result &= TblTransCoord.AddToDB(dbConnection, rows);
				}
				// Commits only when both the settings write and the pair insert report success.
				if (result)
				{
					dbConnection.CommitTransaction();
				}
				else
				{
					dbConnection.RollBackTransaction();
				}
				return result;
			}
			catch (DbException)
			{
				// A database error becomes a false result after the rollback.
				dbConnection.RollBackTransaction();
				return false;
			}
			catch
			{
				dbConnection.RollBackTransaction();
				// Any other exception is rethrown after the rollback.
				throw;
			}
		}

		/// <summary>
		/// ジョブの座標変換が使える状態（有効で設定済み）かを返します。
		/// </summary>
		public bool SettingDone(DBConnection dbConnection)
		{
			if (dbConnection == null)
			{
				return false;
			}
			TblTransCoordInfo info = TblTransCoordInfo.ReadFromDB(dbConnection);
			// Reads the settings row directly and ignores this object's properties; both Enable
			// and IsSettingDone must be set.
			return (info != null) && info.Enable && info.IsSettingDone;
		}
		#endregion

		#region 入力
		/// <summary>
		/// 既知点に使える座標か検査します（座標があり、3次元の変換では高さもあり、まだ一覧に無いこと）。
		/// </summary>
		public bool CheckInput(SurveyCoordinate coord)
		{
			// The general coordinate check runs first; a false from it ends the check before the
			// warnings below.
			if (!ReferencePotionTool.CheckSelectCoord(coord))
			{
				return false;
			}
			if (Is3DCalc && !coord.IsExist3D())
			{
				MesBox.ShowWarning(App.Properties.Resources.AlertTransCoordNoExistZ);
				return false;
			}
			// Duplicates are detected by CoordID, not by point name or coordinate values.
			if (CoordList.Exists(item => item.Kwn != null && item.Kwn.CoordID == coord.CoordID))
			{
				MesBox.ShowWarning(App.Properties.Resources.CommonMessage_AlreadySamePoint);
				return false;
			}
			return true;
		}
		#endregion

		#region 計算

		/// <summary>
		/// 既知点から変換パラメータを計算し、共通の TransCoord に設定します。
		/// 無効、または計算できない場合は TransCoord の設定を消去します。
		/// </summary>
		/// <returns>true:水平のパラメータを計算できた</returns>
		public bool SetCalcParameter()
		{
			TransCoord trans = TransCoord.GetInstance();
			// The short-circuit order matters. When the transformation is disabled,
			// SetTransSetting is never called and the shared instance is cleared below. The fit
			// runs only after a setting with at least two horizontal pairs.
			if (Enable && trans.SetTransSetting(TransCoord.TransTypeHelmert, Is3DCalc ? 1 : 0, CoordList) && trans.CalcParameterHelmert())
			{
				if (Is3DCalc)
				{
					// Without a point usable for heights the height shift stays unset and heights
					// are passed through unchanged.
					trans.CalcParamterOneShift();
				}
				return true;
			}
			// Clears the shared parameters and list so that no stale transformation stays in use
			// after a failure.
			trans.ClearTransSetting();
			return false;
		}
		#endregion

		#region 内部処理

		private static DBConnection GetConnection(DataCenter dataCenter, bool isControlJob)
		{
			if (dataCenter == null)
			{
				return null;
			}
			// Returns null when no data center is given, and callers turn that into false.
			return isControlJob ? dataCenter.ControlJobDBConnection : dataCenter.DBConnection;
		}

		private static List<TransCoord.KnownCoord> ReadCoordList(DBConnection dbConnection)
		{
			var list = new List<TransCoord.KnownCoord>();
			List<TblTransCoord> rows = TblTransCoord.SearchDB(dbConnection);
			if (rows == null)
			{
				// When no rows are read, the result is an empty list, not null.
				return list;
			}
			foreach (TblTransCoord row in rows)
			{
				var item = new TransCoord.KnownCoord();
				// The known side is rebuilt from the job using the stored CoordID.
				item.Kwn = ReadKnownCoordinate(dbConnection, row.KnownCoordID);
				item.Obs = new SurveyCoordinate(row.ObsN, row.ObsE, row.ObsZ, row.ObsPointName);
				item.Checked = row.Checked;
				item.Use = (TransCoord.UseList)row.UseType;
				item.RawID = row.RawID;
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// 既知点のジョブ座標（座標と点名）を読みます。見つからない場合は座標の無い点を返します。
		/// </summary>
		private static SurveyCoordinate ReadKnownCoordinate(DBConnection dbConnection, int coordID)
		{
			var coordinate = new SurveyCoordinate();
			coordinate.CoordID = coordID;
			// The INNER JOIN returns no row when the coordinate has no PointNameControl entry, so
			// that case is treated like an absent coordinate.
			const string sql = "SELECT Coordinate.N, Coordinate.E, Coordinate.Z, PointNameControl.PointName FROM Coordinate INNER JOIN PointNameControl ON PointNameControl.PointID = Coordinate.PointID WHERE Coordinate.CoordID = @CoordID";
			using (DbCommand command = BaseTables.CreateCommand(dbConnection, sql))
			{
				DbParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@CoordID";
				parameter.Value = coordID;
				command.Parameters.Add(parameter);
				using (DbDataReader reader = command.ExecuteReader())
				{
					// Only the first matching row is read. With no row, the point keeps its
					// CoordID plus the default coordinate and name of a new SurveyCoordinate.
					if (reader.Read())
					{
						coordinate.Coordinate = new Coordinate(
							SqlTool.GetDistance(reader, "Coordinate", "N"),
							SqlTool.GetDistance(reader, "Coordinate", "E"),
							SqlTool.GetDistance(reader, "Coordinate", "Z"));
						coordinate.PointName = SqlTool.GetString(reader, "PointNameControl", "PointName");
					}
				}
			}
			return coordinate;
		}
		#endregion
	}
}
