/*
 * A settings tab for the zero direction of horizontal angles (north or back sight) and of vertical
 * angles (zenith or horizontal). Initialize builds two select controls whose item data are enum
 * values. OnInitialzeView fills them from AnglePrmIO each time the tab is shown. DoWork casts the
 * selections back and passes them to the static Store, which can also be called without a view.
 */
#region

using System.Collections.Generic;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「角度の初期設定（TS）」画面 クラス
    /// </summary>
    public class InitSettAngleTSView : BaseView
    {
        #region == コンストラクタ ==

        public InitSettAngleTSView()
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

            #region 水平角 0 方向

            // Each option's data is the enum value itself, so DoWork can cast the selection
            // straight back.
            ViewH0Direction = new ViewObject();
            ViewH0Direction.ViewControlType = ViewControlType.Select;
            ViewH0Direction.StackList.Add
                (new SelectItemData
                  (AngleH0Direction.North
                  , Resources.UtilityInitSettAngle_0DirectionHA_North));

            ViewH0Direction.StackList.Add
                (new SelectItemData
                  (AngleH0Direction.BackSight
                  , Resources.CommonAngle_BS));

            ViewH0Direction.TextMain = Resources.UtilityInitSettAngle_0DirectionHA;

            ViewH0Direction.IsGoneIcon = true;

            ViewList.Add(ViewH0Direction);

            #endregion

            #region 鉛直角 0 方向

            // These options are built the same way as the horizontal ones: the enum value is the
            // data, and a resource string is the label.
            ViewV0Direction = new ViewObject();
            ViewV0Direction.ViewControlType = ViewControlType.Select;
            ViewV0Direction.StackList.Add
                (new SelectItemData
                  (AngleV0Direction.Zenith
                  , Resources.UtilityInitSettAngle_0DirectionVA_Top));

            ViewV0Direction.StackList.Add
                (new SelectItemData
                  (AngleV0Direction.Horizontal
                  , Resources.UtilityInitSettAngle_0DirectionVA_Horizontal));

            ViewV0Direction.TextMain = Resources.UtilityInitSettAngle_0DirectionVA;

            ViewV0Direction.IsGoneIcon = true;

            ViewList.Add(ViewV0Direction);

            #endregion
        }

        #endregion

        // ReSharper disable MemberCanBePrivate.Global
        #region Property

        /// <summary>
        /// 水平角 0 方向（北 / 後視点）
        /// </summary>
        public ViewObject ViewH0Direction { get; private set; }

        /// <summary>
        /// 鉛直角 0 方向（天頂 / 水平）
        /// </summary>
        public ViewObject ViewV0Direction { get; private set; }

        /// <summary>
        /// The tab caption is static so the caller can read it before creating the view.
        /// </summary>
        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Angle; }
        }

        #endregion
        // ReSharper restore MemberCanBePrivate.Global

        #region == イベント ==

        /// <summary>
        /// タブが表示されたときの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            // The settings are read fresh each time the tab is shown, so values saved elsewhere
            // appear.
            var prmAngle = new AnglePrmIO();
            prmAngle.Read();

            ViewH0Direction.SelectItemData.Data = prmAngle.H0Direction;
            ViewV0Direction.SelectItemData.Data = prmAngle.V0Direction;
        }

        /// <summary>
        /// レジストリ書込み
        /// </summary>
        public void DoWork()
        {
            // The casts expect the enum values set in Initialize and OnInitialzeView; any other
            // data type would throw InvalidCastException.
            Store((AngleH0Direction)ViewH0Direction.SelectItemData.Data, (AngleV0Direction)ViewV0Direction.SelectItemData.Data);
        }

        /// <summary>
        /// 0 方向を保存する（他の角度の設定はそのまま）
        /// </summary>
        public static void Store(AngleH0Direction h0Direction, AngleV0Direction v0Direction)
        {
            // Store reads the whole angle settings, replaces two fields and writes all of them
            // back; that is how the other angle settings stay as they were.
            var prmAngle = new AnglePrmIO();
            prmAngle.Read();

            prmAngle.H0Direction = h0Direction;
            prmAngle.V0Direction = v0Direction;

            prmAngle.Write();
        }

        #endregion
    }
}
