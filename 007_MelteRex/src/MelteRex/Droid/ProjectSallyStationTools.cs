/*
 * Writes survey station setups into the coordinate list and the scan database, and loads the last
 * stored station back into the shared scan parameter model. Both CreateStation overloads set the
 * model's instrument and backsight points, height type and height, and then call
 * Model.CreateStation. The resection branch needs that call to come first, because it reads
 * Model.Station.Id when it inserts a DbScanResection row and one measurement row per checked
 * point. UpdateStation rewrites the coordinates and height of the station the model currently
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectSally.DatabaseExtensions;
using ProjectSally.Model;
using ObveDex.Mobile.Common;
using System.Windows.Forms;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
	public class ProjectSallyStationTools
	{
		#region BellerioMeasure Code

		private static ScanParameterModel Model => ScanParameterModel.Instance();

		public static CoordDataModel CoordDataModel => CoordDataModel.Instance();

		/// <summary>
		/// Create station data.
		/// </summary>
		/// <param name="station">Station data</param>
		/// <param name="isRecord">Whether to register a new station</param>
		public static void CreateStation(Station station, bool isRecord, SurveyCoordinate coordBS = null)
		{
			// With isRecord false nothing is written: the last DbScanStation row (index Count - 1)
			// is loaded into the model, and if none is found the model stays as it was.
			if (false == isRecord)
			{
				var station_save = Logicross.Database.Database.Select<DbScanStation>();
				var station_find = Util.Find(station_save.ToList(), station_save.Count() - 1);
				if (station_find != null)
				{
					Model.InstrumentPoint = CoordDataModel.GetPointFromID(station_find.InstCoordId);
					Model.BacksightPoint = CoordDataModel.GetPointFromID(station_find.BSCoordId);
					Model.IsBottomNotch = station_find.IsBottomNotch();
					Model.InstrumentHeight = station_find.Hi;
					Model.Station = station_find;
					return;
				}
				return;
			}

			var coordinate_instrument = station.InstrumentCoordinate;
			Coordinate coordinate_target;
			// Without a given backsight coordinate, one is derived by passing GetTargetCoordinate
			// a made-up observation: the backsight angle, a vertical angle of π/2 (about 1.5708)
			// and a fixed slope distance of 10.0.
			if (coordBS != null)
				coordinate_target = coordBS.Coordinate;
			else
			{
				var tsrd = new TSRawData();
				tsrd.SetAngle(station.BackSightAngle, (Angle)(Math.PI / 2));
				tsrd.SetSlopeDistance((Distance)10.0);
				coordinate_target = station.GetTargetCoordinate(tsrd);
			}

			// Each new point takes a number from GetEmptyPointNo, and the model gets the point
			// read back by that number after AddCoord.
			var coordinate_inst = new DbCoordinateExt(coordinate_instrument.N, coordinate_instrument.E, coordinate_instrument.Z)
			{
				No = CoordDataModel.GetEmptyPointNo(),
				Name = station.InstrumentName
			};
			CoordDataModel.AddCoord(coordinate_inst);
			Model.InstrumentPoint = CoordDataModel.GetPoint(coordinate_inst.No);

			var coordinate_bs = new DbCoordinateExt(coordinate_target.N, coordinate_target.E, coordinate_target.Z)
			{
				No = CoordDataModel.GetEmptyPointNo(),
				Name = station.BackSightName
			};
			CoordDataModel.AddCoord(coordinate_bs);
			Model.BacksightPoint = CoordDataModel.GetPoint(coordinate_bs.No);
			Model.IsBottomNotch = station.InstrumnetHeightData.HeightMeasurementType == HeightMeasurementType.Bottom;
			Model.InstrumentHeight = station.InstrumnetHeightData.Height;
			Model.CreateStation();
		}

		/// <summary>
		/// Create station and resection data.
		/// </summary>
		/// <param name="station">Station data</param>
		/// <param name="resectionArray">Calculated resection</param>
		public static void CreateStation(Station station, List<ResectionArray> resectionArray)
		{
			// Only checked rows count. A null list or fewer than two checked rows falls through to
			// a plain station at the end, with a derived backsight.
			var enable = resectionArray?.Where(item => item.Checked);
			if (enable != null && 2 <= enable.Count())
			{
				ResectionArray backsight = null;
				foreach (var item in enable)
				{
					if (item.Checked && item.Coord.PointName == station.BackSightName)
					{
						backsight = item;
						break;
					}
				}
				// If no checked row has the station's backsight name, the resection is dropped and
				// the backsight direction is derived from the station alone.
				if (backsight == null)
				{
					CreateStation(station, true);
					return;
				}

				// If any checked row lacks a 3D coordinate, only the station is created, with the
				// backsight row's coordinates as its backsight point, and no resection rows are
				// written.
				if (enable.Where(item => item.Coord.IsExist3D()).Count() != enable.Count())
				{
					CreateStation(station, true, new SurveyCoordinate(backsight.Coord.Coordinate.N, backsight.Coord.Coordinate.E, backsight.Coord.Coordinate.Z));
					return;
				}

				var coordinate_bs = new DbCoordinateExt(backsight.Coord.Coordinate.N, backsight.Coord.Coordinate.E, backsight.Coord.Coordinate.Z)
				{
					No = CoordDataModel.GetEmptyPointNo(),
					Name = backsight.Coord.PointName
				};
				CoordDataModel.AddCoord(coordinate_bs);
				Model.BacksightPoint = CoordDataModel.GetPoint(coordinate_bs.No);

				// Instrument point.
				var coordinate_instrument = station.InstrumentCoordinate;
				var coordinate_inst = new DbCoordinateExt(coordinate_instrument.N, coordinate_instrument.E, coordinate_instrument.Z)
				{
					No = CoordDataModel.GetEmptyPointNo(),
					Name = station.InstrumentName
				};
				CoordDataModel.AddCoord(coordinate_inst);
				Model.InstrumentPoint = CoordDataModel.GetPoint(coordinate_inst.No);
				Model.IsBottomNotch = station.InstrumnetHeightData.HeightMeasurementType == HeightMeasurementType.Bottom;
				Model.InstrumentHeight = station.InstrumnetHeightData.Height;
				Model.CreateStation();

				// Insert into resection.
				var resection = new DbScanResection(Model.Station.Id, Model.InstrumentPoint.Id, Model.InstrumentHeight);
				Logicross.Database.Database.Insert(resection);

				// Insert into measurement.
				var measurement = new List<DbScanResectionMeasurement>();
				// First cannot throw here, because the backsight row was found by this name among
				// the checked rows; its measurement goes first in the list.
				ResectionArray first_resection = enable.Where(x => coordinate_bs.Name == x.Coord.PointName).First();
				measurement.Add(CreateScanResectionMeasurementDb(resection.Id, CoordDataModel.GetPoint(coordinate_bs.No).Id, first_resection.TSRawData));
				// Every other checked row becomes a new coordinate plus a measurement. For
				// example, checked rows A (backsight), B and C, all 3D, add points A, instrument,
				// B and C, and write one resection with three measurements. Other rows that share
				// A's name are skipped.
				foreach (ResectionArray item in enable)
				{
					if (coordinate_bs.Name != item.Coord.PointName)
					{
						var coordinate_resection = new DbCoordinateExt(item.Coord.Coordinate.N, item.Coord.Coordinate.E, item.Coord.Coordinate.Z)
						{
							No = CoordDataModel.GetEmptyPointNo(),
							Name = item.Coord.PointName
						};
						CoordDataModel.AddCoord(coordinate_resection);
						measurement.Add(CreateScanResectionMeasurementDb(resection.Id, CoordDataModel.GetPoint(coordinate_resection.No).Id, item.TSRawData));
					}
				}
				Logicross.Database.Database.Insert<DbScanResectionMeasurement>(measurement);
				return;
			}
			CreateStation(station, true);
		}

		/// <summary>
		/// Copies one raw total-station observation into a measurement row; the prism flag is true
		/// for any target type other than NoPrism.
		/// </summary>
		private static DbScanResectionMeasurement CreateScanResectionMeasurementDb(int resectionId, int pointId, TSRawData tsRawData)
		{
			return new DbScanResectionMeasurement(
							resectionId,
							pointId,
							tsRawData.TargetType != MeasureTarget.NoPrism,
							tsRawData.PrismConst,
							tsRawData.HorizontalAngle,
							tsRawData.VerticalAngle,
							tsRawData.SlopeDistance,
							tsRawData.TargetHeight);
		}
		
		/// <summary>
		/// 基準高を保存する
		/// </summary>
		public static void UpdateStation(Station station)
		{
			// Looks up the station row that matches the model's current station and uses the last
			// match (index Count - 1); a null result leaves everything unchanged.
			var instrumentCoordinates = Logicross.Database.Database.Select<DbScanStation>().Where(element => element.Id == Model.Station.Id);
			var station_update = Util.Find(instrumentCoordinates.ToList(), instrumentCoordinates.Count() - 1);

			if (station_update != null)
			{
				DbCoordinateExt instrument = CoordDataModel.GetPointFromID(station_update.InstCoordId);
				if (instrument != null)
				{
					// Station N, E and Z go into the point's X, Y and Z. An empty name keeps the
					// stored name, and AddCoord is called with the existing point to store the
					// change.
					instrument.X = station.InstrumentCoordinate.N;
					instrument.Y = station.InstrumentCoordinate.E;
					instrument.Z = station.InstrumentCoordinate.Z;
					if (station.InstrumentName.Length > 0)
					{
						instrument.Name = station.InstrumentName;
					}
					CoordDataModel.AddCoord(instrument);
					Model.InstrumentPoint = instrument;
				}

				// Height and height type are saved only when a height was entered;
				// Distance.DataEmpty skips all row updates and the model's height fields.
				if (station.InstrumnetHeightData.Height != Distance.DataEmpty)
				{
					// resection.
					var resection = Logicross.Database.Database.Select<DbScanResection>()
						.Where(element => element.ScanStationId == Model.Station.Id);
					var details = Logicross.Database.Database.Select<DbScanStationDetails>()
						.Where(element => element.ScanStationId == Model.Station.Id);
					var resection_find = Util.Find(resection.ToList(), resection.Count() - 1);
					var details_find = Util.Find(details.ToList(), details.Count() - 1);

					// If a resection row exists, the new height goes to both the station and the
					// resection; otherwise only the station and its details row are updated.
					if (resection_find != null)
					{
						station_update.Hi = resection_find.InstrumentHeight = station.InstrumnetHeightData.Height;
						details_find.HeightType = GetHeightType(station);

						Logicross.Database.Database.Update(station_update);
						Logicross.Database.Database.Update(resection_find);
						Logicross.Database.Database.Update(details_find);
					}
					else
					{
						station_update.Hi = station.InstrumnetHeightData.Height;
						details_find.HeightType = GetHeightType(station);

						Logicross.Database.Database.Update(station_update);
						Logicross.Database.Database.Update(details_find);
					}
					Model.Station = station_update;
					Model.InstrumentHeight = station.InstrumnetHeightData.Height;
					Model.IsBottomNotch = station.InstrumnetHeightData.HeightMeasurementType == HeightMeasurementType.Bottom;
				}
			}
		}


		/// <summary>
		/// Maps the app's height type to the Jxl type: Bottom stays Bottom, and any other value
		/// becomes Top.
		/// </summary>
		private static Brimeto.Jxl.Types.HeightMeasurementType GetHeightType(Station station)
		{
			return station.InstrumnetHeightData.HeightMeasurementType == HeightMeasurementType.Bottom
				 ? Brimeto.Jxl.Types.HeightMeasurementType.Bottom
				 : Brimeto.Jxl.Types.HeightMeasurementType.Top;
		}

		#endregion
	}
}
