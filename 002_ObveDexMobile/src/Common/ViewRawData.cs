/*
 * Shows whether a set of observation data has been measured, as a non-editable measure control
 * with a "more" icon. The only display text is one of two resource strings: measured or not
 * measured.
 */
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 観測データ表示コントロールクラス
    /// </summary>
    public class ViewRawData : ViewObject
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewRawData()
        {
            Initalize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initalize()
        {
            // 表示系
            ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            // Editing is turned off because the value comes from measuring, not from typed input.
            Editable = false;
            // 基本系
            ViewControlType = ViewControlType.Measure;
            // A fresh BaseRawData starts the control in the not-measured state as long as
            // RawDataTool.IsEmpty reports it empty.
            Item = new BaseRawData();
        }

        /// <summary>
        /// 項目（Measureの時使用）
        /// </summary>
        public BaseRawData Item
        {
            get
            {
                // A null SelectItemData gives a null result instead of an exception, and data of
                // any other type also comes back as null through the as-cast.
                if (SelectItemData == null)
                {
                    return null;
                }
                return SelectItemData.Data as BaseRawData;
            }
            set
            {
                SetData(value, ToString(value));
            }
        }

        /// <summary>
        /// 文字列に変更
        /// </summary>
        /// <param name="rawData">観測データ</param>
        /// <returns>文字列</returns>
        private static string ToString(BaseRawData rawData)
        {
            // Null or empty data shows the not-measured text; anything else shows the measured
            // text.
            if (!IsMeasuredMain(rawData))
            {
                return App.Properties.Resources.CommonDetail_ByMeasureUnMsr;
            }
            return App.Properties.Resources.CommonDetail_ByMeasureMsred;
        }

        /// <summary>
        /// 観測データ主要部が観測されているかを判定する。
        /// </summary>
        /// <param name="value">観測データ</param>
        /// <returns>観測済み判定</returns>
        private static bool IsMeasuredMain(BaseRawData value)
        {
            if (value == null)
            {
                return false;
            }
            // What counts as empty is decided entirely by RawDataTool.IsEmpty.
            if (RawDataTool.IsEmpty(value))
            {
                return false;
            }
            return true;
        }
    }
}
