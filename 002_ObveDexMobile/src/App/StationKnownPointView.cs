/*
 * Sets up a station from known points, using rows for the instrument coordinate, instrument height
 * and the way it is measured, the backsight (BS) coordinate and the BS angle. OnInitialzeView
 * reloads the stored setup into Data, decides which rows are visible and fills them. DoWork copies
 * the rows back into Data, validates them, saves the row stacks and commits the values. The setup
 * way decides the BS handling. In coordinate mode the BS point is validated and the BS angle is
 * computed from the two coordinates. In angle mode the BS angle is taken as entered and the BS
 * coordinate row is hidden.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	public class StationKnownPointView : BaseReferencePositionView
	{
		#region 定数・コールバック

		/// <summary>
		/// Setting is an alias of Settings with the same value 0.
		/// </summary>
		public enum OptionMenuItem
		{
			Settings = 0,
			Setting = Settings,
		}

		/// <summary>
		/// Holds at most one callback, registered through SetCoordInstChanged and raised when the
		/// instrument coordinate selection changes.
		/// </summary>
		private Action CoordInstChanged;
		#endregion

		#region 内部処理
		private StationKnownPointView()
		{
		}

		/// <summary>
		/// Initialize must run before SetSearchPointType, which writes to the coordinate rows it
		/// creates. The control-point flag is reset here and set again by CheckViewData on a
		/// successful check.
		/// </summary>
		public StationKnownPointView(StationKnownPointLogicData stationKnownPointLogicData)
		{
			Initialize(stationKnownPointLogicData.DataCenter);
			Data = stationKnownPointLogicData;
			Data.IsUseControlAndBMPoint = StationCoordCheckTool.ControlAndBMPointType.Reset;

			SetSearchPointType(Data.IsFormCtrl);
		}

		private StationKnownPointLogicData Data { get; set; }

		/// <summary>
		/// Rows are added in display order. The instrument and BS coordinate stack paths are tied
		/// to the data center, while the height and angle stack paths pass null. ViewHeightInstWay
		/// is bound to ViewHeightInst so that both rows work together.
		/// </summary>
		private void Initialize(DataCenter dataCenter)
		{
			ViewList = new List<BaseViewObject>();

			ViewTitle = Properties.Resources.StationTitle_KnownPoint;

			LayoutType = LayoutType.Normal;

			//―――　器械点　――――――
			ViewCoordInst = new ViewSurveyCoordinate(dataCenter);
			ViewCoordInst.TextMain = Properties.Resources.StationDetail_CoordInstrument;
			ViewCoordInst.StackPath = StackTool.GetStackPath(dataCenter, "Station\\CoordInst");
			ViewCoordInst.SelectedChanged += coordInst_SelectedChanged;
			ViewList.Add(ViewCoordInst);

			//―――　器械高/器械高観測方法　――――――
			ViewHeightInst = new ViewDistance();
			ViewHeightInst.TextMain = Properties.Resources.StationDetail_HeightInstrument;
			ViewHeightInst.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewHeightInst.StackPath = StackTool.GetStackPath(null, "Station\\InstHieght");
			ViewList.Add(ViewHeightInst);

			ViewHeightInstWay = new ViewInstrumentHeightWay();
			ViewHeightInstWay.SetInstance(ViewHeightInst, false);
			ViewList.Add(ViewHeightInstWay);

			//――― BS点 ――――――	
			ViewCoordBS = new ViewSurveyCoordinate(dataCenter);
			ViewCoordBS.TextMain = Properties.Resources.StationDetail_CoordBS;
			ViewCoordBS.StackPath = StackTool.GetStackPath(dataCenter, "Station\\CoordBS");
			ViewList.Add(ViewCoordBS);

			//――― BS切手角 ――――――	
			ViewAngleBS = new ViewAngle();
			ViewAngleBS.TextMain = Properties.Resources.StationDetail_BSAngle;
			ViewAngleBS.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewAngleBS.StackPath = StackTool.GetStackPath(null, "Station\\AngleBS");
			ViewList.Add(ViewAngleBS);
		}

		private void coordInst_SelectedChanged(object sender, EventArgs e)
		{
			try
			{
				// Any exception from the callback is shown through MesBox rather than passed back
				// into the event source.
				if (CoordInstChanged != null)
				{
					CoordInstChanged();
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		private void SetSearchPointType(bool mode)
		{
			CoordSelectModule.Type searchPointType;

			// false restricts both coordinate rows to control and BM points, and true allows any
			// coordinate point. Both rows always share the same search type.
			if (mode == false)
			{
				searchPointType = CoordSelectModule.Type.ControlAndBMPoint;
			}
			else
			{
				searchPointType = CoordSelectModule.Type.CoordPoint;
			}

			ViewCoordInst.SearchPointType = searchPointType;
			ViewCoordBS.SearchPointType = searchPointType;
		}

		#region "85Plus対応 2016/04/11"
		public ViewSurveyCoordinate ViewCoordInst { get; private set; }
		public ViewDistance ViewHeightInst { get; private set; }
		public ViewInstrumentHeightWay ViewHeightInstWay { get; private set; }
		public ViewSurveyCoordinate ViewCoordBS { get; private set; }
		public ViewAngle ViewAngleBS { get; private set; }
		#endregion

		#endregion


		#region 公開処理
		public override List<SelectItemData> OptionMenuDatas
		{
			get
			{
				List<SelectItemData> list = new List<SelectItemData>();

				SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.CommonCaption_Settings, OptionMenuItem.Settings, ref list);

				return list;
			}
		}

		public async Task<bool> DoWork()
		{
			StationKnownPointLogicData data = Data;
			// Order matters here. The row values are copied into Data first, stacks are written
			// only after validation passes, and SetData then stores the row items again. In
			// coordinate mode, SetData replaces the entered BS angle with one computed from the
			// coordinates.
			GetViewData(ref data);

			if (await CheckInputData(data, ViewCoordInst.SearchPointType) == false) return false;

			WriteStack();
			return SetData(ref data, ViewCoordInst.Item, ViewCoordBS.Item, ViewHeightInstWay.InstrumnetHeightData, ViewAngleBS.Item);
		}

		private void GetViewData(ref StationKnownPointLogicData data)
		{
			if (data != null)
			{
				data.CoordInst = ViewCoordInst.Item;
				// The height data is copied into Data's existing object rather than replacing it.
				data.InstrumnetHeightData.Copy(ViewHeightInstWay.InstrumnetHeightData);
				data.CoordBS = ViewCoordBS.Item;
				data.AngleBS = ViewAngleBS.Item;
			}
		}

		/// <summary>
		/// Returns false at once when the data, its data center or the instrument coordinate is
		/// null. The instrument point is checked first, and the BS point is checked only in
		/// coordinate mode.
		/// </summary>
		private static async Task<bool> CheckInputData(
			StationKnownPointLogicData data,
			CoordSelectModule.Type searchPointType)
		{
			if (data != null && data.DataCenter != null && data.CoordInst != null)
			{
				DataCenter dataCenter = data.DataCenter;

				//	器械点
				if (await CheckViewDataInst(data, data.CoordInst))
				{
					if (data.StationSetupWay == StationSetupPrmIO.Station_SetupWay.Coordinate)
					{
						//	BS点    
						if (await CheckViewDataBS(data, data.CoordBS))
						{
							//	同座標(器械＝＞器械へのアンドゥ操作を行う可能性があるため、座標を比較する直前にチェックを入れています。)
							if (RoundCalc.Equals2D(data.CoordInst.Coordinate, data.CoordBS.Coordinate))
							{
								MesBox.ShowWarning(Properties.Resources.StationMessage_SameCoord);
								return false;
							}

							//	斜距離
							if (await CheckSlopeDistanceToBSPoint(
								dataCenter,
								data.CoordInst, searchPointType,
								data.CoordBS) == false)
							{
								return false;
							}

							return true;
						}
					}
					else
					{
						// In angle mode, a search restricted to control and BM points is rejected
						// with a warning asking the user to switch the BS way to coordinate.
						if (searchPointType == CoordSelectModule.Type.ControlAndBMPoint)
						{
							await MesBox.ShowWarningAsync(Properties.Resources.StationMessage_ChangeBSWayToCoordinate);
							return false;
						}
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// In coordinate mode the angleBS argument is ignored. In angle mode coordBS is ignored and
		/// Data keeps whatever BS coordinate it already had.
		/// </summary>
		private static bool SetData(ref StationKnownPointLogicData data,
									SurveyCoordinate coordInst,
									SurveyCoordinate coordBS,
									InstrumnetHeightData instrumnetHeightData,
									Angle angleBS)
		{
			if (data != null && coordInst != null)
			{
				// 器械
				data.CoordInst = coordInst;
				data.InstrumnetHeightData.Copy(instrumnetHeightData);

				// BS
				if (data.StationSetupWay == StationSetupPrmIO.Station_SetupWay.Coordinate)
				{
					data.CoordBS = coordBS;
					Angle dispBSAngle = CalcBSAngle(coordInst, coordBS);
					data.AngleBS = dispBSAngle;
				}
				else
				{
					data.AngleBS = angleBS;
				}

				return true;
			}
			return false;
		}

		private static async Task<bool> CheckViewDataInst(
			StationKnownPointLogicData data,
			SurveyCoordinate coordInst)
		{
			// A null coordinate shows the "select instrument coordinate" warning and fails.
			if (data != null && coordInst != null)
			{
				return await CheckViewData(
					data,
					coordInst,
					Properties.Resources.StationMessage_SelectHICoord);
			}
			MesBox.ShowWarning(Properties.Resources.StationMessage_SelectHICoord);
			return false;
		}

		private static async Task<bool> CheckViewData(
			StationKnownPointLogicData data,
			SurveyCoordinate coord,
			string message)
		{
			// Runs the basic coordinate check with the given message first, then the known-point
			// check with a fresh tool. On success Data takes the tool's control-point flag, so in
			// coordinate mode the BS check's result replaces the instrument's.
			if (StationCoordCheckTool.CheckCoordinate(coord, message))
			{
				StationCoordCheckTool tool = new StationCoordCheckTool(false);
				if (await CheckCoordKnowPoint(
					data.DataCenter,
					coord,
					data.Dimention,
					data.CalcHeightInstrument,
					tool))
				{
					data.IsUseControlAndBMPoint = tool.IsUseControlAndBMPoint;
					return true;
				}
			}
			return false;
		}

		private static async Task<bool> CheckCoordKnowPoint(DataCenter dataCenter,
															SurveyCoordinate coord,
															Dimention dimention,
															bool calcHeightInstrument,
															StationCoordCheckTool tool)
		{
			// In 3D, a point without a height blocks the setup when the instrument height is
			// calculated. Otherwise the point still goes through the control/BM check, and only
			// after that passes is a warning shown and the check passed. In 2D the height is not
			// examined.
			if (dimention == Dimention.Dimention_3D)
			{
				if (coord.Coordinate.Z == Distance.DataEmpty)
				{
					if (calcHeightInstrument)
					{
						MesBox.ShowWarning(Properties.Resources.CommonMessage_NotHgtData_NotGo);
						return false;
					}
					else
					{
						if (await tool.CheckCoordinate_ControlOrBMPoint(dataCenter, coord) == false) return false;

						MesBox.ShowWarning(Properties.Resources.StationMessage_NotHgtData_Go);
						return true;
					}
				}

				return await tool.CheckCoordinate_ControlOrBMPoint(dataCenter, coord);
			}
			else
			{
				return await tool.CheckCoordinate_ControlOrBMPoint(dataCenter, coord);
			}
		}


		private static async Task<bool> CheckViewDataBS(StationKnownPointLogicData data, SurveyCoordinate coordBS)
		{
			if (data != null && coordBS != null)
			{
				return await CheckViewData(
					data,
					coordBS,
					Properties.Resources.StationMessage_SelectBSCoord);
			}
			MesBox.ShowWarning(Properties.Resources.StationMessage_SelectBSCoord);
			return false;
		}

		private static async Task<bool> CheckSlopeDistanceToBSPoint(DataCenter dataCenter, 
																	SurveyCoordinate coordInst,
																	CoordSelectModule.Type searchPointType, 
																	SurveyCoordinate coordBS)
		{
			// The limit applies only to GNSS RTK stakeout jobs and is 150. A distance of at least
			// 151 is refused outright when the search is limited to control points and the debug
			// setting is Release. In every other case at that distance the user is asked. A
			// distance in [150, 151) is always asked. For example, 150.5 asks and 151.0 under
			// those control-point settings is refused. Distances below 150 pass.
			if (dataCenter.JobInfo.JobType == JobType.GNSSRTKStakeout)
			{
				Distance stationMaxLength = Distance.DataEmpty;
				stationMaxLength = (Distance)150;

				Distance slopeDistance = coordInst.Coordinate.CalcSlopeDistance(coordBS.Coordinate);

				if (slopeDistance >= (stationMaxLength + 1))//1Ｍ未満の誤差はどうでもいい
				{
					// 管理ポイントの場合
					if (searchPointType == CoordSelectModule.Type.ControlAndBMPoint)
					{
						DebugPrmIO prm = new DebugPrmIO();
						prm.Read();
						if (prm.OverRangeStationMsrMaxLength == DebugWay.Release)
						{
							await MesBox.ShowWarningAsync(
							   Properties.Resources.StationMessage_OverSlopeDistance);
							return false;
						}
						else
						{
							return await QueMes_OverSlopeDistance();
						}
					}
					else
					{
						return await QueMes_OverSlopeDistance();
					}
				}
				else if (stationMaxLength <= slopeDistance
						 && slopeDistance < (stationMaxLength + 1))
				{
					return await QueMes_OverSlopeDistance();
				}
			}

			return true;
		}

		private static async Task<bool> QueMes_OverSlopeDistance()
		{
			// Passes back the user's answer, so agreeing lets the setup continue.
			return await MesBox.ShowQuestionAsync(
				Properties.Resources.StationMeesage_OverSlopeDistanceKnown);
		}

		/// <summary>
		/// Computes the direction from the instrument to the BS point, then applies TurnHAngle.
		/// Returns DataEmpty when either point is null, when the BS point has no 2D position, or
		/// when the calculation status is not Success.
		/// </summary>
		private static Angle CalcBSAngle(SurveyCoordinate coordInst,  SurveyCoordinate coordBS)
		{
			if (coordInst != null && coordBS != null && coordBS.IsExist2D())
			{
				Common.Calculation.AngleDist angleDist;
				Common.Calculation.BasicCalc2D.Status status = Common.Calculation.BasicCalc2D.GetAngleDistFromCoord(
																	coordInst.Coordinate, coordBS.Coordinate, out angleDist);
				angleDist.HaVal = Common.Calculation.BasicCalc2D.TurnHAngle(angleDist.HaVal);
				if (status != ObveDex.Mobile.Common.Calculation.BasicCalc2D.Status.Success)
				{
					return Angle.DataEmpty;
				}
				return angleDist.HaVal;
			}
			else
			{
				return Angle.DataEmpty;
			}
		}

		private void WriteStack()
		{
			// The BS coordinate stack is written only in coordinate mode, while the other rows are
			// always written. The height-way setting is saved with WriteReg before the height
			// stack.
			ViewCoordInst.WriteStack();

			if (Data.StationSetupWay == StationSetupPrmIO.Station_SetupWay.Coordinate)
			{
				ViewCoordBS.WriteStack();
			}

			ViewAngleBS.WriteStack();
			ViewHeightInstWay.WriteReg();
			ViewHeightInst.WriteStack();
		}

		public override void OnInitialzeView()
		{
			// The setup way, dimension and height-calculation flag are re-read from storage every
			// time the view initializes. Visibility is set before the rows are filled.
			StationSetupPrmIO prm = new StationSetupPrmIO();
			prm.Read();

			StationKnownPointLogicData data = Data;
			if (data != null)
			{
				data.StationSetupWay = prm.StationSetupWay;
				data.Dimention = prm.Dimention;
				data.CalcHeightInstrument = prm.CalcHeightInstrument;
				data.InstrumnetHeightData.ReadReg();

				SetVislble(data.StationSetupWay, data.Dimention, data.CalcHeightInstrument);

				ViewCoordInst.Item = data.CoordInst;
				ViewHeightInstWay.InstrumnetHeightData = data.InstrumnetHeightData;
				ViewCoordBS.Item = data.CoordBS;
				ViewAngleBS.Item = data.AngleBS;
			}
		}

		private void SetVislble(
			StationSetupPrmIO.Station_SetupWay setupWay,
			Dimention dimention,
			bool calcHeightInstrument)
		{
			bool heightVisible = GetViewVisibleHeight(dimention, calcHeightInstrument);

			// Both cases give the height rows the same visibility, and only the BS row swap
			// differs. Any other setup way leaves visibility unchanged.
			switch (setupWay)
			{
				case StationSetupPrmIO.Station_SetupWay.Coordinate:
					{
						ViewVisibleBS = true;

						ViewHeightInst.Visible = heightVisible;
						ViewHeightInstWay.Visible = heightVisible;
					}
					break;
				case StationSetupPrmIO.Station_SetupWay.Angle:
					{
						ViewVisibleBS = false;

						ViewHeightInst.Visible = heightVisible;
						ViewHeightInstWay.Visible = heightVisible;
					}
					break;
			}
		}

		/// <summary>
		/// Write-only property. It shows exactly one of the BS coordinate row and the BS angle row.
		/// </summary>
		private bool ViewVisibleBS
		{
			set
			{
				ViewCoordBS.Visible = value;
				ViewAngleBS.Visible = !value;
			}
		}

		private static bool GetViewVisibleHeight(Dimention value, bool calcHeightInstrument)
		{
			// The height rows are shown only for 3D with a measured instrument height. For
			// example, 3D with a calculated height hides them, and 2D always hides them.
			return (value == Dimention.Dimention_3D) && (calcHeightInstrument == false);
		}

		public override void OnGetViewData()
		{
			// Copies the rows into Data without any validation.
			StationKnownPointLogicData data = Data;
			GetViewData(ref data);
		}

		#region  ユーザ コントロールより呼び出し

		public void SetCoordInstChanged(Action function)
		{
			// Only the first non-null callback is kept. Later calls are ignored, even calls with a
			// different function.
			if (CoordInstChanged == null) 
			{
				if (function != null) 
				{
					CoordInstChanged += function;
				}
			}
		}

		public override async Task OnSetStackItems(SelectItemData item)
		{
			// Only the height and BS angle rows accept stack items. A selection on any other row
			// does nothing.
			if (SelItem == ViewHeightInst)
			{
				await ViewHeightInst.SetStackItem(item);
			}
			else if (SelItem == ViewAngleBS)
			{
				await ViewAngleBS.SetStackItem(item);
			}
		}

		#endregion
		#endregion
	}
}
