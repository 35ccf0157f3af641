/*
 * Keeps the fixed percentage milestones shared by XML import and export, plus two helpers that
 * pass progress to an optional callback. ReportProgressPrm maps a stage's percentages into a
 * sub-range. SetPrm stores the current and next values on the same instance and returns it, so
 * callers chain it straight into ReportProgress.
 */
namespace ObveDex.Mobile.DBManager
{
    public class BaseXmlImportExport
    {
        // 進捗パーセント
        protected const int ProgressDB = 12;//TSでは使ってない
        protected const int ProgressInfo = 14;//% INFO
        protected const int ProgressDOM = 20;//% DOM生成
        protected const int ProgressCRS = 24;//% 座標系
        protected const int ProgressCtrlPT = 26;//% 制御点
        protected const int ProgressRoadGM = 36;//% 道路線形
        protected const int ProgressXSectionStart = 38;//== 横断を0-54の範囲にする
        protected const int ProgressXSectionEnd = 92;//== 横断を0-54の範囲にする
        /// <summary>
        /// Width of the cross-section band: 92 - 38 = 54 percentage points.
        /// </summary>
        protected const int ProgressXSectionRange = (ProgressXSectionEnd - ProgressXSectionStart);
        protected const int ProgressMeasurePnt = 96;//% 計測点

        protected void ReportProgress(ProgressReportDelegate progressCallback, int percentProgress, int percentNext)
        {
            if (progressCallback != null)
            {
                progressCallback(percentProgress, percentNext);
            }
        }

        /// <summary>
        /// Does nothing when the parameter object or its callback is null, so callers can pass a
        /// ReportProgressPrm built with a null callback.
        /// </summary>
        protected void ReportProgress(ReportProgressPrm input)
        {
            if (input != null && input.ProgressReportDelegate != null)
            {
                input.ProgressReportDelegate(input.PercentProgress, input.PercentNext);
            }
        }

        protected class ReportProgressPrm
        {
            public ReportProgressPrm(ProgressReportDelegate progressCallback)
            {
                ProgressReportDelegate = progressCallback;
                Start = 0;
                End = 100;
            }

            public ReportProgressPrm(ProgressReportDelegate progressCallback, int start, int end)
            {
                ProgressReportDelegate = progressCallback;
                Start = start;
                End = end;
            }

            private int Start { get; set; }
            private int End { get; set; }

            public int PercentProgress
            {
                // Uses integer arithmetic. With Start 20 and End 60, Progress 50 gives 50 * 40 /
                // 100 + 20 = 40. With the default 0 to 100 range the value passes through
                // unchanged.
                get { return (Progress * Range / 100) + Start; }
            }

            private int Range
            {
                get
                {
                    return (End - Start);
                }
            }

            private int Progress { get; set; }
            private int Next { get; set; }

            public int PercentNext
            {
                get { return (Next * Range / 100) + Start; }
            }

            public ProgressReportDelegate ProgressReportDelegate { get; set; }



            /// <summary>
            /// Overwrites the values on this shared instance instead of creating a new one, so each
            /// report reflects only the latest call.
            /// </summary>
            public ReportProgressPrm SetPrm(int progress, int next)
            {
                Progress = progress;
                Next = next;
                return this;
            }
        }
    }
}
