/*
 * Produces the CSV output file. Import is not supported. Export builds the rows by stepping
 * through a chain of State objects starting at CSVSurfaceState, until a step returns null, and
 * checks for cancellation after each step. ExportFileMain then writes the rows with per-row
 * progress.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.DataExchange
{
	/// <summary>
	/// CSV成果品(出力)
	/// </summary>
	internal class CSVSurface : Context
	{
		#region private Fields
		private const int TIMEOUT = 3000;
		#endregion

		#region Constructor
		public CSVSurface()
		{
			Initialize();
		}
		#endregion

		#region Import
		/// <summary>
		/// 取り込み(未対応)
		/// </summary>
		/// <param name="param">データ管理センター間でのやりとり情報</param>
		/// <param name="stream">データストリーム</param>
		/// <returns>取り込みは未対応のため、常に例外を返します.</returns>
		public async override Task<Context.ImportAsyncData> Import(DataExchangeParam param, DataStream stream) 
		{
			// Every call throws ERR_NOT_IMPLEMENTED, so callers must not offer import for this
			// format.
			throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NOT_IMPLEMENTED);
		}
		#endregion

		#region Export
		/// <summary>
		/// 出力
		/// </summary>
		/// <param name="param">データ管理センター間でのやりとり情報</param>
		public override void Export(DataExchangeParam param, DataStream stream)
		{
			// If param or stream is null, nothing is written and no progress is reported.
			if (param != null && stream != null)
			{
				StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
				ProgressReport(0d, 10d);

				// 状態遷移でCSVの行を作成する
				var lines = new List<string>();
				State exportState = new CSVSurfaceState();
				while (exportState != null)
				{
					List<string> outRow;

					// Each step returns the next state and its rows through outRow. A null next
					// state ends the chain.
					exportState = exportState.ExportExecute(this, param, out outRow);

					// lines にcsvファイルの行を詰め込む。
					lines.AddRange(outRow);

					CheckCancel();

				}//ループ終わり

				ProgressReport(10d, 99d);
				// 進捗値算出
				double start = 10d;
				double increment = 0;
				// The 10 to 99 progress band is split over the rows: 178 rows give 0.5 per row.
				// With no rows the increment is 99.
				if (lines.Count != 0)
				{
					increment = (99d - 10d) / lines.Count;
				}
				else
				{
					increment = 99d;
				}

				ExportFileMain(stream, lines, start, increment);
			}
		}
		#endregion
	}//class end
}//namespace end
