/*
 * Builds measured survey coordinates, checks that a new point name does not clash with stored
 * points or the current instrument station, and writes a coordinate together with its raw
 * observation to the database. CheckSameName runs the shared name check and then, only for a
 * unique name, the station-name check, and turns the status into a yes/no answer.
 * RecordToDB_Coordinate picks the TS or GNSS path from the raw data's runtime type and sets the
 * coordinate's data source. Each path inserts the coordinate first, links the raw data to it, and
 * commits both in one transaction, rolling back if an exception is thrown after the transaction
 * began.
 */
using System.Windows;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class ReferencePotionRecordTool
	{
		#region public static 関数
		/// <summary>
		/// The data source is always Measure and the type combines the Triangle and Corrected
		/// flags, whatever function type is passed in.
		/// </summary>
		public static SurveyCoordinate GetCoordinate(Coordinate coord, string pointName, string code, string note, SurveyCoordinate.RecordedFunctionT pointType)
		{
			SurveyCoordinate surveyCoord = new SurveyCoordinate()
			{
				DataSource = SurveyCoordinate.DataSourceT.Measure,
				Type = SurveyCoordinate.CoordinateType.Triangle | SurveyCoordinate.CoordinateType.Corrected,
				RecordedFunction = pointType,
				Coordinate = coord,
				PointName = pointName,
				PointCode = code,
				Note = note
			};

			return surveyCoord;
		}
		public static bool CheckStationSetup(DataCenter dataCenter)
		{
			// A GNSS connection passes without any station; otherwise a current station must exist
			// and have its setup finished.
			return (ConnectInstrumnetStylePrmIO.IsGNSS || (dataCenter.CurrentStation != null && dataCenter.CurrentStation.SetupDone));
		}

		/// <summary>
		/// 同名称チェック
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <param name="coordinate">チェック対象のInitializedCoordinate</param>
		/// <returns></returns>
		public static async Task<bool> CheckSameName(
			DataCenter dataCenter, SurveyCoordinate coordinate)
		{
			var ret
				= (await CheckSameNameOverWriteEx(dataCenter, coordinate)).Result;

			// Unique names and confirmed overwrites allow recording; an existing name, an unknown
			// error or any other status refuses it.
			switch (ret)
			{
				case BaseCoordInputView.PointNameStatus.UnknownError:
				case BaseCoordInputView.PointNameStatus.ExsitSamePointName:
					return false;
				case BaseCoordInputView.PointNameStatus.UniquePointName:
				case BaseCoordInputView.PointNameStatus.OverWrite:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns null when either argument is null; otherwise it returns the shared check's
		/// result object, with its status possibly replaced by the station check.
		/// </summary>
		private static async Task<BaseCoordInputView.AsyncData>
			CheckSameNameOverWriteEx(DataCenter dataCenter, SurveyCoordinate coordinate)
		{

			if ((dataCenter == null) || (coordinate == null))
			{ return null; }

			var ret
				= await BaseCoordInputView.CheckSameNameOverWrite(dataCenter, coordinate);

			// An OverWrite or error status is kept as it is, so the station-name check only runs
			// for names that are unique among stored points.
			if (ret.Result == BaseCoordInputView.PointNameStatus.UniquePointName)
			{
				ret.Result = CheckSameNameOverWriteStation(dataCenter, coordinate);
			}

			return ret;
		}

		/// <summary>
		/// 点名チェック(同名チェック)
		/// 観測点の点名をチェック
		/// </summary>
		/// <param name="dataCenter">データセンタークラスのインスタンス</param>
		/// <param name="coordinate">新規に取得した座標</param>
		/// <returns>
		/// UniquePointName:器械点と同名でない
		/// ExsitSamePointName:器械点と同名
		/// </returns>
		private static BaseCoordInputView.PointNameStatus CheckSameNameOverWriteStation(DataCenter dataCenter, SurveyCoordinate coordinate)
		{
			if (dataCenter != null && coordinate != null)
			{
				// Plain string equality is used, so the match is ordinal and case-sensitive: "ST1"
				// and "st1" count as different names.
				if (dataCenter.CurrentStation.InstrumentName == coordinate.PointName)
				{
					MesBox.ShowWarning(Properties.Resources.DataOperationMessage_FailRecordSameName);
					return BaseCoordInputView.PointNameStatus.ExsitSamePointName;
				}
			}

			return BaseCoordInputView.PointNameStatus.UniquePointName;

		}

		/// <summary>
		/// 用紙DBへ座標データレコード
		/// </summary>
		/// <param name="dataCenter">データセンタークラスのインスタンス</param>
		/// <param name="coordinate">保存する座標</param>
		/// <param name="rawData">生データ</param>
		/// <returns>保存結果</returns>
		public async static Task<bool> RecordToDB_Coordinate(DataCenter dataCenter,
			SurveyCoordinate coordinate, BaseRawData rawData)
		{
			// Raw data that is neither TS nor GNSS returns false without showing any message.
			if (rawData is TSRawData)
			{
				coordinate.DataSource = SurveyCoordinate.DataSourceT.Measure;
				return await RecordToDB_CoordinateTS(dataCenter, coordinate, rawData as TSRawData);
			}
			else if (rawData is GNSSRawData)
			{
				coordinate.DataSource = SurveyCoordinate.DataSourceT.Gnss;
				return RecordToDB_CoordinateGNSS(dataCenter, coordinate, rawData as GNSSRawData);
			}

			return false;
		}

		private async static Task<bool> RecordToDB_CoordinateTS(DataCenter dataCenter,
			SurveyCoordinate coordinate, TSRawData tsRawData)
		{
			bool inTransaction = false;
			try
			{
				if (dataCenter == null || coordinate == null || tsRawData == null)
				{
					MesBox.ShowError(Properties.Resources.CommonMessage_FailedRecordCoord);
					return false;
				}
				// A station ID of 0 stops the save with a warning before any transaction is
				// opened, so nothing is written to the database.
				if (dataCenter.CurrentStation.StationID == 0)
				{
					await MesBox.ShowWarningAsync(Properties.Resources.CommonMessage_SaveLogOnly);
					return false;
				}

				dataCenter.DBConnection.BeginTransaction();

				// The flag is set only after BeginTransaction succeeds, so the catch block rolls
				// back only a transaction that was actually opened.
				inTransaction = true;
				coordinate.TimeStamp = tsRawData.TimeStamp;
				// The coordinate must be inserted before the raw data, because the raw data takes
				// its CoordID from the coordinate and its PointID from this call's return value.
				int id = CoordinateControl.RecordToDB_Coordinate(dataCenter, coordinate);


				tsRawData.CoordID = coordinate.CoordID;
				tsRawData.PointName = coordinate.PointName;
				tsRawData.PointCode = coordinate.PointCode;
				tsRawData.PointID = id;

				RawDataControl.AddToDB_TSRawData(dataCenter, tsRawData);

				dataCenter.DBConnection.CommitTransaction();
				return true;
			}
			catch (System.Exception e)
			{
				if (inTransaction)
				{
					dataCenter.DBConnection.RollBackTransaction();
				}
				MesBox.ShowUnexpected(e);
			}
			return false;
		}

		/// <summary>
		/// Same steps as the TS path, but without the station-ID check and with no awaited message.
		/// </summary>
		private static bool RecordToDB_CoordinateGNSS(DataCenter dataCenter,
			SurveyCoordinate coordinate, GNSSRawData gnssRawData)
		{
			bool inTransaction = false;
			try
			{
				if (dataCenter == null || coordinate == null || gnssRawData == null)
				{
					MesBox.ShowError(Properties.Resources.CommonMessage_FailedRecordCoord);
					return false;
				}

				dataCenter.DBConnection.BeginTransaction();

				inTransaction = true;
				coordinate.TimeStamp = gnssRawData.TimeStamp;
				int id = CoordinateControl.RecordToDB_Coordinate(dataCenter, coordinate);

				gnssRawData.CoordID = coordinate.CoordID;
				gnssRawData.PointName = coordinate.PointName;
				gnssRawData.PointCode = coordinate.PointCode;
				gnssRawData.PointID = id;

				// The raw data is passed by ref, so the callee may replace the local reference.
				RawDataControl.AddToDB_GNSSRawData(dataCenter, ref gnssRawData);

				dataCenter.DBConnection.CommitTransaction();
				return true;
			}
			catch (System.Exception e)
			{
				if (inTransaction)
				{
					dataCenter.DBConnection.RollBackTransaction();
				}
				MesBox.ShowUnexpected(e);
			}
			return false;


		}

		public static void ShowMessage(bool? ret)
		{
			// Only true shows the record message; both false and null show the log message.
			if (ret == true)
			{
				MesBox.ShowRecordMessage(null);
			}
			else
			{
				MesBox.ShowRecordLogMessage();
			}
		}
		#endregion
	}
}
