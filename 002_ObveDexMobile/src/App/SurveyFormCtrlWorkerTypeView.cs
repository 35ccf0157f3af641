/*
 * Builds the worker-information screen for a form-control session. It holds a work name, a
 * section-type selector whose choices depend on the cross-section type passed in, a worker and a
 * work note. OnInitialzeView fills the work name from the job data and loads the section-type
 * choices. Changing the section type pulls in the worker and note last saved for that type. DoWork
 * runs the input checks, stores the entries through FormCtrlControl and saves the input histories,
 * while WorkInfo offers the same entries as a new object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Class SurveyFormCtrlWorkerTypeView
    /// </summary>
    public class SurveyFormCtrlWorkerTypeView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">dataCenter info</param>
        /// <param name="workerType">workerType</param>
        public SurveyFormCtrlWorkerTypeView(DataCenter dataCenter, FormCtrlSetup.FormCtrlXSectionType workerType)
        {
            // DataCenter is stored because the selection handler and DoWork both read it.
            // WorkerType is kept for OnInitialzeView, which builds the section-type choices from
            // it.
            DataCenter = dataCenter;
            WorkerType = workerType;

            Initialze(workerType);
        }

        #region << プロパティ定義 >>

        private DataCenter DataCenter { get; set; }

        private FormCtrlSetup.FormCtrlXSectionType WorkerType { get; set; }

        #endregion

        #region << プロパティ定義（View） >>

        /// <summary>
        /// ViewWorkName
        /// </summary>
        public ViewString ViewWorkName { get; private set; }

        /// <summary>
        /// ViewWorkerType
        /// </summary>
        public View_WorkerType ViewWorkerType { get; private set; }

        /// <summary>
        /// ViewWorker
        /// </summary>
        public ViewString ViewWorker { get; private set; }

        /// <summary>
        /// ViewWorkNote
        /// </summary>
        public ViewString ViewWorkNote { get; private set; }

        /// <summary>
        /// WorkInfo
        /// </summary>
        public FormCtrlControl.WorkInfo WorkInfo
        {
            get
            {
                // Each read builds a new WorkInfo from the current field values, so later edits on
                // screen do not reach an instance already returned.
                FormCtrlControl.WorkInfo result = new FormCtrlControl.WorkInfo();
                result.SetData(ViewWorker.Item, ViewWorkerType.Item, ViewWorkName.Item, ViewWorkNote.Item);
                return result;
            }
        }

        #endregion

        #region << メソッド定義 >>

        /// <summary>
        /// Method Initialze
        /// </summary>
        /// <param name="workerType">workerType</param>
        private void Initialze(FormCtrlSetup.FormCtrlXSectionType workerType)
        {
            ViewList = new List<BaseViewObject>();

            // The title comes from the cross-section type passed to the constructor.
            ViewTitle = FormCtrlSetup.GetViewTitle(workerType);
            LayoutType = LayoutType.Normal;

            ViewWorkName = new ViewString();
            ViewWorkName.TextMain = Properties.Resources.SurveyFormCtrlInput_WorkerName;
            // Unlike the worker and the note, the work name gets no history image and
            // OnSetStackItems does not handle it, although WriteStack still saves it.
            ViewWorkName.StackPath = StackTool.GetStackPath(null, @"FormCtrl\WorkName");
            ViewList.Add(ViewWorkName);

            ViewWorkerType = new View_WorkerType();
            ViewWorkerType.TextMain = Properties.Resources.SurveyFormCtrlInput_WorkerType;
            // Changing the section type reloads the worker and note last saved for that type.
            ViewWorkerType.SelectedChanged += viewWorkerType_SelectedChanged;
            ViewList.Add(ViewWorkerType);

            ViewWorker = new ViewString();
            ViewWorker.TextMain = Properties.Resources.SurveyFormCtrlInput_Worker;
            ViewWorker.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewWorker.StackPath = StackTool.GetStackPath(null, @"FormCtrl\Worker");
            ViewList.Add(ViewWorker);

            ViewWorkNote = new ViewString();
            ViewWorkNote.TextMain = Properties.Resources.SurveyFormCtrlInput_WorkerNote;
            // Only the note is marked to accept an empty value.
            ViewWorkNote.AcceptEmpty = true;
            ViewWorkNote.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewWorkNote.StackPath = StackTool.GetStackPath(null, @"FormCtrl\WorkNote");
            ViewList.Add(ViewWorkNote);
        }

        private void viewWorkerType_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                string worker = string.Empty;
                string workNote = string.Empty;

                // GetLastInfo fills worker and workNote by reference; when it returns false, both
                // fields keep their current text. Errors are shown in a message box instead of
                // escaping the event handler.
                if (FormCtrlControl.GetLastInfo(DataCenter, ViewWorkerType.Item, ref worker, ref workNote))
                {
                    ViewWorker.Item = worker;
                    ViewWorkNote.Item = workNote;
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
        /// <returns>成否</returns>
        public async Task<bool> DoWork()
        {
            // The check runs with the Control cross-section type whatever WorkerType this view was
            // built with. CheckInputData returns true on every path, so the store step is reached
            // once any warnings are dismissed.
            if (await CheckInputData(DataCenter, FormCtrlSetup.FormCtrlXSectionType.Control, ViewWorkerType.Item))
            {
                // The entries are stored before the histories are written.
                SetFormControlMeasureInfomation(DataCenter, ViewWorker.Item, ViewWorkerType.Item, ViewWorkName.Item, ViewWorkNote.Item);
                WriteStack();
                return true;
            }

            return false;
        }

        private static bool SetFormControlMeasureInfomation(DataCenter dataCenter, string worker, FormControlMeasurePoint.MeasureSectionType workerType, string workName, string workNote)
        {
            // With a null dataCenter, nothing is stored and false is returned.
            if (dataCenter != null)
            {
                var ctrl = new FormCtrlControl(dataCenter);
                FormCtrlControl.WorkInfo info = new FormCtrlControl.WorkInfo();
                info.Worker = worker;
                info.WorkerType = workerType;
                info.WorkName = workName;
                info.WorkNote = workNote;

                ctrl.SetFormCtrlMeasureInfomation(info);
                return true;
            }

            return false;
        }

        private static async Task<bool> CheckInputData(
            DataCenter dataCenter, FormCtrlSetup.FormCtrlXSectionType formCtrlXSectionType, FormControlMeasurePoint.MeasureSectionType measureSectionType)
        {
            // Warnings are awaited one after another, and none of them stops the method; every
            // path ends by returning true.
            if (dataCenter.JobInfo.JobType == JobType.Muramasa)
            {
                await MesBox.ShowWarningAsync(Properties.Resources.SurveyFormCtrlMessage_StartNormalJob);
            }

            switch (formCtrlXSectionType)
            {
                case FormCtrlSetup.FormCtrlXSectionType.Control:
                    // Under Control, choosing QualityInspection adds a warning. Inspect and User
                    // add no checks.
                    if (measureSectionType == FormControlMeasurePoint.MeasureSectionType.QualityInspection)
                    {
                        await MesBox.ShowWarningAsync(Properties.Resources.SurveyFormCtrlMessage_QualityInspection);
                    }

                    break;

                case FormCtrlSetup.FormCtrlXSectionType.Inspect:
                    // なし
                    break;

                case FormCtrlSetup.FormCtrlXSectionType.User:
                    // なし
                    break;

                default:
                    break;
            }

            return true;
        }

        private void WriteStack()
        {
            // All three fields are written, but only the worker and the note are read back.
            ViewWorkName.WriteStack();
            ViewWorker.WriteStack();
            ViewWorkNote.WriteStack();
            ViewWorker.ReadStack();
            ViewWorkNote.ReadStack();
        }

        #endregion

        #region << OverrideMethod定義 >>

        /// <summary>
        /// OnInitialzeView
        /// </summary>
        public override void OnInitialzeView()
        {
            // ネットワーク施工関連は作業者名を施工履歴から取得する。
            var viewWorkName = ViewWorkName;
            SetViewWorkName(DataCenter, ref viewWorkName);

            // 施工区分
            var workType = ViewWorkerType;
            SetViewWorkerType(WorkerType, ref workType);
        }

        private static bool SetViewWorkName(DataCenter dataCenter, ref ViewString viewWorkName)
        {
            // A null DataCenter or JobInfo leaves the work-name field untouched and returns false.
            if (dataCenter != null && dataCenter.JobInfo != null)
            {
                string workName = string.Empty;
                bool workNameReadOnly = false;

                // ネットワーク施工関連は作業者名を施工履歴から取得する。
                if (dataCenter.JobInfo.SchemaVersion >= 400)
                {
                    // With schema version 400 or higher, the name comes from the structure type
                    // and the field is locked. Below that, for example at 399, the name is cleared
                    // and left editable.
                    workName = FormCtrlSetup.GetWorkNameFromStructureType(dataCenter);
                    workNameReadOnly = true;
                }

                viewWorkName.Item = workName;
                viewWorkName.ReadOnly = workNameReadOnly;

                return true;
            }

            return false;
        }

        private static bool SetViewWorkerType(FormCtrlSetup.FormCtrlXSectionType workerType, ref View_WorkerType viewWorkerType)
        {
            // A null selector returns false with no changes.
            if (viewWorkerType != null)
            {
                // The selector is made visible first; only the User case hides it again.
                viewWorkerType.Visible = true;

                List<FormControlMeasurePoint.MeasureSectionType> typeList = new List<FormControlMeasurePoint.MeasureSectionType>();
                switch (workerType)
                {
                    // Control offers Controled and QualityInspection, and Inspect offers
                    // BySupervisor and ByInspector. Each case ends with SelectFirstStackList on
                    // the list it just added.
                    case FormCtrlSetup.FormCtrlXSectionType.Control:
                        typeList.Add(FormControlMeasurePoint.MeasureSectionType.Controled);
                        typeList.Add(FormControlMeasurePoint.MeasureSectionType.QualityInspection);
                        viewWorkerType.AddRange(typeList);
                        viewWorkerType.SelectFirstStackList();
                        break;

                    case FormCtrlSetup.FormCtrlXSectionType.Inspect:
                        typeList.Add(FormControlMeasurePoint.MeasureSectionType.BySupervisor);
                        typeList.Add(FormControlMeasurePoint.MeasureSectionType.ByInspector);
                        viewWorkerType.AddRange(typeList);
                        viewWorkerType.SelectFirstStackList();
                        break;

                    case FormCtrlSetup.FormCtrlXSectionType.User:
                        // User gets only ExtraFormControl, with the selector hidden. Any other
                        // cross-section type adds no choices and leaves the selector visible.
                        viewWorkerType.Visible = false;
                        typeList.Add(FormControlMeasurePoint.MeasureSectionType.ExtraFormControl);
                        viewWorkerType.AddRange(typeList);
                        viewWorkerType.SelectFirstStackList();
                        break;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// OnSetStackItems
        /// </summary>
        /// <param name="item">item</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the worker and note fields take history picks; other selections are ignored.
            if (SelItem == ViewWorker)
            {
                await ViewWorker.SetStackItem(item);
            }
            else if (SelItem == ViewWorkNote)
            {
                await ViewWorkNote.SetStackItem(item);
            }
        }

        #endregion

        #region << Nested Type Definitions >>

        /// <summary>
        /// Class View_WorkerType
        /// </summary>
        public class View_WorkerType : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_WorkerType()
            {
                // A selection control whose entries carry MeasureSectionType values as their data.
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Gets or sets item
            /// </summary>
            public FormControlMeasurePoint.MeasureSectionType Item
            {
                get
                {
                    // Unboxes the selected entry's data, so reading Item with no selection, or
                    // with data that is not this enum, throws.
                    return (FormControlMeasurePoint.MeasureSectionType)SelectItemData.Data;
                }

                set
                {
                    // The label comes from the static ToString mapping, so setting
                    // ExtraFormControl gives an empty label.
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// OnStackListAdd
            /// </summary>
            /// <typeparam name="T">指定したT型</typeparam>
            /// <param name="item">追加するアイテム</param>
            protected override void OnStackListAdd<T>(T item)
            {
                // The item is boxed to test for null and then unboxed to the enum. A T that does
                // not unbox to MeasureSectionType makes the cast throw.
                object tmp = item;
                if (tmp != null)
                {
                    var sectionType = (FormControlMeasurePoint.MeasureSectionType)tmp;
                    SelectItemData tmpItem = new SelectItemData(tmp, ToString(sectionType));
                    StackList.Add(tmpItem);
                }
            }

            /// <summary>
            /// To string
            /// </summary>
            /// <returns>SelectItemData.Text</returns>
            public override string ToString()
            {
                // Returns the label of the selected entry, which the enum mapping below produced.
                return SelectItemData.Text;
            }

            private static string ToString(FormControlMeasurePoint.MeasureSectionType sectionType)
            {
                // Each listed type maps to its resource label. ExtraFormControl breaks out to an
                // empty string, and any unlisted value falls back to the Controled label.
                switch (sectionType)
                {
                    case FormControlMeasurePoint.MeasureSectionType.Controled:
                        return Properties.Resources.SurveyFormCtrlSectionType_Controled;

                    case FormControlMeasurePoint.MeasureSectionType.QualityInspection:
                        return Properties.Resources.SurveyFormCtrlSectionType_QualityInspection;

                    case FormControlMeasurePoint.MeasureSectionType.BySupervisor:
                        return Properties.Resources.SurveyFormCtrlSectionType_BySupervisor;

                    case FormControlMeasurePoint.MeasureSectionType.ByInspector:
                        return Properties.Resources.SurveyFormCtrlSectionType_ByInspector;

                    case FormControlMeasurePoint.MeasureSectionType.ExtraFormControl:
                        break;

                    default:
                        return Properties.Resources.SurveyFormCtrlSectionType_Controled;
                }

                return string.Empty;
            }
        }

        #endregion
    }
}
