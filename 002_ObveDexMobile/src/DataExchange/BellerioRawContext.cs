using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
	/// <summary>
	/// Raw生データ(トータルステーション形式)コンテキスト制御（SS方式）
	/// </summary>
	internal class BellerioRawContext : Context
	{
		/// <summary>
		/// インポート
		/// </summary>
		/// <remarks>
		/// BellerioRawにはImportは無い
		/// </remarks>
		/// <param name="param">DataExchangeParam</param>
		/// <param name="stream">DataStream</param>
		/// <returns>ImportAsyncData</returns>
		public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// エクスポート
		/// </summary>
		/// <param name="param">DataExchangeParam</param>
		/// <param name="stream">DataStream</param>
		public override void Export(DataExchangeParam param, DataStream stream)
		{
			if (param != null && stream != null)
			{
				// StateMessage Set
				StateMessage = App.Properties.Resources.DataExchangeMessage_ExportCreateData;

				// The first 30% of progress covers building the lines, and 30 to 99% covers
				// writing them.
				ProgressReport(0, 30);
				// エクスポートデータ作成
				List<string> stringList = new List<string>();
				State state = new BellerioRawState();
				// States are run until one returns null, and each state's lines are added in
				// order.
				while (state != null)
				{
					List<string> localList;
					state = state.ExportExecute(this, param, out localList);
					stringList.AddRange(localList);
					// 中止判断
					CheckCancel();
				}

				ProgressReport(30, 99);
				double progressMin = 30;
				// Progress step per line, e.g. 138 lines gives (99-30)/138 = 0.5 each; an empty
				// list falls back to 99 to avoid dividing by zero.
				double progressBand = stringList.Count != 0 ? (99.0 - progressMin) / stringList.Count : 99.0;

				ExportFileMain(stream, stringList, progressMin, progressBand);
				// Write_endcode if it is the communicion mode in the case of RAW
				if (stream.Type == StreamType.Serial)
				{
					WriteEndCode(stream);
				}
			}
		}
	}
}
