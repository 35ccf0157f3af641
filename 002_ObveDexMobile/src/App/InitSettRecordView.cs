/*
 * A settings tab for recording. The point-name increment is kept in NamePrmIO; code display and
 * the guide light at recording are kept in InportExportPrmIO. OnInitialzeView reads both stores
 * and fills the three controls, with the guide switch hidden on GNSS. Store writes the two stores
 * one after another, each read before it is written, and changes the guide setting only when isTS
 * is true.
 */
#region

using System.Collections.Generic;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「記録の初期設定」画面 クラス（点名の増分、属性表示、TS は記録時のガイド）
    /// </summary>
    public class InitSettRecordView : BaseView
    {
        #region == コンストラクタ ==

        /// <param name="isTS">TS 用の画面なら true（ガイドライトの設定を出す）</param>
        public InitSettRecordView(bool isTS)
        {
            // IsTS is set before Initialize, which uses it to hide the guide switch on GNSS.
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

            // 点名の増分
            ViewPointIncrease = new ViewInt(1, int.MaxValue, 1);
            ViewPointIncrease.TextMain = Resources.UtilityInitSettRecord_PointIncrease;
            ViewPointIncrease.IsGoneIcon = true;
            ViewList.Add(ViewPointIncrease);

            // 属性(コード)の表示
            ViewDisplayCode = new ViewBool();
            ViewDisplayCode.TextMain = Resources.UtilityInitSettRecord_DisplayCode;
            ViewDisplayCode.IsGoneIcon = true;
            ViewList.Add(ViewDisplayCode);

            // 記録時のガイドライト（TS のみ）
            ViewGuide = new ViewBool();
            ViewGuide.TextMain = Resources.UtilityInitSettRecord_Guide;
            ViewGuide.IsGoneIcon = true;
            // The guide switch is hidden on GNSS but stays in ViewList, so its value is still
            // loaded and passed on.
            ViewGuide.Visible = IsTS;
            ViewList.Add(ViewGuide);
        }

        #endregion

        #region Property

        /// <summary>TS 用の画面か</summary>
        private bool IsTS { get; set; }

        /// <summary>点名の増分</summary>
        public ViewInt ViewPointIncrease { get; private set; }
        /// <summary>属性(コード)の表示</summary>
        public ViewBool ViewDisplayCode { get; private set; }
        /// <summary>記録時のガイドライト</summary>
        public ViewBool ViewGuide { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Record; }
        }

        #endregion

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            // The three values come from two separate parameter stores.
            var prmName = new NamePrmIO();
            prmName.Read();
            var prmIO = new InportExportPrmIO();
            prmIO.Read();

            ViewPointIncrease.Item = prmName.Increment;
            ViewDisplayCode.Item = prmIO.DspCode;
            // The guide value is loaded even on GNSS, where the switch is hidden.
            ViewGuide.Item = prmIO.RecordGuide;
        }

        /// <summary>
        /// レジストリ書込み
        /// </summary>
        public void DoWork()
        {
            // The guide value is always passed, and Store decides from isTS whether to keep it.
            Store(IsTS, ViewPointIncrease.Item, ViewDisplayCode.Item, ViewGuide.Item);
        }

        /// <summary>
        /// 記録の設定を保存する
        /// </summary>
        /// <param name="isTS">TS 用の画面か（GNSS の画面にガイドの項目はないため、保存値をそのまま残す）</param>
        public static void Store(bool isTS, int pointIncrease, bool displayCode, bool guide)
        {
            var prmName = new NamePrmIO();
            // Each store is read before it is written, so its other fields keep their values.
            prmName.Read();
            prmName.Increment = pointIncrease;
            prmName.Write();

            var prmIO = new InportExportPrmIO();
            prmIO.Read();
            prmIO.DspCode = displayCode;
            // A GNSS save leaves the stored guide setting as it was, because that screen does not
            // show it.
            if (isTS)
            {
                prmIO.RecordGuide = guide;
            }
            prmIO.Write();
        }

        #endregion
    }
}
