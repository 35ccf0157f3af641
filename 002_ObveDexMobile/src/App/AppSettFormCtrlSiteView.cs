/*
 * Settings screen with a single on/off switch bound to IsCalcCorrectionScale of CorrectionPrmIO.
 * OnInitialzeView loads the switch, and DoWork saves it after a fresh Read. The switch has no
 * StackPath, so DoWork writes no stacks and OnSetStackItems is not overridden.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class AppSettFormCtrlSiteView : BaseView
	{
		#region コンストラクタ

		public AppSettFormCtrlSiteView()
		{
			Initialize();
		}

		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Properties.Resources.AppSettTitle_FormCtrl;
			LayoutType = LayoutType.Setting;

			// 縮尺補正係数自動計算のON/OFF
			ViewCalc = new ViewBool();
			ViewCalc.TextMain = Properties.Resources.FormCtrlSettings_CalcScaleFactor;
			ViewCalc.IsGoneIcon = true;
			ViewList.Add(ViewCalc);
		}

		public ViewBool ViewCalc { get; private set; }
		#endregion

		public static string TabName { get { return Properties.Resources.FormCtrlSettings_TabJob; } }

		public override void OnInitialzeView()
		{
			CorrectionPrmIO io = new CorrectionPrmIO();
			io.Read();
			ViewCalc.Item = io.IsCalcCorrectionScale;
		}

		/// <summary>
		/// Read runs first, so only IsCalcCorrectionScale differs from the loaded values when Write
		/// runs.
		/// </summary>
		public void DoWork()
		{
			CorrectionPrmIO io = new CorrectionPrmIO();
			io.Read();
			io.IsCalcCorrectionScale = ViewCalc.Item;

			io.Write();
		}
	}
}
