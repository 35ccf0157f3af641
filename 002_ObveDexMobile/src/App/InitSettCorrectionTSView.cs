/*
	概要:			TSCorrectionView  class
					補正設定画面描画
	作成日:			2012.10.12
	更新:			(1)2018-03-04 クイックコードB対応
					(2)2019-09-02 sc2204対応
*/
using System;

namespace ObveDex.Mobile.App {
	/// <summary>
	/// 補正設定画面
	/// </summary>
	public class InitSettCorrectionTSView : Common.BaseView {
		#region Property
		
		/// <summary>TS通信コントロール LogoScanの場合はnull</summary>
		private Communications.TSControl TSControl { get; set; }
		#endregion

		#region Method (public)

		/// <param name="dataCenter">DataCenterインスタンス</param>
		/// <param name="tsControl">TS通信コントロール</param>
		public InitSettCorrectionTSView(DataCenter dataCenter, Communications.TSControl tsControl) {
			// The instance is kept because the change handlers and DoWork reach the instrument
			// through this property after construction; null means no instrument is connected.
			TSControl = tsControl;
			Initialize(dataCenter, tsControl);
		}
		#endregion

		#region Property

		/// <summary>気象補正　ON OFF</summary>
		public Common.ViewBool ViewWeather { get; private set; }
		/// <summary>温度</summary>
		public Common.ViewTemperature ViewTemperature { get; private set; }
		/// <summary>気圧</summary>
		public Common.ViewPressure ViewPressure { get; private set; }
		/// <summary>PPM</summary>
		public Common.ViewDistance ViewPPM { get; private set; }
		/// <summary>CRC補正で使用しているスケール</summary>
		public Common.ViewDetail ViewScale { get; private set; }
		/// <summary>投影補正</summary>
		public Common.ViewDetail ViewProjection { get; private set; }
		/// <summary>CRC補正</summary>
		public Common.ViewDetail ViewDifference { get; private set; }
		#endregion

		/// <summary>画面タブ名称</summary>
		public static string TabName {
			get { return Properties.Resources.UtilityInitSettTab_Corr; }
		}

		#region OnInitialzeView

		/// <summary>
		/// 初期表示
		/// </summary>
		public override void OnInitialzeView() {
			// The saved values replace what Initialize put into the rows, including the PPM that
			// Initialize asked the instrument for.
			CorrectionPrmIO io = new CorrectionPrmIO();
			io.Read();

			ViewTemperature.Item = io.Temperature;
			ViewPressure.Item = io.Pressure;
			ViewPPM.Item = (Common.Distance)io.PPM;
			ViewWeather.Item = io.CorrectionMeteorological;
		}
		#endregion

		#region DoWork

		/// <summary>
		/// 補正設定を反映
		/// </summary>
		public void DoWork() {
			// Reading before assigning means any fields this screen does not set keep their stored
			// values when Write saves the record.
			CorrectionPrmIO io = new CorrectionPrmIO();
			io.Read();

			io.CorrectionMeteorological = ViewWeather.Item;
			io.Temperature = ViewTemperature.Item;
			io.Pressure = ViewPressure.Item;
			// PPM is saved only when the user types it in. When the instrument computes it, or
			// none is connected, the stored PPM stays as read. For example, with a Brimeto
			// instrument CheckCalcPPM returns true, so io.PPM is left unchanged.
			if (CheckCalcPPM(TSControl) == false) {
				io.PPM = (double)ViewPPM.Item;
			}
			io.Write();
			// Runs only after the parameters are written, so the stacks record the values that
			// were just saved.
			WriteStack();
		}

		/// <summary>
		/// スタック書き込み
		/// </summary>
		private void WriteStack() {
			// Both stacks are written before either is read back, so each list is reloaded after
			// the new temperature and pressure have been added.
			ViewTemperature.WriteStack();
			ViewPressure.WriteStack();
			ViewTemperature.ReadStack();
			ViewPressure.ReadStack();
		}
		#endregion

		#region OnSetStackItems

		/// <summary>
		/// スタックの内容を設定する
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public override async System.Threading.Tasks.Task OnSetStackItems(Common.SelectItemData item) {
			// Only the temperature and pressure rows have stacks. A stack pick made while any
			// other row is selected is ignored.
			if (SelItem == ViewTemperature) {
				await ViewTemperature.SetStackItem(item);
			} else if (SelItem == ViewPressure) {
				await ViewPressure.SetStackItem(item);
			}
		}
		#endregion

		#region Method (private)

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="dataCenter">DataCenterインスタンス</param>
		/// <param name="tsControl">TS通信コントロール</param>
		private void Initialize(DataCenter dataCenter, Communications.TSControl tsControl) {
			// Rows appear in the order they are added: weather, temperature, pressure, PPM, then
			// any job rows.
			ViewList = new System.Collections.Generic.List<Common.BaseViewObject>();
			ViewTitle = Properties.Resources.MainMenu_Utility_InitSett;
			LayoutType = Common.LayoutType.Setting;

			ViewWeather = new Common.ViewBool();
			ViewWeather.TextMain = Properties.Resources.SettingsCorrection_Meteorological;
			ViewWeather.IsGoneIcon = true;
			ViewWeather.SelectedChanged += new EventHandler(weather_SelectedChanged);
			ViewList.Add(ViewWeather);

			ViewTemperature = new Common.ViewTemperature();
			ViewTemperature.TextMain = Properties.Resources.SettingsCorrection_Temperature;
			ViewTemperature.IsGoneIcon = true;
			ViewTemperature.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewTemperature.StackPath = Common.StackTool.GetStackPath(null, "Common\\Temperature");
			ViewTemperature.SelectedChanged += new EventHandler(tempPress_SelectedChanted);
			ViewList.Add(ViewTemperature);

			ViewPressure = new Common.ViewPressure();
			ViewPressure.TextMain = Properties.Resources.SettingsCorrection_Pressure;
			ViewPressure.IsGoneIcon = true;
			ViewPressure.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewPressure.StackPath = Common.StackTool.GetStackPath(null, "Common\\Pressure");
			ViewPressure.SelectedChanged += new EventHandler(tempPress_SelectedChanted);
			ViewList.Add(ViewPressure);

			ViewPPM = new Common.ViewDistance();
			ViewPPM.TextMain = "PPM";
			ViewPPM.IsGoneIcon = true;
			// The row is locked when the instrument computes PPM or when no instrument is
			// connected, because there is nothing for the user to type.
			ViewPPM.ReadOnly = CheckCalcPPM(tsControl);
			ViewPPM.Round = 1;
			ViewPPM.UnitString = "ppm";
			ViewList.Add(ViewPPM);
			// CalcPPM gives the instrument's value only when an instrument is connected and
			// computes PPM. In every other case the row shows DataEmpty.
			ViewPPM.Item = CalcPPM(tsControl);


			// AddList takes the list by ref, and a property cannot be passed by ref, so the list
			// goes through a local variable.
			System.Collections.Generic.List<Common.BaseViewObject> list = ViewList;

			DBManager.JobInfo ji = dataCenter.JobInfo;
			// With no job loaded, the scale, projection and CRC rows are left out.
			if (ji != null) {
				Common.ListTool.AddList(Properties.Resources.JobManagerDetail_MapScale, ji.MapScale.ToString("f6"), ref list);
				Common.ListTool.AddList(Properties.Resources.JobManagerDetail_ProjectionCorrection, ji.UseProjectionCorrection, ref list);
				Common.ListTool.AddList(Properties.Resources.JobManagerDetail_CRCorrection, ji.UseCRCorrection, ref list);
			}
		}

		/// <summary>
		/// 気象補正 ON OFF
		/// </summary>
		private void weather_SelectedChanged(object sender, EventArgs e) {
			try {
				// Turning weather correction off locks temperature and pressure; turning it on
				// unlocks them.
				ViewPressure.ReadOnly = !ViewWeather.Item;
				ViewTemperature.ReadOnly = !ViewWeather.Item;

				if (ViewWeather.Item) {
					if (TSControl != null) {
						// Temperature and pressure must reach the instrument before CalcPPM runs,
						// so that the PPM it returns reflects the new values.
						TSControl.Temperature = ViewTemperature.Item;
						TSControl.Pressure = ViewPressure.Item;
						ViewPPM.Item = CalcPPM(TSControl);
						// The instrument takes an integer PPM, so the fraction is cut off toward
						// zero. For example, 12.7 is sent as 12.
						TSControl.PPM = (int)(double)ViewPPM.Item;
					} else {
						// With no instrument, CalcPPM always returns DataEmpty, so the row is
						// cleared.
						Common.Distance dist = CalcPPM(TSControl);
						ViewPPM.Item = dist;
					}
				} else {
					if (TSControl != null) {
						// While correction is off, the instrument gets zero and the screen shows
						// an empty PPM.
						TSControl.PPM = 0;
					}
					ViewPPM.Item = Common.Distance.DataEmpty;
				}
			} catch (Exception ex) {
				Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// 温度・気圧
		/// </summary>
		private void tempPress_SelectedChanted(object sender, EventArgs e) {
			try {
				// Without an instrument, editing temperature or pressure leaves the PPM row
				// unchanged.
				if (TSControl!=null) {
					TSControl.Temperature = ViewTemperature.Item;
					TSControl.Pressure = ViewPressure.Item;
					ViewPPM.Item = CalcPPM(TSControl);
				}
			} catch (Exception ex) {
				Common.MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// PPMを算出可能かをチェック
		/// </summary>
		/// <param name="tsControl">TS通信コントロール</param>
		/// <returns>true=TS側で算出(入力不可)</returns>
		private static bool CheckCalcPPM(Communications.TSControl tsControl) {
			// Returns true when the instrument calculates PPM itself: any Bellerio model except
			// NT_ETC, any Brimeto, or no instrument at all. Any other protocol is entered by hand.
			if (tsControl != null) {
				if (tsControl.InstInformation.Protocol == Communications.TSControl.TSProtocolType.Bellerio) {
					if (tsControl.InstInformation.ID != Communications.TSControl.TotalStationID.NT_ETC) {
						return true;
					}
				} else if (tsControl.InstInformation.Protocol == Communications.TSControl.TSProtocolType.Brimeto) {
					return true;
				}
			} else {
				return true;
			}
			return false;
		}

		/// <summary>
		/// PPMを算出
		/// </summary>
		/// <param name="tsControl">TS通信コントロール</param>
		/// <returns></returns>
		private static Common.Distance CalcPPM(Communications.TSControl tsControl) {
			// CheckCalcPPM also returns true for null, so the extra null test is what makes the
			// no-instrument case empty.
			if (CheckCalcPPM(tsControl) && tsControl != null) {
				// GetDistPPM is static, so the value does not come from the tsControl instance
				// passed in.
				return (Common.Distance)Communications.TSControl.GetDistPPM();
			} else {
				return Common.Distance.DataEmpty;
			}
		}
		#endregion
	}
}
