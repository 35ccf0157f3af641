/*
 * Provides a settings screen with four on/off toggles, one for each scan density class: coarse,
 * standard, fine and superfine. OnInitialzeView loads the four flags through
 * ScanSortPrmIO.ReadSortType and shows them. WriteParameter reads the sort-type settings again,
 * overwrites only these four flags and writes them back. Anything else ReadSortType loads is kept
 * as read.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	/// <summary>点検スキャンデータ並び順：表示条件を扱う画面のクラスです。</summary>
	public class DataExchangeExportScanSortTypeView : BaseView
	{
		/// <summary>
		/// インスタンスの作成
		/// </summary>
		public DataExchangeExportScanSortTypeView()
		{
			// Creates the four toggles so they exist before OnInitialzeView assigns their Item
			// values.
			Initialize();
		}

		/// <summary>
		/// Holds the settings object most recently read, either by OnInitialzeView or by
		/// WriteParameter.
		/// </summary>
		private ScanSortPrmIO SortItem { get; set; }

		/// <summary>
		/// 画面上に表示される項目を初期化を行います。
		/// </summary>
		private void Initialize()
		{
			// The toggles are added from coarsest to finest, and that is their order in the list.
			ViewList = new List<BaseViewObject>();

			LayoutType = LayoutType.Setting;

			ViewDensityTypeCoarse = new ViewBool();
			ViewDensityTypeCoarse.TextMain = Properties.Resources.SurveyScanDensityType_Coarse;
			ViewList.Add(ViewDensityTypeCoarse);

			ViewDensityTypeStandard = new ViewBool();
			ViewDensityTypeStandard.TextMain = Properties.Resources.SurveyScanDensityType_Standard;
			ViewList.Add(ViewDensityTypeStandard);

			ViewDensityTypeFine = new ViewBool();
			ViewDensityTypeFine.TextMain = Properties.Resources.SurveyScanDensityType_Fine;
			ViewList.Add(ViewDensityTypeFine);

			ViewDensityTypeSuperfine = new ViewBool();
			ViewDensityTypeSuperfine.TextMain = Properties.Resources.SurveyScanDensityType_Superfine;
			ViewList.Add(ViewDensityTypeSuperfine);
		}

		/// <summary>密度「粗い」のデータを表示するか。</summary>
		public ViewBool ViewDensityTypeCoarse { get; private set; }

		/// <summary>密度「標準」のデータを表示するか。</summary>
		public ViewBool ViewDensityTypeStandard { get; private set; }

		/// <summary>密度「細かい」のデータを表示するか。</summary>
		public ViewBool ViewDensityTypeFine { get; private set; }

		/// <summary>密度「超細かい」のデータを表示するか。</summary>
		public ViewBool ViewDensityTypeSuperfine { get; private set; }

		/// <summary>ビューを表示しているタブページの名前。</summary>
		public static string TabName
		{
			get
			{
				return Properties.Resources.DataOperationSortTab_Type;
			}
		}

		/// <summary>
		/// View表示後にロックをした状態で行う処理を通知するメソッド
		/// </summary>
		public override void OnInitialzeView()
		{
			// ReadSortType loads the density flags into a fresh object, and each one is copied
			// into its matching toggle below.
			SortItem = new ScanSortPrmIO();
			SortItem.ReadSortType();

			// 画面表示更新
			ViewDensityTypeCoarse.Item = SortItem.DensityTypeCoarse;
			ViewDensityTypeStandard.Item = SortItem.DensityTypeStandard;
			ViewDensityTypeFine.Item = SortItem.DensityTypeFine;
			ViewDensityTypeSuperfine.Item = SortItem.DensityTypeSuperfine;
		}

		/// <summary>設定値を保存します。</summary>
		/// <returns>成功したらtrueを返す。</returns>
		public bool WriteParameter()
		{
			// The settings are read again here instead of reusing the object from OnInitialzeView.
			// The write therefore starts from the stored values and changes only the four flags.
			SortItem = new ScanSortPrmIO();
			SortItem.ReadSortType();
			
			SortItem.DensityTypeCoarse = ViewDensityTypeCoarse.Item;
			SortItem.DensityTypeStandard = ViewDensityTypeStandard.Item;
			SortItem.DensityTypeFine = ViewDensityTypeFine.Item;
			SortItem.DensityTypeSuperfine = ViewDensityTypeSuperfine.Item;

			SortItem.WriteSortType();

			return true;
		}
	}
}
