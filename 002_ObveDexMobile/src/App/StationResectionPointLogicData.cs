/*
 * Holds the state of a resection station setup, consisting of the target list, the calculation
 * result, the computed station coordinate and the stored setup parameters. The dimension is loaded
 * from the stored parameters when the object is built and can be written back later. Each target
 * carries its coordinate, its raw observation, a Checked flag and its residual.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using System.Collections.Generic;


namespace ObveDex.Mobile.App
{
	public class StationResectionPointLogicData : BaseStationData
	{
		public StationResectionPointLogicData(DataCenter dataCenter, bool isFormCtrl)
			: base(dataCenter)
		{
			InstrumnetHeightData.Clear();

			CoordResection = new SurveyCoordinate();

			ResectionArray = new List<ResectionArray>();

			ResectionResult = new Common.Calculation.ResectionResult();

			IsFormCtrl = isFormCtrl;

			Prm = new StationSetupPrmIO();
			// SetParameter reads the parameters again and takes the dimension from them.
			Prm.Read();

			SetParameter();

			IsResection = true;
		}

		public SurveyCoordinate CoordResection { get; set; }


		public List<ResectionArray> ResectionArray { get; set; }

		public Common.Calculation.ResectionResult ResectionResult { get; set; }

		public StationSetupPrmIO Prm { get; private set; }

		public bool IsResection { get; set; }

		/// <summary>
		/// Empties the targets, the height data and the computed coordinate. The result, the
		/// parameters and the dimension are kept.
		/// </summary>
		public void Clear()
		{
			if (this.ResectionArray != null)
			{
				this.ResectionArray.Clear();
			}
			InstrumnetHeightData.Clear();
			CoordResection = new SurveyCoordinate();
		}

		internal bool SetParameter()
		{
			if (Prm != null)
			{
				Prm.Read();
				Dimention = Prm.Dimention;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the dimension is changed before writing. The other parameters keep their values
		/// from the last read.
		/// </summary>
		internal void WriteParameter()
		{
			if (Prm != null)
			{
				Prm.Dimention = Dimention;
				Prm.Write();
			}
		}
	}

	public class ResectionArray
	{
		public ResectionArray()
		{
			Coord = new SurveyCoordinate();
			// New targets start checked, so they take part in the resection by default.
			Checked = true;
			TSRawData = new TSRawData();
			ResectionResidual = new Common.Calculation.ResectionResidual();
		}
		public SurveyCoordinate Coord { get; set; }
		public bool Checked { get; set; }
		public TSRawData TSRawData { get; set; }
		public Common.Calculation.ResectionResidual ResectionResidual { get; set; }
	}

}
