/*
 * A settings tab for the units of angle, distance, temperature and pressure, all kept in
 * UnitPrmIO. Initialize creates each select control through NewSelect, which also appends it to
 * ViewList. OnInitialzeView loads the four stored units. Store writes them back with a
 * read-modify-write, resets the angle display step when the new angle unit does not offer the
 * stored one, and returns the settings so DoWork calls Apply after writing.
 */
#region

using System.Collections.Generic;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;

#endregion

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 「単位の初期設定」画面 クラス
    /// </summary>
    public class InitSettUnitView : BaseView
    {
        #region == コンストラクタ ==

        public InitSettUnitView()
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

            // 角度
            ViewAngle = NewSelect(Resources.UtilityInitSettUnit_Angle);
            // Each option's data is an enum value, so DoWork can cast the selection straight back.
            ViewAngle.StackList.Add(new SelectItemData(AngleUnit.DMS, Resources.UtilityInitSettUnit_AngleDMS));
            ViewAngle.StackList.Add(new SelectItemData(AngleUnit.Gon, Resources.UtilityInitSettUnit_AngleGon));
            ViewAngle.StackList.Add(new SelectItemData(AngleUnit.Mil, Resources.UtilityInitSettUnit_AngleMil));

            // 距離
            ViewDistance = NewSelect(Resources.UtilityInitSettUnit_Distance);
            // The distance options are built the same way, with DistanceUnit values as data.
            ViewDistance.StackList.Add(new SelectItemData(DistanceUnit.Meter, Resources.UtilityInitSettUnit_DistanceMeter));
            ViewDistance.StackList.Add(new SelectItemData(DistanceUnit.IFeet, Resources.UtilityInitSettUnit_DistanceIFeet));
            ViewDistance.StackList.Add(new SelectItemData(DistanceUnit.UFeet, Resources.UtilityInitSettUnit_DistanceUFeet));

            // 温度
            ViewTemperature = NewSelect(Resources.UtilityInitSettUnit_Temperature);
            // Temperature offers two options and pressure three, again with enum values as data.
            ViewTemperature.StackList.Add(new SelectItemData(TemperatureUnit.Celsius, Resources.UtilityInitSettUnit_TemperatureCelsius));
            ViewTemperature.StackList.Add(new SelectItemData(TemperatureUnit.Fahrenheit, Resources.UtilityInitSettUnit_TemperatureFahrenheit));

            // 気圧
            ViewPressure = NewSelect(Resources.UtilityInitSettUnit_Pressure);
            ViewPressure.StackList.Add(new SelectItemData(PressureUnit.HechtPascal, Resources.UtilityInitSettUnit_PressureHechtPascal));
            ViewPressure.StackList.Add(new SelectItemData(PressureUnit.MillimeterHg, Resources.UtilityInitSettUnit_PressureMillimeterHg));
            ViewPressure.StackList.Add(new SelectItemData(PressureUnit.InchHg, Resources.UtilityInitSettUnit_PressureInchHg));
        }

        /// <summary>
        /// Creates a select control and appends it to ViewList, so ViewList must already exist, as
        /// it does once Initialize has set it. The calls in Initialize fix the order of the four
        /// controls in the list.
        /// </summary>
        private ViewObject NewSelect(string text)
        {
            var view = new ViewObject();
            view.ViewControlType = ViewControlType.Select;
            view.TextMain = text;
            view.IsGoneIcon = true;
            ViewList.Add(view);
            return view;
        }

        #endregion

        #region Property

        /// <summary>角度の単位</summary>
        public ViewObject ViewAngle { get; private set; }
        /// <summary>距離の単位</summary>
        public ViewObject ViewDistance { get; private set; }
        /// <summary>温度の単位</summary>
        public ViewObject ViewTemperature { get; private set; }
        /// <summary>気圧の単位</summary>
        public ViewObject ViewPressure { get; private set; }

        public static string TabName
        {
            get { return Resources.UtilityInitSettTab_Unit; }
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

            // Each value has to match one of the enum values added in Initialize for its control.
            ViewAngle.SelectItemData.Data = prmUnit.AngleUnit;
            ViewDistance.SelectItemData.Data = prmUnit.DistanceUnit;
            ViewTemperature.SelectItemData.Data = prmUnit.TemperatureUnit;
            ViewPressure.SelectItemData.Data = prmUnit.PressureUnit;
        }

        /// <summary>
        /// レジストリ書込み
        /// </summary>
        public void DoWork()
        {
            // Apply runs on the object Store returns, and only after Store has written it.
            Store((AngleUnit)ViewAngle.SelectItemData.Data, (DistanceUnit)ViewDistance.SelectItemData.Data,
                (TemperatureUnit)ViewTemperature.SelectItemData.Data, (PressureUnit)ViewPressure.SelectItemData.Data).Apply();
        }

        /// <summary>
        /// 単位を保存する（反映は返した設定の Apply で行う）
        /// </summary>
        public static UnitPrmIO Store(AngleUnit angleUnit, DistanceUnit distanceUnit, TemperatureUnit temperatureUnit, PressureUnit pressureUnit)
        {
            var prmUnit = new UnitPrmIO();
            // Read first so DistanceRound and the other fields are written back unchanged.
            prmUnit.Read();

            prmUnit.AngleUnit = angleUnit;
            prmUnit.DistanceUnit = distanceUnit;
            prmUnit.TemperatureUnit = temperatureUnit;
            prmUnit.PressureUnit = pressureUnit;

            // 角度の表示桁は単位ごとに刻みが違うため、新しい単位で選べない値は既定の桁に戻す
            double[] rounds = UnitPrmIO.GetAngleRounds(prmUnit.AngleUnit);
            if (System.Array.IndexOf(rounds, prmUnit.AngleRound) < 0)
            {
                // The first entry of the new unit's step table is taken, so GetAngleRounds must
                // return at least one entry. Example: a step that exists for DMS but not in the
                // Gon table is replaced by the first Gon step.
                prmUnit.AngleRound = rounds[0];
            }

            // This runs before InitSettDisplayView shows again, so its rebuilt angle options will
            // contain the stored step.
            prmUnit.Write();
            return prmUnit;
        }

        #endregion
    }
}
