/*
 * Holds static checks used before a reference position is accepted: filling a measured coordinate
 * from raw data, confirming an observation has content, confirming a selected coordinate has a 2D
 * position, and confirming two coordinates are not the same point. Each check shows a warning when
 * it fails, except for null arguments, which return false silently.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class ReferencePotionTool
	{
		#region public static 関数

		/// <summary>
		/// 計算済みの座標と観測点名称をむすび付けます
		/// </summary>
		/// <param name="dataCenter">データセンタークラスのインスタンス</param>
		/// <param name="rawData">生データクラスのインスタンス</param>
		/// <param name="pointName">観測点名称</param>
		/// <param name="msrCoord">測定座標クラス</param>
		public static bool CalcMeasuredPointCoord(DataCenter dataCenter, BaseRawData rawData, string pointName, ref SurveyCoordinate msrCoord)
		{
			// Returns false without touching msrCoord when dataCenter or rawData is null.
			if (dataCenter == null || rawData == null) { return false; }

			msrCoord.Coordinate = dataCenter.GetTargetCoordinate(rawData, false);
			msrCoord.PointName = pointName;

			return true;
		}

		/// <summary>
		/// 測定されているか検査します。何も観測されていない場合はメッセージボックスを表示します。
		/// </summary>
		/// <param name="rawData">生データクラスのインスタンス</param>
		/// <returns>true:観測済み,false:未観測</returns>
		public static bool CheckMeasurePoint(BaseRawData rawData)
		{
			if (rawData == null) { return false; }

			TSRawData tsRawData = rawData as TSRawData;
			if (tsRawData != null)
			{
				// A TS observation counts as measured only when slope distance, vertical angle and
				// horizontal angle are all non-empty.
				if ((tsRawData.SlopeDistance != Distance.DataEmpty)
					   && (tsRawData.VerticalAngle != Angle.DataEmpty)
					   && (tsRawData.HorizontalAngle != Angle.DataEmpty))
				{
					return true;
				}

				MesBox.ShowWarning(Properties.Resources.CommonMessage_NoReferencePoint);
				return false;
			}

			GNSSRawData gnssRawData = rawData as GNSSRawData;
			if (gnssRawData != null)
			{
				if (!gnssRawData.IsEmpty)
				{
					return true;
				}

				MesBox.ShowWarning(Properties.Resources.CommonMessage_NoReferencePoint);
				return false;
			}

			// Raw data of any other type is treated as unmeasured.
			MesBox.ShowWarning(Properties.Resources.CommonMessage_NoReferencePoint);
			return false;
		}

		/// <summary>
		/// 座標検査
		/// </summary>
		public static bool CheckSelectCoord(SurveyCoordinate coord)
		{
			if (coord == null)
			{
				MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
				return false;
			}
			else
			{
				if (!coord.IsExist2D())
				{
					// An empty name shows the generic "select data" warning; a named point that
					// has no 2D position shows the "not coordinate data" warning.
					if (coord.PointName == string.Empty)
					{
						MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
					}
					else
					{
						MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_NotCoordData);
					}
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 座標が同座標でないか検査します。
		/// </summary>
		/// <param name="coordA">座標クラスのインスタンス</param>
		/// <param name="coordB">座標クラスのインスタンス</param>
		/// <returns>true:同座標でない,false:同座標</returns>
		public static bool CheckNotEqualCoordinate(SurveyCoordinate coordA, SurveyCoordinate coordB)
		{
			if (coordA == null || coordB == null) { return false; }

			// Points 0.01 or less apart horizontally count as the same point; for example, a
			// horizontal distance of 0.008 fails the check and returns false.
			if ((double)coordA.Coordinate.CalcHorizontalDistance(coordB.Coordinate) <= 0.01)
			{
				MesBox.ShowWarning(Properties.Resources.CommonMessage_AlreadySamePoint);
				return false;
			}

			return true;
		}

		public static bool CheckNotEqualCoordinate3D(SurveyCoordinate coordA, SurveyCoordinate coordB)
		{
			if (coordA == null || coordB == null) { return false; }

			if ((double)coordA.Coordinate.CalcHorizontalDistance(coordB.Coordinate) <= 0.01)
			{
				// Both distances must be within 0.01 to count as the same point; horizontal 0.005
				// with a vertical difference of 0.3 still returns true.
				if (System.Math.Abs((double)coordA.Coordinate.CalcVerticalDistance(coordB.Coordinate)) <= 0.01)
				{
					MesBox.ShowWarning(Properties.Resources.CommonMessage_AlreadySamePoint);
					return false;
				}
			}

			return true;
		}
		#endregion
	}
}
