/*
 * Screen that offers three checkbox filters for the GNSS ledger export. OnInitialzeView loads the
 * saved flag values from InportExportGNSSReportPrmIO into the checkboxes. DoWork copies the
 * checkbox states into the export filter passed to the constructor and also saves them for next
 * time.
 */
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
	public class DataExchangeExportFilterGNSSLedgerView : BaseView
	{
		#region - Constructor -

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DataExchangeExportFilterGNSSLedgerView(DataCenter dataCenter, DataExchangeParam.Export_FilterGNSSLedger filter)
		{
			// Keeps the filter object the caller passed in, so DoWork's changes are visible to
			// whoever created this view.
			DataCenter = dataCenter;
			ExportFilter = filter;
			Initialize();
		}

		private void Initialize()
		{
			// ViewList stays empty. The three checkboxes go in ViewListTop only.
			ViewList = new List<BaseViewObject>();

			ViewListTopBackColor = System.Drawing.Color.Empty;
			ViewListTop = new List<BaseViewObject>();

			ViewTitle = ObveDex.Mobile.App.Properties.Resources.DataExchangeExportGNSSTitle;

			LayoutType = LayoutType.Normal;

			// 出力～復命書までのフィルター
			ViewFilterSyuboKibo = new ViewBool
			{
				TextMain = ObveDex.Mobile.App.Properties.Resources.DataExchangeExportGNSS_SyuboKibo
			};
			ViewListTop.Add(ViewFilterSyuboKibo);

			// 座標交換データのフィルター
			ViewFilterCoordExchange = new ViewBool
			{
				TextMain = ObveDex.Mobile.App.Properties.Resources.DataExchangeExportGNSS_CoordExchange
			};
			ViewListTop.Add(ViewFilterCoordExchange);

			// 比較記録のフィルター
			ViewFilterDiff = new ViewBool
			{
				TextMain = ObveDex.Mobile.App.Properties.Resources.DataExchangeExportGNSS_Diff
			};
			ViewListTop.Add(ViewFilterDiff);

		}

		#endregion

		#region - Property -

		private DataCenter DataCenter { get; set; }
		private DataExchangeParam.Export_FilterGNSSLedger ExportFilter { get; set; }

		public ViewBool ViewFilterSyuboKibo { get; private set; }	// 出力～復命書
		public ViewBool ViewFilterCoordExchange { get; private set; }	// 座標交換データ
		public ViewBool ViewFilterDiff { get; private set; }	// 比較記録

		#endregion

		#region - Public Method -

		public override void OnInitialzeView()
		{
			var prm = new InportExportGNSSReportPrmIO();
			// Without this read the checkboxes would show the ViewBool defaults instead of the
			// saved choices.
			prm.Read();

			ViewFilterCoordExchange.Item = prm.IsCoordExchange;
			ViewFilterDiff.Item = prm.IsDiff;
			ViewFilterSyuboKibo.Item = prm.IsShuboKibo;
		}
		/// <summary>
		/// Okボタン押下時の処理
		/// </summary>
		public void DoWork()
		{
			var prm = new InportExportGNSSReportPrmIO();
			// Reading first means Write saves the loaded object with only these three flags
			// replaced.
			prm.Read();

			// The chained assignment sets the export filter from the checkbox and then copies the
			// same value into the saved settings.
			prm.IsCoordExchange = ExportFilter.IsCoordExchange = this.ViewFilterCoordExchange.Item;
			prm.IsDiff = ExportFilter.IsDiff = this.ViewFilterDiff.Item;
			prm.IsShuboKibo = ExportFilter.IsShuboKibo = this.ViewFilterSyuboKibo.Item;

			prm.Write();
		}


		#endregion
	}

}
