/*
 * Edits the name, code and note of one recorded form-control measure point. SetupData stores the
 * point, remembers its current name and fills three string views, of which the code view is
 * read-only. DoWork first writes the stack-backed name and note views and reads them back, then
 * builds a FormCtrlData from the stored database record plus the edited values and hands it to
 * FormCtrlRecord to overwrite the point, passing the old name along. Picking a name from the stack
 * dialog replaces it with an incremented name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データエディットのレイアウトに使用するクラスです
    /// </summary>
    public class DataEditFormCtrlRecordView : BaseView
    {
        /// <summary>
        /// Holds the name as it was when SetupData ran, so the overwrite receives both the old name
        /// and the new one.
        /// </summary>
        string                  m_OldPointName        = string.Empty;      // 編集前計測点名

        /// <summary>
        /// パブリックコンストラクタ
        /// </summary>
        public DataEditFormCtrlRecordView(DataCenter dataCenter)
        {
            // ビューの初期化
            Initialize();
            DataCenter = dataCenter;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        DataCenter DataCenter { get; set; }

        /// <summary>
        /// 計測点
        /// </summary>
        FormControlMeasurePoint FormControlMeasurePoint { get; set; }

        /// <summary>
        /// ビューを初期化します。
        /// </summary>
        void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            // 《レイアウトタイトル》を設定します。
            ViewTitle = Properties.Resources.DataEditSubMenu_FormControl;

            // 《レイアウトタイプ》を設定します。
            LayoutType = LayoutType.Normal;

            // 計測点名
            ViewPointName = new ViewString(StackDataType.PointName);
            ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
            ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The name and note views have stack paths, which WriteStack and ReadStack use during
            // DoWork; the code view has no stack path.
            ViewPointName.StackPath = StackTool.GetStackPath(DataCenter, "FormCtrl\\PointName");
            ViewList.Add(ViewPointName);

            // 計測点コード
            ViewPointCode = new ViewString();
            ViewPointCode.TextMain = Properties.Resources.SurveyFormCtrlInput_PointCode;
            // The code is only shown here; DoWork still passes the view's value on to the
            // overwrite.
            ViewPointCode.ReadOnly = true;
            ViewList.Add(ViewPointCode);

            // 備考
            ViewPointNote = new ViewString();
            ViewPointNote.TextMain = Properties.Resources.CommonDetail_Note;
            ViewPointNote.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPointNote.StackPath = StackTool.GetStackPath(null, "FormCtrl\\PointNote");
            ViewList.Add(ViewPointNote);
        }

        /// <summary>
        /// 《計測点名ビュー》プロパティです。
        /// </summary>
        public ViewString ViewPointName { get; private set; }

        /// <summary>
        /// 《計測点コードビュー》プロパティです。
        /// </summary>
        public ViewString ViewPointCode { get; private set; }

        /// <summary>
        /// 《備考ビュー》プロパティです。
        /// </summary>
        public ViewString ViewPointNote { get; private set; }

        /// <summary>
        /// 計測データベースに対して行う処理を行います。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DoWork()
        {
            // 入力データの保存
            WriteStack();

            // データベースに上書き保存
            return await OverWriteMeasurePoint
                (DataCenter, FormControlMeasurePoint,
                ViewPointName.Item, m_OldPointName, ViewPointCode.Item, ViewPointNote.Item);
        }

        /// <summary>
        /// 計測データベースに対して行う処理を行います。
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="formControlMeasurePoint"></param>
        internal async static Task<bool> OverWriteMeasurePoint
            (DataCenter dataCenter, FormControlMeasurePoint formControlMeasurePoint,
            string pointName, string pointNameOld, string pointCode, string note)
        {
            // When either argument is null, false is returned without touching the database.
            if (dataCenter != null && formControlMeasurePoint != null)
            {
                // データの登録
                FormCtrlData data = new FormCtrlData(dataCenter);
                DbFormControlMeasurePnts record = new DbFormControlMeasurePnts();
                // Worker type, work name and work note come from the stored record, read by
                // FCMsrPntsID, and not from the point object that was passed in.
                record.ReadFromDB(dataCenter.DBConnection, formControlMeasurePoint.DbFormControlMeasurePnt.FCMsrPntsID);
                data.WorkInfo.WorkerType = FormCtrlControl.ConvertToMeasureSectionType(record.Classification);
                data.WorkInfo.WorkName = record.WorkName;
                data.WorkInfo.WorkNote = record.Note;
                // The edited name, code and note are set on the point before FormCtrlRecord is
                // built from data.
                data.FormControlMeasurePoint = formControlMeasurePoint;
                data.FormControlMeasurePoint.SurveyCoordinate.PointName = pointName;
                data.FormControlMeasurePoint.TargetPointCode = pointCode;
                data.FormControlMeasurePoint.Note = note;
                FormCtrlRecord record2 = new FormCtrlRecord(data);
                // The old name is passed to the overwrite, and its result is returned directly.
                return await record2.OverWriteMeasurePoint(pointNameOld);
            }
            return false;
        }

        /// <summary>
        /// データを保存します。
        /// </summary>
        void WriteStack()
        {
            // Writes both stack-backed views first and then reads them back, so the values DoWork
            // reads afterwards come from the views as they were read back.
            ViewPointName.WriteStack();
            ViewPointNote.WriteStack();

            // 設定値を再読み込みする
            ViewPointName.ReadStack();
            ViewPointNote.ReadStack();
        }

        /// <summary>
        /// データのセットアップを行います。
        /// </summary>
        /// <param name="formControlMeasurePoint"></param>
        public void SetupData(FormControlMeasurePoint formControlMeasurePoint)
        {
            // Stores a new FormControlMeasurePoint built from the argument; DoWork later works on
            // this stored object.
            FormControlMeasurePoint = new FormControlMeasurePoint(formControlMeasurePoint);
            m_OldPointName = formControlMeasurePoint.SurveyCoordinate.PointName;
            ViewPointName.Item = formControlMeasurePoint.SurveyCoordinate.PointName;
            ViewPointCode.Item = formControlMeasurePoint.TargetPointCode;
            // A null or empty note becomes string.Empty, so the view never receives null.
            ViewPointNote.Item = string.IsNullOrEmpty(formControlMeasurePoint.Note) ?
                string.Empty : formControlMeasurePoint.Note;
        }

        #region オーバーライド
        //===============================================================================
        // オーバーライド
        //===============================================================================
        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
        }

        /// <summary>
        /// スタック入力ダイアログで指定されたアイテムをビューにセットします。
        /// </summary>
        /// <param name="item"></param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // SelItem tells which view opened the stack dialog; any other view is ignored.
            if (SelItem == ViewPointName)
            {
                // 計測点名
                await ViewPointName.SetStackItem(item);
                NamePrmIO namePrmIO = new NamePrmIO();
                namePrmIO.Read();
                // After the picked item is set, the name is replaced with IncrementPointName
                // applied to the picked text, using the Increment value read through NamePrmIO, so
                // the view shows the incremented result and not the picked text itself.
                ViewPointName.Item = PointNameUtility.IncrementPointName(item.Text, namePrmIO.Increment);
            }
            else if (SelItem == ViewPointNote)
            {
                // 測点備考
                await ViewPointNote.SetStackItem(item);
            }
        }
        #endregion
    }
}
