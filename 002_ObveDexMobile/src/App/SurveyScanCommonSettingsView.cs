/*
 * Builds the common scan settings page with three entries (panorama overlap, thumbnail check and
 * exposure mode) and adds them to ViewList in that order. OnInitialzeView fills the entries from
 * the stored scan parameters. DoWork copies the choices both into the ScanData given to the
 * constructor and back to the stored parameters, and it returns false without saving when that
 * ScanData is null. The exposure entry shows a PanoramaExposureMode while the data and the
 * parameters keep a bool, so the two conversions (AutoFixed to true, anything else to false) must
 * stay in step. The nested classes supply the fixed choice lists and their display text.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.Vision.Panorama;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測量スキャンの共通設定ビュー
    /// </summary>
    public class SurveyScanCommonSettingsView : BaseView
    {

        #region 内部クラス

        /// <summary>
        /// パノラマオーバーラップ（境界領域部）
        /// </summary>
        public class View_PanoramaOverlap : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_PanoramaOverlap()
                : base()
            {
                // Offers five choices from 10 to 50 in steps of 10; each item keeps the int as its
                // data and text such as "30 %" for display.
                StackList.Add(GetSelectItemData(10));
                StackList.Add(GetSelectItemData(20));
                StackList.Add(GetSelectItemData(30));
                StackList.Add(GetSelectItemData(40));
                StackList.Add(GetSelectItemData(50));

                ViewControlType = ViewControlType.Select;

                return;
            }

            /// <summary>
            /// データに変更します
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            private static SelectItemData GetSelectItemData(int type)
            {
                // Uses the same value-and-text pairing as the Item setter, so a listed value and a
                // value set in code display identically.
                return new SelectItemData(type, ToString(type));
            }

            /// <summary>
            /// 表示する値
            /// </summary>
            public int Item
            {
                get
                {
                    // Unboxes the selected item's data, so that data must be a boxed int, as
                    // GetSelectItemData and the setter store it.
                    return (int)SelectItemData.Data;
                }
                set
                {
                    // Stores the value with its formatted text; for example, 20 is stored with "20
                    // %".
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// 表示用
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Returns the text of the current selection rather than the type name.
                return SelectItemData.Text;
            }
            /// <summary>
            /// 表示用
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public static string ToString(int type)
            {
                // Puts a space before the percent sign, so 40 becomes "40 %".
                return string.Format("{0} %", type);
            }

        }

        #endregion

        /// <summary>
        /// スキャンデータ
        /// </summary>
        private ScanData Data { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">スキャンデータ</param>
        public SurveyScanCommonSettingsView(ScanData data)
        {
            // Keeps the ScanData that DoWork later writes to. Initalize runs next, so the entries
            // exist before OnInitialzeView fills them.
            Data = data;
            Initalize();
        }

        #region 内部メソッド

        /// <summary>
        /// 初期化を行います
        /// </summary>
        private void Initalize()
        {
            // リストの初期化
            ViewList = new List<BaseViewObject>();
            // Uses the setting layout and the same title text that TabName returns.
            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.SurveyScanSettings_Title;

            // Each entry gets its caption, a SelectedChanged handler and a place in ViewList, and
            // the order of the Add calls sets the order shown.
            ViewPanoramaOverlap = new View_PanoramaOverlap();
            ViewPanoramaOverlap.TextMain = Properties.Resources.SurveyScanSettings_PanoramaOverlap;
            // All three handlers are empty, so a choice is taken only when DoWork reads the
            // entries.
            ViewPanoramaOverlap.SelectedChanged += new EventHandler(ViewPanoramaOverlap_SelectedChanged);
            ViewList.Add(ViewPanoramaOverlap);

            ViewIsCheckThumbnail = new ViewBool();
            ViewIsCheckThumbnail.TextMain = Properties.Resources.SurveyScanSettings_CheckThumbnail;
            ViewIsCheckThumbnail.SelectedChanged += new EventHandler(ViewIsCheckThumbnail_SelectedChanged);
            ViewList.Add(ViewIsCheckThumbnail);

            // The exposure entry is a choice between two PanoramaExposureMode values rather than a
            // ViewBool like the thumbnail entry.
            ViewIsFixedExposure = new View_PanoramaExposureMode();
            ViewIsFixedExposure.TextMain = Properties.Resources.SurveyScanSettings_FixedExposure;
            ViewIsFixedExposure.SelectedChanged += new EventHandler(ViewIsFixedExposure_SelectedChanged);
            ViewList.Add(ViewIsFixedExposure);

            return;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// パノラマオーバーラップ（境界領域部）
        /// </summary>
        public View_PanoramaOverlap ViewPanoramaOverlap { get; private set; }

        /// <summary>
        /// サムネイル表示チェック
        /// </summary>
        public ViewBool ViewIsCheckThumbnail { get; private set; }

        // パノラマ撮影時の露出設定
        /// <summary>
        /// 露光設定
        /// 連続撮影開始時にノーマル設定とするか、露出固定
        /// とするかの状態を保持する
        /// </summary>
        public View_PanoramaExposureMode ViewIsFixedExposure { get; private set; }

        /// <summary>
        /// ビュータブ文字列
        /// </summary>
        public static string TabName { get { return Properties.Resources.SurveyScanSettings_Title; } }


        #endregion

        #region 仮想関数（オーバーライド

        /// <summary>
        /// 初期化する時に呼ばれます
        /// </summary>
        public override void OnInitialzeView()
        {
            // PRMファイル取り出し
            ScanConformPrmIO Scan = new ScanConformPrmIO();
            // A fresh parameter object is read here, so the page shows the stored values and not
            // those in Data.
            Scan.ReadParam();

            ViewPanoramaOverlap.Item = Scan.PanoramaOverlap;
            ViewIsCheckThumbnail.Item = Scan.IsCheckThumbnail;
            // Maps the stored bool to a mode: true shows AutoFixed and false shows Auto.
            ViewIsFixedExposure.Item = Scan.IsFixedExposure ? PanoramaExposureMode.PanoramaExposureModeAutoFixed : PanoramaExposureMode.PanoramaExposureModeAuto;
        }

        /// <summary>
        /// ビューの情報をデータにセットする
        /// </summary>
        /// <returns></returns>
        public bool DoWork()
        {
            ScanData ScanData = this.Data;
            if (ScanData != null)
            {
                // データ
                GetViewData(ref ScanData);
                return true;
            }

            // Reached only when no ScanData was given, and nothing is saved in that case.
            return false;
        }

        /// <summary>
        /// 情報を取得します
        /// </summary>
        /// <param name="scanData"></param>
        private void GetViewData(ref ScanData scanData)
        {
            if (scanData != null)
            {
                // PRMファイル取り出し
                ScanConformPrmIO Scan = new ScanConformPrmIO();
                // Reading first keeps the six settings this page does not show, such as density
                // and length, at their stored values when WriteParam rewrites all nine.
                Scan.ReadParam();

                // 値の取得
                Scan.PanoramaOverlap = scanData.PanoramaOverlap = ViewPanoramaOverlap.Item;
                Scan.IsCheckThumbnail = scanData.IsCheckThumbnail = ViewIsCheckThumbnail.Item;
                // Only AutoFixed gives true; Auto or any other mode gives false, which
                // OnInitialzeView later shows as Auto.
                Scan.IsFixedExposure = scanData.IsFixedExposure = (ViewIsFixedExposure.Item == PanoramaExposureMode.PanoramaExposureModeAutoFixed);

                // 値の書き込み
                Scan.WriteParam();

            }
            return;
        }

        private void ViewPanoramaOverlap_SelectedChanged(object sender, EventArgs e)
        {
        }
        private void ViewIsCheckThumbnail_SelectedChanged(object sender, EventArgs e)
        {
        }
        private void ViewIsFixedExposure_SelectedChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region View_PanoramaExposureMode

        /// <summary>
        /// パノラマ撮影時の露出モードを切り替えます
        /// </summary>
        public class View_PanoramaExposureMode : ViewObject
        {
            /// <summary>
            /// AutoFixed is added first, so it is the first choice in the list.
            /// </summary>
            public View_PanoramaExposureMode()
                : base()
            {
                //----- パノラマ撮影時の露出設定（露出固定が最初の選択肢）
                StackList.Add(GetSelectItemData(PanoramaExposureMode.PanoramaExposureModeAutoFixed));
                StackList.Add(GetSelectItemData(PanoramaExposureMode.PanoramaExposureModeAuto));

                ViewControlType = ViewControlType.Select;

                return;
            }

            /// <summary>
            /// データに変更します
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            private static SelectItemData GetSelectItemData(PanoramaExposureMode type)
            {
                return new SelectItemData(type, ToString(type));
            }

            /// <summary>
            /// 値
            /// </summary>
            public PanoramaExposureMode Item
            {
                get
                {
                    // Unboxes to the enum, so the stored data must be a boxed
                    // PanoramaExposureMode.
                    return (PanoramaExposureMode)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// 表示用
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Stringに変換する
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public static string ToString(PanoramaExposureMode type)
            {
                // Any value other than Auto, including values outside the enum, falls through to
                // the fixed-exposure text.
                switch (type)
                {
                    case PanoramaExposureMode.PanoramaExposureModeAuto:
                        return Properties.Resources.SurveyScanSettings_FixedExposureAuto;

                    case PanoramaExposureMode.PanoramaExposureModeAutoFixed:
                    default:
                        return Properties.Resources.SurveyScanSettings_FixedExposureFixed;

                }
            }

        }

        #endregion
    }

}
