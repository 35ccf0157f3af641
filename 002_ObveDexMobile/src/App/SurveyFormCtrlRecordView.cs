/*
 * Records one 出来形管理 result. The top area holds the point name, a read-only point code and a note.
 * The main list shows the results computed again from the raw reading in FormCtrlData. On
 * initialisation the point name is filled with a re-measured name if there is one, and otherwise
 * with the next name in sequence. DoWork copies the code and note into the measure point, then
 * records through FormCtrlRecord. On success it moves the shown composed point and point name on
 * to the next one. It then saves the typed name and note to their stacks.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 結果記録ビュー ※水平方向 路線計画直線杭部の入力時には使用しない
    /// </summary>
    public class SurveyFormCtrlRecordView : BaseView
    {
        #region -- Constructor --

        /// <summary>
        /// 新しいインスタンスを生成します
        /// </summary>
        public SurveyFormCtrlRecordView(FormCtrlData formCtrlData)
            : base()
        {
            // FormCtrlData must be set before Initialize, because Initialize reads
            // FormCtrlData.DataCenter to build the point-name stack path.
            FormCtrlData = formCtrlData;
            FormCtrlRecord = new FormCtrlRecord(formCtrlData);
            Initialize();
        }

        #endregion

        #region -- Properies --

        /// <summary>
        /// 出来形管理 逆算用データ
        /// </summary>
        private FormCtrlData FormCtrlData { get; set; }

        /// <summary>
        /// 出来形管理データ 記録用オブジェクト
        /// </summary>
        private FormCtrlRecord FormCtrlRecord { get; set; }

        #endregion

        #region -- Initialize --

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            //Top
            ViewListTop = new List<BaseViewObject>();
            ViewListTopBackColor = Color.Empty;
            LayoutTypeTop = LayoutType.Setting;

            ViewPointName = new ViewString(StackDataType.PointName);
            ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
            ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The point-name history is keyed through the DataCenter, while the note history below
            // passes null. The two stacks are therefore looked up differently.
            ViewPointName.StackPath = StackTool.GetStackPath(this.FormCtrlData.DataCenter, @"FormCtrl\PointName");
            ViewListTop.Add(ViewPointName);

            ViewPointCode = new ViewString();
            ViewPointCode.TextMain = Properties.Resources.SurveyFormCtrlInput_PointCode;
            ViewPointCode.ReadOnly = true;
            ViewListTop.Add(ViewPointCode);

            ViewPointNote = new ViewString();
            ViewPointNote.TextMain = Properties.Resources.CommonDetail_Note;
            // A note may be left blank; the point name and code carry no such flag.
            ViewPointNote.AcceptEmpty = true;
            ViewPointNote.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPointNote.StackPath = StackTool.GetStackPath(null, @"FormCtrl\PointNote");
            ViewListTop.Add(ViewPointNote);

            var viewDetail = new ViewDetail();
            viewDetail.TextMain = Properties.Resources.CommonCaption_Results;
            viewDetail.BackColor = Color.LightGray;
            viewDetail.ViewControlSize = ViewControlSize.Small;
            ViewListTop.Add(viewDetail);

            //Main
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
        }

        /// <summary>
        /// 測点名
        /// </summary>
        public ViewString ViewPointName { get; private set; }

        /// <summary>
        /// 測点コード
        /// </summary>
        public ViewString ViewPointCode { get; private set; }

        /// <summary>
        /// 備考 
        /// </summary>
        public ViewString ViewPointNote { get; private set; }

        #endregion

        #region -- Override --

        /// <summary>
        /// ビュー初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            //Top
            ViewTitle = FormCtrlSetup.GetViewTitle(FormCtrlData.XSectionType);
            // The code always comes from the composed point held in FormCtrlData and cannot be
            // edited here.
            ViewPointCode.Item = FormCtrlData.ComposedPoint.Code;

            //ViewPointName
            string viewPointName = ViewPointName.Item;
            // A re-measured point name takes priority over the current one. GetNextPointName is
            // asked only when that lookup leaves the name empty.
            FormCtrlRecord.GetReMeasuredPointName(ref viewPointName);
            if (string.IsNullOrEmpty(viewPointName)) FormCtrlRecord.GetNextPointName(ref viewPointName);
            ViewPointName.Item = viewPointName;

            //Main
            var fcData = this.FormCtrlData;
            if (fcData != null && fcData.RawData != null)
            {
                var list = ViewList;

                // Same result-building path as the detail view: extra sections get their
                // parameters derived first, and then the rows are computed from RawData into
                // ViewList.
                if (fcData.WorkerType == FormControlMeasurePoint.MeasureSectionType.ExtraFormControl)
                {
                    FormCtrlView.CalcUserXSectionPrm(ref fcData);
                }
                var fcView = new FormCtrlView(fcData);
                fcView.CalcFormCtrl(fcData.RawData);
                fcView.AddListForDataEdit(ref list);
            }
        }

        /// <summary>
        /// 結果記録処理
        /// </summary>
        /// <param name="pointName">測点名</param>
        /// <param name="targetDataList">ターゲットデータ配列</param>
        /// <returns>記録後の測点名を含む他非同期メソッド情報</returns>
        public async Task<FormCtrlRecord.AsyncData> DoWork(string pointName, List<FormCtrlSetup.TargetData> targetDataList)
        {
            // The code and note on screen must be copied into the measure point before recording,
            // or the record would carry stale values.
            FormCtrlData.FormControlMeasurePoint.TargetPointCode = ViewPointCode.Item;
            FormCtrlData.FormControlMeasurePoint.Note = ViewPointNote.Item;

            var outParameter = await FormCtrlRecord.DoWork(pointName, this.FormCtrlData.RawData, targetDataList);

            // The shown point only moves on when recording succeeded and a composed point came
            // back; otherwise the name on screen is kept.
            if (outParameter.Result && outParameter.ComposedPoint != null)
            {
                //ComposedPointに表示されている構成点の情報を更新する
                FormCtrlData.ComposedPoint.SetComposedPoint(outParameter.ComposedPoint);
                // Finds the controlled measure point for the new composed point so that its
                // surveyed name can serve as the starting name.
                FormControlMeasurePoint fcPoints = FormCtrlData.FormCtrlControl.FindMeasurePointByComposedPoint(outParameter.ComposedPoint
                    , FormControlMeasurePoint.MeasureSectionType.Controled);
                string pointNameStr = string.Empty;
                if (fcPoints != null)
                {
                    pointNameStr = fcPoints.SurveyCoordinate.PointName;
                }
                this.FormCtrlRecord.GetReMeasuredPointName(ref pointNameStr);
                // The next sequential name is fetched only when no re-measured point name is
                // found.
                if (string.IsNullOrEmpty(pointNameStr)) this.FormCtrlRecord.GetNextPointName(ref pointNameStr);
                ViewPointName.Item = pointNameStr;
            }

            // The name and note go into their histories whether or not recording succeeded.
            ViewPointName.WriteStack();
            ViewPointNote.WriteStack();

            // The flag is cleared on every call, including failed ones, so the data counts as
            // consumed once a record is attempted.
            this.FormCtrlData.DataSetFlag = false;
            return outParameter;
        }

        /// <summary>
        /// 選択したスタック項目の反映
        /// </summary>
        /// <param name="item">選択したスタック項目</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // SelItem tells which field opened the stack list; any other field is ignored.
            if (SelItem == ViewPointName)
            {
                await ViewPointName.SetStackItem(item);
                var prm = new NamePrmIO();
                prm.Read();
                // The picked history name is not used as-is. It is replaced by that name advanced
                // by the increment read from NamePrmIO, overwriting what SetStackItem just wrote.
                ViewPointName.Item = PointNameUtility.IncrementPointName(item.Text, prm.Increment);
            }
            else if (SelItem == ViewPointNote)
            {
                await ViewPointNote.SetStackItem(item);
            }
        }
        #endregion
    }
}
