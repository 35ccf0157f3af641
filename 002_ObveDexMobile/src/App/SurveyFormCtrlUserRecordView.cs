/*
 * Builds the input screen for recording a user-defined form-control point: a point name with
 * history, a point code that is either typed or picked from the cross section's composed points,
 * and a note with history. The constructor wraps the given FormCtrlData in a FormCtrlRecord and
 * builds the field list. OnInitialzeView then fills the point name and the code choices according
 * to the input mode. DoWork copies the chosen code and note into FormCtrlData, saves the histories
 * and hands the recording to FormCtrlRecord. Picking a point from the list updates FormCtrlData at
 * once and fires Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Class SurveyFormCtrlUserRecordView
    /// </summary>
    public class SurveyFormCtrlUserRecordView : BaseView
    {
        /// <summary>
        /// 画面を更新する（１回更新する）
        /// </summary>
        public Action Invalidate;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="formCtrlData">formCtrlData</param>
        public SurveyFormCtrlUserRecordView(FormCtrlData formCtrlData)
        {
            // FormCtrlData must be assigned before Initialize runs, because Initialize reads its
            // DataCenter to build the point-name history path.
            FormCtrlData = formCtrlData;
            FormCtrlRecord = new FormCtrlRecord(formCtrlData);
            Initialize();
        }

        #region << プロパティ定義 >>

        /// <summary>
        /// Shared state: the selection handler and DoWork both write into this object, and
        /// FormCtrlRecord was built from the same instance.
        /// </summary>
        private FormCtrlData FormCtrlData { get; set; }

        private FormCtrlRecord FormCtrlRecord { get; set; }

        #endregion

        #region << プロパティ定義（View） >>

        /// <summary>
        ///  ViewPointName
        /// </summary>
        public ViewString ViewPointName { get; private set; }

        /// <summary>
        ///  ViewPointCode
        /// </summary>
        public ViewString ViewPointCode { get; private set; }

        /// <summary>
        /// リストから単点選択
        /// </summary>
        public ViewComposedPoint ViewPointCodeSelect { get; private set; }

        /// <summary>
        ///  ViewPointNote
        /// </summary>
        public ViewString ViewPointNote { get; private set; }

        #endregion

        #region << メソッド定義 >>

        /// <summary>
        /// Method Initialize
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.SurveyFormCtrl_User;
            LayoutType = LayoutType.Normal;

            ViewPointName = new ViewString();
            ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
            ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPointName.StackPath = StackTool.GetStackPath(FormCtrlData.DataCenter, @"FormCtrl\PointName");
            ViewList.Add(ViewPointName);

            ViewPointCode = new ViewString();
            ViewPointCode.TextMain = Properties.Resources.SurveyFormCtrlInput_PointCode;
            ViewList.Add(ViewPointCode);

            ViewPointCodeSelect = new ViewComposedPoint();
            ViewPointCodeSelect.TextMain = Properties.Resources.SurveyFormCtrlInput_PointCode;
            // A selection from the list writes straight into FormCtrlData through
            // viewPointCodeSelect_SelectedChanged, before DoWork is ever called.
            ViewPointCodeSelect.SelectedChanged += viewPointCodeSelect_SelectedChanged;
            ViewList.Add(ViewPointCodeSelect);

            ViewPointNote = new ViewString();
            ViewPointNote.TextMain = Properties.Resources.CommonDetail_Note;
            ViewPointNote.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The note history path is built with no data center, unlike the point-name path
            // above, which uses FormCtrlData.DataCenter.
            ViewPointNote.StackPath = StackTool.GetStackPath(null, @"FormCtrl\PointNote");
            ViewList.Add(ViewPointNote);
        }

        /// <summary>
        /// Method FindNearestPoint
        /// </summary>
        /// <param name="coord">入力座標</param>
        /// <param name="list">リスト</param>
        /// <returns>結果</returns>
        private static ComposedPoint FindNearestPoint(SurveyCoordinate coord, List<ComposedPoint> list)
        {
            // Returns null when either argument is null, when the list is empty, or when no point
            // is closer than the starting limit.
            if (coord != null && list != null)
            {
                // 最大距離
                Distance minDist = (Distance)100000.0;
                // minDist starts at 100000.0, so a point at that distance or farther is never
                // chosen.
                ComposedPoint result = null;
                foreach (var item in list)
                {
                    Distance dist = coord.Coordinate.CalcHorizontalDistance(item.Coordinate);
                    // The strict comparison keeps the first of equally distant points. Example:
                    // distances 12.5, 3.0 and 3.0 pick the second item and leave minDist at 3.0.
                    if ((double)minDist > (double)dist)
                    {
                        minDist = dist;
                        result = item;
                    }
                }

                return result;
            }

            return null;
        }

        private void viewPointCodeSelect_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Only a ViewComposedPoint sender is handled; any other sender is ignored.
                var view = sender as ViewComposedPoint;
                if (view != null)
                {
                    // The chosen point is copied into the shared FormCtrlData before Invalidate
                    // asks for a redraw. Any exception is shown in a message box instead of
                    // leaving the event handler.
                    FormCtrlData.ComposedPoint.SetComposedPoint(view.Item);
                    Invalidate?.Invoke();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Method DoWork
        /// </summary>
        /// <param name="pointName">点名</param>
        /// <param name="targetDataList">targetDataList</param>
        /// <returns>結果</returns>
        public async Task<FormCtrlRecord.AsyncData> DoWork(string pointName, List<FormCtrlSetup.TargetData> targetDataList)
        {
            // In hand-input mode the code is the typed text; otherwise it is the Code of the
            // selected composed point, and no selection gives null.
            var pointCode = FormCtrlData.ItemUserType == FormCtrlData.UserType.HandInput ? ViewPointCode.Item : ViewPointCodeSelect.Item?.Code;
            // An empty or null code stops here with Result false, before FormCtrlData or the
            // histories are touched.
            if (string.IsNullOrEmpty(pointCode))
            {
                MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_InputCode);
                return new FormCtrlRecord.AsyncData
                {
                    Result = false
                };
            }

            FormCtrlData.FormControlMeasurePoint.TargetPointCode = pointCode;
            FormCtrlData.FormControlMeasurePoint.Note = ViewPointNote.Item;
            // The histories are saved before the record is written, so they are kept even if
            // FormCtrlRecord.DoWork reports failure.
            WriteStack();

            return await FormCtrlRecord.DoWork(pointName, FormCtrlData.RawData, targetDataList);
        }

        /// <summary>
        /// Method WriteStack
        /// </summary>
        protected void WriteStack()
        {
            // Both stacks are written before either is read back; the point code has no history.
            ViewPointName.WriteStack();
            ViewPointNote.WriteStack();
            ViewPointName.ReadStack();
            ViewPointNote.ReadStack();
        }

        #endregion

        #region << OverrideMethod定義 >>

        /// <summary>
        /// OnInitialzeView
        /// </summary>
        public override void OnInitialzeView()
        {
            var data = FormCtrlData;
            // In hand-input mode this value is replaced by an empty string below.
            ViewPointCode.Item = data.ComposedPoint.Code;

            // 点番号を次の番号にする
            string pointName = ViewPointName.Item;
            // A re-measured point name takes precedence; the next sequential name is generated
            // only when that leaves the name empty.
            FormCtrlRecord.GetReMeasuredPointName(ref pointName);
            if (string.IsNullOrEmpty(pointName))
            {
                FormCtrlRecord.GetNextPointName(ref pointName);
            }

            ViewPointName.Item = pointName;

            // Hand input shows the text field, with the cross section's codes as choices.
            // Otherwise the list picker is shown instead, and it preselects the composed point
            // nearest to the measured coordinate.
            if (data.ItemUserType == FormCtrlData.UserType.HandInput)
            {
                ViewPointCode.Visible = true;
                ViewPointCode.Item = string.Empty;
                ViewPointCodeSelect.Visible = false;
                if (data != null && data.XSection != null)
                {
                    var tmpCodeList = new List<string>();
                    foreach (var item in data.XSection.ComposedPoints)
                    {
                        tmpCodeList.Add(item.Code);
                        ViewPointCode.AddRange(tmpCodeList);
                    }
                }
            }
            else
            {
                ViewPointCode.Visible = false;
                ViewPointCodeSelect.Visible = true;
                if (data != null && data.XSection != null)
                {
                    // 任意点一覧作成
                    ViewPointCodeSelect.AddRange(data.XSection.ComposedPoints);

                    // 入力座標から一番近い任意点を検索
                    var nearestPoint = FindNearestPoint(data.FormControlMeasurePoint.SurveyCoordinate, data.XSection.ComposedPoints);
                    // With no nearest point, the picker keeps whatever selection it already had.
                    if (nearestPoint != null)
                    {
                        ViewPointCodeSelect.Item = nearestPoint;
                    }
                }
            }
        }

        /// <summary>
        /// OnSetStackItems
        /// </summary>
        /// <param name="item">item</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewPointName)
            {
                // Picking a past point name first loads it, then replaces it with the result of
                // IncrementPointName, using the increment setting read from NamePrmIO.
                await ViewPointName.SetStackItem(item);

                var prm = new NamePrmIO();
                prm.Read();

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
