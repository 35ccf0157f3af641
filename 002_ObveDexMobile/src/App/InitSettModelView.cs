/*
 * A settings tab for the instrument: the grade class (TS only), model name, serial number and
 * observer, all kept in InstrumentPrmIO. Initialize builds the controls, hiding the grade selector
 * on GNSS. OnInitialzeView loads all four values. DoWork sends them to Store, which reads the
 * settings, overwrites the fields and writes them back. The grade is changed only when isTS is
 * true, so a GNSS save leaves the stored grade as it was.
 */
#region

using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「器械の初期設定」画面 クラス
    /// 登録する器械の級（TS のみ）と、記録に残す器械の型式・シリアル番号・観測者
    /// </summary>
    public class InitSettModelView : BaseView
    {
        #region == コンストラクタ ==

        /// <param name="dataCenter">画面間共有データ</param>
        /// <param name="isTS">TS 用の画面なら true（器械の級を出す）</param>
        public InitSettModelView(DataCenter dataCenter, bool isTS)
        {
            // IsTS must be set before Initialize, because Initialize uses it to hide or show the
            // grade selector.
            IsTS = isTS;
            Initialize();
        }

        #endregion

        #region == 初期化処理 ==

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;

            // タイトル
            ViewTitle = Resources.MainMenu_Utility_InitSett;

            // 器械の級
            ViewJPGrade = new ViewObject();
            ViewJPGrade.ViewControlType = ViewControlType.Select;
            ViewJPGrade.TextMain = Resources.UtilityInitSettModel_Regist;
            ViewJPGrade.IsGoneIcon = true;
            // The three grade options use enum values as data, so DoWork can cast the selection
            // back to JPGradeType.
            ViewJPGrade.StackList.Add(new SelectItemData(TSControl.JPGradeType.Class1, Resources.UtilityInitSettModel_JPGradeClass1));
            ViewJPGrade.StackList.Add(new SelectItemData(TSControl.JPGradeType.Class2, Resources.UtilityInitSettModel_JPGradeClass2));
            ViewJPGrade.StackList.Add(new SelectItemData(TSControl.JPGradeType.Class3, Resources.UtilityInitSettModel_JPGradeClass3));
            // On GNSS the grade control is hidden but stays in ViewList, so OnInitialzeView can
            // still set its value.
            ViewJPGrade.Visible = IsTS;
            ViewList.Add(ViewJPGrade);

            // 型式
            ViewModelName = new ViewString();
            ViewModelName.TextMain = Resources.SettingsInstrument_ModelName;
            // Empty text is allowed for the model name, serial number and observer, so these
            // fields can be cleared.
            ViewModelName.AcceptEmpty = true;
            ViewList.Add(ViewModelName);

            // シリアル番号
            ViewSerialNo = new ViewString();
            ViewSerialNo.TextMain = Resources.SettingsInstrument_SerialNo;
            ViewSerialNo.AcceptEmpty = true;
            ViewList.Add(ViewSerialNo);

            // 観測者
            ViewObserver = new ViewString();
            ViewObserver.TextMain = Resources.SettingsObserver_Name;
            ViewObserver.AcceptEmpty = true;
            ViewList.Add(ViewObserver);
        }

        #endregion

        #region Property

        /// <summary>TS 用の画面か</summary>
        private bool IsTS { get; set; }

        /// <summary>器械の級</summary>
        public ViewObject ViewJPGrade { get; private set; }
        /// <summary>型式</summary>
        public ViewString ViewModelName { get; private set; }
        /// <summary>シリアル番号</summary>
        public ViewString ViewSerialNo { get; private set; }
        /// <summary>観測者</summary>
        public ViewString ViewObserver { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Model; }
        }

        #endregion

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            var prmInstrument = new InstrumentPrmIO();
            prmInstrument.Read();

            // The grade is loaded even on GNSS, where the control is hidden.
            ViewJPGrade.SelectItemData.Data = prmInstrument.TypeJPGrade;
            ViewModelName.Item = prmInstrument.ModelName;
            ViewSerialNo.Item = prmInstrument.SerialNo;
            ViewObserver.Item = prmInstrument.Observer;
        }

        /// <summary>
        /// レジストリ書込み
        /// </summary>
        public void DoWork()
        {
            // On GNSS the cast is skipped and None is passed; Store ignores it because isTS is
            // false.
            Store(IsTS, IsTS ? (TSControl.JPGradeType)ViewJPGrade.SelectItemData.Data : TSControl.JPGradeType.None,
                ViewModelName.Item, ViewSerialNo.Item, ViewObserver.Item);
        }

        /// <summary>
        /// 器械の設定を保存する
        /// </summary>
        /// <param name="isTS">TS 用の画面か（GNSS の画面に級の項目はないため、保存値をそのまま残す）</param>
        public static void Store(bool isTS, TSControl.JPGradeType jpGrade, string modelName, string serialNo, string observer)
        {
            var prmInstrument = new InstrumentPrmIO();
            // Read before write, so the other instrument settings in InstrumentPrmIO keep their
            // values.
            prmInstrument.Read();

            // Only the TS screen offers the grade, so only a TS save may change the stored value.
            if (isTS)
            {
                prmInstrument.TypeJPGrade = jpGrade;
            }
            prmInstrument.ModelName = modelName;
            prmInstrument.SerialNo = serialNo;
            prmInstrument.Observer = observer;

            prmInstrument.Write();
        }

        #endregion
    }
}
