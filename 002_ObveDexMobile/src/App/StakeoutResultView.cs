/*
 * Shows the result of one stakeout as read-only coordinate rows and, on confirmation, writes it to
 * the stakeout log. OnInitialzeView and DoWork both read StakeoutInfo from the StakeoutLogic given
 * to the constructor. Neither does anything further when that object or its info is null.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち結果の画面：杭打ち点・測定点とその差を表示し、決定で杭打ちログに記録します
    /// </summary>
    public class StakeoutResultView : BaseView
    {
        private StakeoutLogic Data { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">杭打ちのデータ（StakeoutInfo が結果）</param>
        public StakeoutResultView(StakeoutLogic data)
        {
            Data = data;
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;
            ViewTitle = Properties.Resources.StakeoutResult_Title;
        }

        /// <summary>
        /// 初期化：設計点・測定点・差（設計 - 測定）を並べる
        /// </summary>
        public override void OnInitialzeView()
        {
            // The list is cleared first so that re-initialising rebuilds the rows instead of
            // adding them again. With no info the screen stays empty.
            ViewList.Clear();
            StakeoutInfo info = Data?.StakeoutInfo;
            if (info == null)
            {
                return;
            }
            ViewList.Add(NewCoordinate(info.TargetCoordinate.PointName, info.TargetCoordinate));
            // The measured and difference rows appear only once the measured point has 2D
            // coordinates, so before a measurement only the target row is shown.
            if (info.MeasureCoordinate != null && info.MeasureCoordinate.IsExist2D())
            {
                ViewList.Add(NewCoordinate(Properties.Resources.CommonTitle_Measure, info.MeasureCoordinate));
                var diff = new SurveyCoordinate(info.CalcDiffCoordinate());
                ViewList.Add(NewCoordinate(Properties.Resources.StakeoutResult_DiffCoord, diff));
            }
        }

        private ViewSurveyCoordinate NewCoordinate(string text, SurveyCoordinate coord)
        {
            // This is called only after the info check in OnInitialzeView, so Data is non-null
            // here.
            var view = new ViewSurveyCoordinate(Data.DataCenter);
            view.TextMain = text;
            view.Item = coord;
            view.ReadOnly = true;
            return view;
        }

        /// <summary>
        /// 杭打ち結果を杭打ちログに記録する
        /// </summary>
        /// <param name="allData">各杭打ちのデータ</param>
        /// <returns>true:記録した</returns>
        public bool DoWork(StakeoutAllLogic allData)
        {
            StakeoutInfo info = Data?.StakeoutInfo;
            if (info == null)
            {
                return false;
            }
            StakeoutMsrRecordCoordTool.LogWrite(Data.DataCenter, info, allData, true);
            return true;
        }
    }
}
