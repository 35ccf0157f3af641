/*
 * Writes log entries for road reference-point surveys. A header block is written only when the
 * data differs from what LogCompare last logged. Every call then writes one child block with the
 * measured point and road position. LogCompare's BPEPWrite flag tracks whether a header block is
 * open, so a new header closes the previous one first, and LogEnd closes the last one.
 */
using ObveDex.Mobile.Common;


namespace ObveDex.Mobile.App
{
	public class SurveyRoadRoadRefLogRecordTool
	{
		public static bool LogWrite(StakeoutRoadPointLogic data)
		{
			if (data == null || data.DataCenter == null) { return false; }

			RoadPosition roadPosition = data.RoadMeasure;
			SurveyCoordinate surveyCoordinate = data.StakeoutInfo.MeasureCoordinate;
			LogRecord log = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);

			// When the comparison finds the data unchanged, no new header is written and the child
			// block goes under the existing header.
			if (!data.LogCompare.CompareData(data))
			{
				LogCogoRoadRef(log, data);
			}

			// The result reflects only the child block; the header step's return value is ignored.
			return LogChildCogoRoadRef(log, roadPosition, surveyCoordinate);
		}

		/// <summary>
		/// 出力記録を行います。
		/// </summary>
		/// <param name="log">記録クラスのインスタンス</param>
		/// <param name="data">杭打ちデータクラスのインスタンス</param>
		/// <returns>true:成功,false;失敗</returns>
		private static bool LogCogoRoadRef(LogRecord log, StakeoutRoadPointLogic data)
		{
			if (log == null || data == null) { return false; }

			SurveyAsBuiltLogCompare logCompare = data.LogCompare;

			if (logCompare.BPEPWrite)
			{
				// Closes the open header block first, so header blocks never nest.
				log.LogEnd();
			}

			// The snapshot is taken before output, so the next call compares against this data.
			logCompare.SetData(data);
			log.LogOutBPEP(data.DataCenter, TagNo.SvyAsBuiltRefPt);

			return true;
		}

		private static bool LogChildCogoRoadRef(LogRecord log, RoadPosition roadPosition, SurveyCoordinate surveyCoordinate)
		{
			if (log != null && roadPosition != null && surveyCoordinate != null)
			{
				log.LogStart(TagNo.RefPtData);

				log.LogOutCoord(surveyCoordinate.PointName, surveyCoordinate.Coordinate, AtrNo.Coord_Point, AtrNo.Coord_N, AtrNo.Coord_E, AtrNo.Coord_Z);

				log.LogOutValue(AtrNo.CogoRefPt_CP, roadPosition.Name);
				log.LogOutValue(AtrNo.CogoRefPt_CPN, roadPosition.CenterCoord.N);
				log.LogOutValue(AtrNo.CogoRefPt_CPE, roadPosition.CenterCoord.E);
				// Height is written only when present; the other centre values and offsets are
				// written unconditionally.
				if (roadPosition.CenterCoord.Z != Distance.DataEmpty)
				{
					log.LogOutValue(AtrNo.CogoRefPt_CPZ, roadPosition.CenterCoord.Z);
				}

				log.LogOutValue(AtrNo.SvOfsL_Width, roadPosition.OffsetDist);
				log.LogOutValue(AtrNo.SvOfsL_Height, roadPosition.OffsetCoord.Z);

				log.LogOutValue(AtrNo.CogoRefPt_AddDist, roadPosition.CumulativeDist);

				log.LogEnd();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Endブロックを出力します
		/// </summary>
		/// <param name="data">杭打ちデータクラスのインスタンス</param>
		public static void LogEnd(StakeoutRoadPointLogic data)
		{
			SurveyAsBuiltLogCompare logCompare = data.LogCompare;

			// Does nothing when no header block is open; clearing the flag stops a second call
			// from writing another end block.
			if (logCompare.BPEPWrite)
			{
				LogRecord log = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);
				log.LogEnd();
				logCompare.BPEPWrite = false;
			}
		}

	}
}
