/*
 * A settings tab for the display steps of distances and angles. Both option lists are rebuilt
 * every time the tab is shown: the distance steps come from the fixed UnitPrmIO.DistanceRounds,
 * and the angle steps from GetAngleRounds for the angle unit stored now. Store writes the chosen
 * steps with a read-modify-write of UnitPrmIO. It skips an angle step the current unit does not
 * offer, and returns the settings so DoWork can call Apply after they are written.
 */
#region

using System.Collections.Generic;
using System.Globalization;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「表示の初期設定」画面 クラス（距離・角度の表示桁）
    /// </summary>
    public class InitSettDisplayView : BaseView
    {
        #region == コンストラクタ ==

        public InitSettDisplayView()
        {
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

            // 距離の表示桁
            ViewDistance = new ViewObject();
            // The options are left empty here and filled in OnInitialzeView.
            ViewDistance.ViewControlType = ViewControlType.Select;
            ViewDistance.TextMain = Resources.UtilityInitSettDisplay_Distance;
            ViewDistance.IsGoneIcon = true;
            ViewList.Add(ViewDistance);

            // 角度の表示桁（選べる刻みは角度の単位で決まる）
            ViewAngle = new ViewObject();
            ViewAngle.ViewControlType = ViewControlType.Select;
            ViewAngle.TextMain = Resources.UtilityInitSettDisplay_Angle;
            ViewAngle.IsGoneIcon = true;
            ViewList.Add(ViewAngle);
        }

        #endregion

        #region Property

        /// <summary>距離の表示桁</summary>
        public ViewObject ViewDistance { get; private set; }
        /// <summary>角度の表示桁</summary>
        public ViewObject ViewAngle { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Disp; }
        }

        #endregion

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            var prmUnit = new UnitPrmIO();
            prmUnit.Read();

            // 単位タブで角度の単位が変わっていることがあるため、表示のたびに選択肢を作り直す
            ViewDistance.StackList.Clear();
            foreach (double round in UnitPrmIO.DistanceRounds)
            {
                // The data is the step as a double and the label is its invariant-culture text, so
                // 0.001 reads "0.001" whatever the device's decimal separator is.
                ViewDistance.StackList.Add(new SelectItemData(round, round.ToString(CultureInfo.InvariantCulture)));
            }
            ViewAngle.StackList.Clear();
            foreach (double round in UnitPrmIO.GetAngleRounds(prmUnit.AngleUnit))
            {
                ViewAngle.StackList.Add(new SelectItemData(round, round.ToString(CultureInfo.InvariantCulture)));
            }

            // These values are set after the lists are rebuilt, so they are matched against the
            // options that are valid now.
            ViewDistance.SelectItemData.Data = prmUnit.DistanceRound;
            ViewAngle.SelectItemData.Data = prmUnit.AngleRound;
        }

        /// <summary>
        /// レジストリ書込み
        /// </summary>
        public void DoWork()
        {
            // Apply runs only after Store has written the settings, using the object Store
            // returns.
            Store((double)ViewDistance.SelectItemData.Data, (double)ViewAngle.SelectItemData.Data).Apply();
        }

        /// <summary>
        /// 表示桁を保存する（反映は返した設定の Apply で行う）
        /// </summary>
        public static UnitPrmIO Store(double distanceRound, double angleRound)
        {
            var prmUnit = new UnitPrmIO();
            // Read first so the units and every other field are written back unchanged.
            prmUnit.Read();

            prmUnit.DistanceRound = distanceRound;
            // 単位タブで角度の単位を変えた後の古い選択は、その単位では選べないので書かない
            if (System.Array.IndexOf(UnitPrmIO.GetAngleRounds(prmUnit.AngleUnit), angleRound) >= 0)
            {
                prmUnit.AngleRound = angleRound;
            }

            prmUnit.Write();
            return prmUnit;
        }

        #endregion
    }
}
