/*
 * Turns the error records gathered during an import into list rows. The main text is a message
 * chosen by the error ID, and the sub text joins the line number and point name, for example "12:
 * P-3".
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DataExchange;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データ交換 > 取り込みで警告として飛ばした点の一覧ビュー
    /// （座標の範囲外、点名・属性の桁数超過。行番号と点名を出す）
    /// </summary>
    public class DataExchangeErrorView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorInfoList">取り込みで記録したエラーの一覧</param>
        public DataExchangeErrorView(List<Context.ErrorInfo> errorInfoList)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.DataExchangeErrorTitle;
            LayoutType = LayoutType.Normal;

            // A null error list gives an empty view rather than an exception.
            if (errorInfoList != null)
            {
                foreach (Context.ErrorInfo error in errorInfoList)
                {
                    ViewObject item = new ViewObject();
                    item.ViewControlType = ViewControlType.ListView;
                    item.TextMain = GetMessage(error.id);
                    item.TextSub = string.Format("{0}: {1}", error.LineNumber, error.PointName);
                    // The error record is attached, so a selected row hands back the record it
                    // came from.
                    item.SelectItemData = new SelectItemData(error, item.TextMain);
                    ViewList.Add(item);
                }
            }
        }

        /// <summary>
        /// エラー種別の表示文字
        /// </summary>
        private static string GetMessage(DataExchangeException.DeExceptionID id)
        {
            switch (id)
            {
                case DataExchangeException.DeExceptionID.ERR_OVERRANGE:
                    return Resources.DataExchangeMessage_OutOfRange_Coordinate;
                case DataExchangeException.DeExceptionID.ERR_PTNAMELENGTH_OVER:
                    return Resources.DataExchangeMessage_OutOfRange_PointName;
                case DataExchangeException.DeExceptionID.ERR_CODELENGTH_OVER:
                    return Resources.DataExchangeMessage_OutOfRange_Attribute;
                // Error IDs without their own message show the enum name, so every error still
                // gets a main text.
                default:
                    return id.ToString();
            }
        }

        /// <summary>
        /// Nothing is needed here, because the rows are built in the constructor.
        /// </summary>
        public override void OnInitialzeView()
        {
        }
    }
}
