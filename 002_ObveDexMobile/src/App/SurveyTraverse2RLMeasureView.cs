/*
 * Runs the second-face screens of the traverse (2R/2L); one class serves both faces and follows
 * the face the instrument is on. On start it asks TraverseDataTool.CalStartAngle for a starting
 * reading and face, stores that face in TraverseData and passes the reading through the same
 * routine used when the instrument is turned. Face changes update TraverseData.FaceDirection and
 * the title together, and the option menu is built by the 1L view's shared builder.
 */
using System;
using System.Collections.Generic;


using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 追加求点 2R/2Lバックボード View クラス
    /// </summary>
    public class SurveyTraverse2RLMeasureView : BaseTraverseMeasureFace2View
    {
        #region <<< コンストラクタ・デストラクタ >>>

        /// <summary>コンストラクタ</summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <param name="tsControl">TSControl</param>
        /// <param name="targetSet">TargetSetData</param>
        /// <param name="traverseData">TraverseData</param>
        public SurveyTraverse2RLMeasureView(
            DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, TraverseData traverseData)
            : base(dataCenter, tsControl, targetSet, traverseData)
        {
            // View名称
            TraverseData.FaceDirectionType faceDirection = (TraverseData != null) ?
                TraverseData.FaceDirection : TraverseData.FaceDirectionType.Face1;

            // With no TraverseData the title falls back to Face1, so the view can still be built.
            ViewTitle = GetTitleString(faceDirection);
        }
        #endregion <<< コンストラクタ・デストラクタ >>>

        #region <<< パブリックプロパティ >>>

        /// <summary>オプションメニューリスト</summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> ids = base.OptionMenuDatas;

                // The items after the base menu are added by the 1L screen's builder, using the
                // current measure mode, so both screens offer the same choices.
                SurveyTraverse1LMeasureView.GetOptionMenuDatas(
                    TraverseData, TSControl, MsrMode, ref ids);

                return ids;
            }
        }
        /// <summary>
        /// Unlike the 1R screen, OK is always initially enabled here.
        /// </summary>
        public override bool InitialButtonOKEnabled { get { return true; } }
        /// <summary> View名称を返します。</summary>
        public string Title
        {
            get
            {
                // Built from the instrument's current face, not from the face stored in
                // TraverseData.
                return GetTitleString(TkFaceDirectionType);
            }
        }
        #endregion

        #region <<< パブリックメソッド >>>
        /// <summary>初期化</summary>
        public override void OnInitialzeView()
        {
            base.OnInitialzeView();

            // None is only a starting value; CalStartAngle overwrites it through the ref argument.
            TraverseData.FaceDirectionType faceDirection = TraverseData.FaceDirectionType.None;

            TsuikaiTSRawData tRawData = TraverseDataTool.CalStartAngle(
                TraverseData, MsrMode, ref faceDirection);

            // The computed face is stored before the reading is applied, so later steps see the
            // right face.
            TraverseData.FaceDirection = faceDirection;

            // The starting reading goes through the same routine as a turn, so the screen opens as
            // if the instrument had just moved.
            OnAngleChangedMain(tRawData);
        }
        #endregion

        #region <<< プライベート変数 >>>
        /// <summary>表示データ初期化</summary>
        internal override void OnInitViewItems()
        {
            // Rebuilt from scratch; the page shows only raw angles, with no distance rows.
            ListDspData.Clear();
            MeasureDataTool view1 = GetViewItems1(this);
            ListDspData.Add(view1);
        }

        private static MeasureDataTool GetViewItems1(BaseMeasureView instance)
        {
            // Three rows in fixed order: VA, HA, then an empty row with type None. cnt moves to
            // the next row after each one.
            int cnt = 0;
            MeasureDataTool view = new MeasureDataTool(instance.AnglePrmIO, instance.CoordRes);

            //1.VA
            view.ListTitleF1[cnt] = Properties.Resources.Items_VA;
            view.MeasureViewItem[cnt] = MeasureDataTool.MeasureViewItemsType.VA;
            view.ListViewType[cnt] = MeasureDataTool.MeasureViewType.Angle;
            cnt++;
            //2.HA
            view.ListTitleF1[cnt] = Properties.Resources.Items_HA;
            view.MeasureViewItem[cnt] = MeasureDataTool.MeasureViewItemsType.HA;
            view.ListViewType[cnt] = MeasureDataTool.MeasureViewType.Angle;
            cnt++;
            //3.---
            view.ListTitleF1[cnt] = String.Empty;
            view.MeasureViewItem[cnt] = MeasureDataTool.MeasureViewItemsType.None;
            view.ListViewType[cnt] = MeasureDataTool.MeasureViewType.None;
            cnt++;

            // The page is tagged as the raw-data page and titled to match.
            view.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageRawData;
            view.PageTitle = Properties.Resources.MsrPageTitle_Raw;
            return view;
        }

        /// <summary>回転ボタンの処理</summary>
        public override void OnAngleChanged()
        {
            try
            {
                // The base handles the turn first; the current reading is then passed on.
                base.OnAngleChanged();

                OnAngleChangedMain(TraverseTSRawData);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than passed to the caller.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 正位/反位が変更された時の処理
        /// </summary>
        protected override void OnFaceChanged()
        {
            base.OnFaceChanged();
            // Face, stored data and title are kept in step; the title is read back from
            // TraverseData after the update.
            TraverseData.FaceDirection = TkFaceDirectionType;

            ViewTitle = GetTitleString(this.TraverseData.FaceDirection);
        }
        #endregion
    }
}
