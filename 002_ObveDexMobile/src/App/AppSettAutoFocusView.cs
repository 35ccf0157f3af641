/*
 * Presents three on/off auto-focus settings and moves them between the settings screen and two
 * stored parameter sets. OnInitialzeView loads the prism-lock flag from HardwarePrmIO and the
 * traverse and stakeout flags from AutoFocusPrmIO. DoWork reads each store again, overwrites only
 * these fields and writes it back, so other stored fields keep their values.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	public class AppSettAutoFocusView : BaseView
	{
		#region Constructor

		public AppSettAutoFocusView()
		{
			Initialize();
		}

		#endregion Constructor

		#region Initialize

		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Resources.AppSettTitle_AutoFocus;
			LayoutType = LayoutType.Setting;
			ViewPrismLockAF = new ViewBool();
			ViewPrismLockAF.TextMain = Resources.AppSettAutoFocus_PrismLock;
			ViewList.Add(ViewPrismLockAF);

			ViewTraverseAF = new ViewBool();
			ViewTraverseAF.TextMain = Resources.AppSettAutoFocus_Traverse;
			// The traverse toggle is always created and saved by DoWork, but only shown when the
			// Tsuikai package is present; hidden, it writes back whatever OnInitialzeView loaded.
			if (AppPackageTool.CheckPackage(AppPackage.Tsuikai))
			{
				ViewList.Add(ViewTraverseAF);
			}
			ViewStakeoutAF = new ViewBool();
			ViewStakeoutAF.TextMain = Resources.AppSettAutoFocus_Stakeout;
			ViewList.Add(ViewStakeoutAF);
		}

		public ViewBool ViewPrismLockAF { get; private set; }

		public ViewBool ViewTraverseAF { get; private set; }

		public ViewBool ViewStakeoutAF { get; private set; }

		public TSControl TSControl { get; private set; }

		#endregion Initialize

		#region Override

		public override void OnInitialzeView()
		{
			var hardPrm = new HardwarePrmIO();
			hardPrm.Read();

			ViewPrismLockAF.Item = hardPrm.AutoFocus;
			var af = new AutoFocusPrmIO();
			af.Read();
			ViewTraverseAF.Item = af.TraverseAF;
			ViewStakeoutAF.Item = af.StakeoutAF;
		}

		/// <summary>
		/// 作業の開始
		/// </summary>
		public bool DoWork(TSControl tsControl)
		{
			var hardPrm = new HardwarePrmIO();
			hardPrm.Read();
			hardPrm.AutoFocus = ViewPrismLockAF.Item;
			hardPrm.Write();
			// With a null tsControl only the stored setting changes; otherwise the instrument's
			// auto focus is switched at once and the control is kept in TSControl.
			if (tsControl != null)
			{
				tsControl.AutoFocusEnable = ViewPrismLockAF.Item;
				TSControl = tsControl;
			}

			var af = new AutoFocusPrmIO();
			af.Read();
			af.TraverseAF = ViewTraverseAF.Item;
			af.StakeoutAF = ViewStakeoutAF.Item;
			af.Write();

			return true;
		}

		#endregion Override
	}
}
