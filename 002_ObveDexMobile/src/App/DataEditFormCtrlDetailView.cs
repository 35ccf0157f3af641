using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データ編集 > 出来形管理 > 詳細ビュー（記録した観測の計測結果）
    /// </summary>
    public class DataEditFormCtrlDetailView : BaseView
    {
        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public DataEditFormCtrlDetailView()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;
        }

        private FormCtrlData Data { get; set; }

        /// <summary>
        /// 初期化（表示する出来形管理データ）
        /// </summary>
        /// <param name="formCtrlData">出来形管理データ</param>
        public void Initialize(FormCtrlData formCtrlData)
        {
            Data = formCtrlData;
        }

        /// <summary>
        /// ビュー初期化。計測結果の記録画面と同じ手順で、観測から結果を算出して並べる。
        /// </summary>
        public override void OnInitialzeView()
        {
            var fcData = Data;
            if (fcData != null && fcData.RawData != null)
            {
                var list = ViewList;
                list.Clear();

                if (fcData.WorkerType == FormControlMeasurePoint.MeasureSectionType.ExtraFormControl)
                {
                    FormCtrlView.CalcUserXSectionPrm(ref fcData);
                }
                var fcView = new FormCtrlView(fcData);
                fcView.CalcFormCtrl(fcData.RawData);
                fcView.AddListForDataEdit(ref list);
            }
        }
    }
}
