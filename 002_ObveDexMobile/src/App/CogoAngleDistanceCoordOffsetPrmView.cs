/*
 * Provides the offset input screen for the angle-and-distance calculation and computes a new point
 * from a horizontal angle, a distance and an optional height difference. OnInitialzeView loads the
 * last saved offsets from CogoAngleDistancePrmIO into the controls and the shared calculation
 * object. It also hides whichever angle field does not match AngleWay, and hides the height field
 * when the reference points lack elevations. DoWork copies the inputs back and saves them, checks
 * the reference points, and updates the input history. It then computes the point and exposes it
 * through CoordCalc only when the calculation returns General.
 */
namespace ObveDex.Mobile.App
{
    using System;
    using System.Collections.Generic;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.App.Properties;
    using Calculation = ObveDex.Mobile.Common.Calculation;

    /// <summary>
    /// 設計線ｵﾌｾｯﾄ計算画面
    /// </summary>
    public class CogoAngleDistanceCoordOffsetPrmView : BaseView
    {
        #region プロパティ

        /// <summary>航測座標の計算ロジック</summary>
        private CogoAngleDistanceLogic Data { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">航測座標計算ロジック</param>
        public CogoAngleDistanceCoordOffsetPrmView(CogoAngleDistanceLogic data)
        {
            this.Data = data;
            // Initialize creates the four controls with fixed ranges and history paths; their
            // values are set later, by OnInitialzeView.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // 一覧の初期設定
            this.ViewList = new List<BaseViewObject>();

            // 画面の初期設定
            this.ViewTitle = Resources.StakeoutOffset_OffsetPrmTitle;
            this.LayoutType = LayoutType.Normal;

            // "水平角(BS)"用
            this.ViewOffsetHA = new ViewAngle();
            this.ViewOffsetHA.TextMain = Resources.CommonAngle_BS;
            // The HA field is limited to a range from zero up to a positive bound, both given in
            // DMS units and converted to radians.
            this.ViewOffsetHA.Min = Angle.DmsToRadian(0);
            this.ViewOffsetHA.Max = Angle.DmsToRadian(129600 * 10);
            this.ViewOffsetHA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            this.ViewOffsetHA.StackPath = StackTool.GetStackPath(null, "CogoAngleDistance\\OffsetHA");

            this.ViewList.Add(this.ViewOffsetHA);

            // "水平角(dHA)"用
            this.ViewOffsetdHA = new ViewAngle();
            this.ViewOffsetdHA.TextMain = Resources.CommonAngle_dHA;
            // The dHA field accepts a range symmetric about zero, so negative angle differences
            // are allowed.
            this.ViewOffsetdHA.Min = Angle.DmsToRadian(-64800 * 10);
            this.ViewOffsetdHA.Max = Angle.DmsToRadian(64800 * 10);
            this.ViewOffsetdHA.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            this.ViewOffsetdHA.StackPath = StackTool.GetStackPath(null, "CogoAngleDistance\\OffsetdHA");

            this.ViewList.Add(this.ViewOffsetdHA);

            // "端点からの距離"用
            this.ViewOffsetLength = new ViewDistance();
            this.ViewOffsetLength.TextMain = Resources.CogoAngDist_Distance;
            // The distance may be negative, within plus or minus 9999.99.
            this.ViewOffsetLength.Min = -9999.99;
            this.ViewOffsetLength.Max = 9999.99;
            this.ViewOffsetLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            this.ViewOffsetLength.StackPath = StackTool.GetStackPath(null, "CogoAngleDistance\\OffsetLength");

            this.ViewList.Add(this.ViewOffsetLength);

            // "端点からの高低差"用
            this.ViewOffsetdHeight = new ViewDistance();
            this.ViewOffsetdHeight.TextMain = Resources.CogoAngDist_VdFromP1;
            this.ViewOffsetdHeight.Min = -999.99;
            this.ViewOffsetdHeight.Max = 999.99;
            // The height difference may be left blank. CalcCoordinate then uses a vertical
            // distance of 0 and stores the result without an elevation.
            this.ViewOffsetdHeight.AcceptEmpty = true;
            this.ViewOffsetdHeight.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            this.ViewOffsetdHeight.StackPath = StackTool.GetStackPath(null, "CogoAngleDistance\\OffsetdHeight");

            this.ViewList.Add(this.ViewOffsetdHeight);
        }
        #endregion

        #region コントロール

        /// <summary>角_水平角(BS)</summary>
        public ViewAngle ViewOffsetHA { get; private set; }

        /// <summary>角_水平角(dHA)</summary>
        public ViewAngle ViewOffsetdHA { get; private set; }

        /// <summary>角_端点からのオフセット量</summary>
        public ViewDistance ViewOffsetLength { get; private set; }

        /// <summary>標高_端点からの高低差</summary>
        public ViewDistance ViewOffsetdHeight { get; private set; }

        /// <summary>計算点</summary>
        public SurveyCoordinate CoordCalc { get; private set; }
        #endregion

        #region メソッド

        /// <summary>
        /// OKボタン押下時の処理
        /// </summary>
        /// <returns>true..正常、false..異常</returns>
        public bool DoWork()
        {
            // The calculation object is shared with the other screens of this workflow, so the
            // values copied in here are visible to them.
            CogoAngleDistanceLogic data = this.Data;
            this.GetViewData(ref data);

            // On a failed check no message is shown here and the input history is left untouched.
            if (CogoAngleDistanceCoordOffsetPrmView.CheckInputData(data))
            {
                // The history is updated before the calculation, so the entered values are kept
                // even if the calculation fails.
                this.WriteStack();

                // 計算
                if (CogoAngleDistanceCoordOffsetPrmView.CalcCoordinate(ref data) == Calculation.BasicCalc2D.Status.General)
                {
                    // CoordCalc is set only on success; after a failure it keeps its previous
                    // value.
                    this.CoordCalc = data.CoordCalc;
                    return true;
                }
                else
                {
                    // 何も表示されないよりは計算失敗と表示
                    MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
                }
            }

            return false;
        }

        /// <summary>コントロールの値をデータ値に反映する</summary>
        /// <param name="data">データ値</param>
        private void GetViewData(ref CogoAngleDistanceLogic data)
        {
            // The stored parameters are read first, the four offset fields are overwritten, and
            // the whole set is written back, so the next OnInitialzeView shows these values.
            var prm = new CogoAngleDistancePrmIO();
            prm.Read();

            if (data != null)
            {
                // Each chained assignment sets the calculation object and the saved parameters to
                // the same control value.
                prm.OffsetHA = data.OffsetHA = this.ViewOffsetHA.Item;

                prm.OffsetdHA = data.OffsetdHA = this.ViewOffsetdHA.Item;

                prm.OffsetLength = data.OffsetLength = this.ViewOffsetLength.Item;

                prm.OffsetdHeight = data.OffsetdHeight = this.ViewOffsetdHeight.Item;
                prm.Write();
            }
        }

        /// <summary>
        /// 入力値のチェック
        /// </summary>
        /// <param name="data">航測座標計算ロジック</param>
        /// <returns>true..正常 false..異常(XY座標として不正値)</returns>
        private static bool CheckInputData(CogoAngleDistanceLogic data)
        {
            // HA needs only a valid P1. dHA also needs a valid P2 different from P1, because the
            // angle difference is measured from the direction P1 to P2.
            if (data != null)
            {
                switch (data.AngleWay)
                {
                    case AngleWay.HA:
                        if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                        {
                            return false;
                        }
                        break;
                    case AngleWay.dHA:
                        if (!ReferencePotionTool.CheckSelectCoord(data.CoordP1))
                        {
                            return false;
                        }
                        else if (!ReferencePotionTool.CheckSelectCoord(data.CoordP2))
                        {
                            return false;
                        }
                        else if (!ReferencePotionTool.CheckNotEqualCoordinate(data.CoordP1, data.CoordP2))
                        {
                            return false;
                        }
                        break;
                }

                // AngleWay values other than HA and dHA pass without any check.
                return true;
            }

            return false;
        }

        /// <summary>座標の計算方法に応じて計算データを設定する</summary>
        /// <param name="data">航測座標計算ロジック</param>
        /// <returns>算出結果フラグ</returns>
        private static Calculation.BasicCalc2D.Status CalcCoordinate(ref CogoAngleDistanceLogic data)
        {
            // iRtn starts as General, so if AngleWay matches neither case, the default coord is
            // stored and General is returned.
            Calculation.AngleDist calc = new Calculation.AngleDist();
            Coordinate coord = new Coordinate();
            Calculation.BasicCalc2D.Status iRtn = Calculation.BasicCalc2D.Status.General;

            if (data != null)
            {
                // 座標計算
                switch (data.AngleWay)
                {
                    case AngleWay.HA:

                        // 水平角を左右方向で計算
                        calc.HaVal = Calculation.BasicCalc2D.TurnHAngle(data.OffsetHA);
                        calc.HdVal = data.OffsetLength;
                        // A blank height difference gives a vertical distance of 0 for the
                        // calculation; the Z this produces is dropped afterwards, since
                        // OffsetdHeight has no value.
                        calc.VdVal = data.OffsetdHeight.HasValue ? data.OffsetdHeight : (Distance)0;
                        iRtn = Calculation.BasicCalc2D.GetCoordFromAngDist(
                            data.CoordP1.Coordinate, calc, out coord);
                        break;
                    case AngleWay.dHA:

                        // 水平角差
                        calc.HaVal = data.OffsetdHA;
                        // In dHA mode the angle difference is used directly, with no TurnHAngle
                        // conversion as in HA mode.
                        calc.HdVal = data.OffsetLength;
                        calc.VdVal = data.OffsetdHeight.HasValue ? data.OffsetdHeight : (Distance)0;
                        // This overload takes P2 as a second reference point; the HA overload
                        // takes only P1.
                        iRtn = Calculation.BasicCalc2D.GetCoordFromAngDist(
                            data.CoordP1.Coordinate, data.CoordP2.Coordinate, calc, out coord);
                        break;
                }

                // The result has an elevation only when the height difference field is shown (P1's Z,
                // and also P2's Z in dHA mode) and a height difference exists.
                // For example, if P1 has Z = 10.00 and dHeight = 1.50, the result keeps coord's Z.
                // If either is missing, Z is emptied.
                if (!GetViewOffsetdHeightVisible(data) || !data.OffsetdHeight.HasValue)
                {
                    // 標高座標無し
                    data.CoordCalc.Coordinate = new Coordinate(coord.N, coord.E, Distance.DataEmpty);
                }
                else
                {
                    data.CoordCalc.Coordinate = coord;
                }
            }

            // The result is stored in data.CoordCalc whatever the status; DoWork copies it out
            // only on General.
            return iRtn;
        }

        /// <summary>
        /// スタックする
        /// </summary>
        private void WriteStack()
        {
            // Every control's history is written even if the field is hidden. Each is then read
            // back so its history list includes the value just entered.
            this.ViewOffsetHA.WriteStack();
            this.ViewOffsetdHA.WriteStack();
            this.ViewOffsetLength.WriteStack();
            this.ViewOffsetdHeight.WriteStack();

            this.ViewOffsetHA.ReadStack();
            this.ViewOffsetdHA.ReadStack();
            this.ViewOffsetLength.ReadStack();
            this.ViewOffsetdHeight.ReadStack();
        }

        /// <summary>
        /// 表示一覧の初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // The saved parameters, not the current calculation object, supply the start values,
            // so the last entries are restored on every visit.
            CogoAngleDistancePrmIO prm = new CogoAngleDistancePrmIO();
            prm.Read();

            CogoAngleDistanceLogic data = this.Data;
            if (data != null)
            {
                // 各データ作成
                this.ViewOffsetHA.Item = data.OffsetHA = prm.OffsetHA;
                this.ViewOffsetdHA.Item = data.OffsetdHA = prm.OffsetdHA;
                this.ViewOffsetLength.Item = data.OffsetLength = prm.OffsetLength;
                this.ViewOffsetdHeight.Item = data.OffsetdHeight = prm.OffsetdHeight;

                // "端点からの高低差" のVisible制御
                this.ViewOffsetdHeight.Visible = GetViewOffsetdHeightVisible(data);

                // 水平角系入力の制御
                if (data.AngleWay == AngleWay.HA)
                {
                    // Only one angle field is shown: HA mode hides dHA, and any other mode hides
                    // HA.
                    this.ViewOffsetdHA.Visible = false;
                }
                else
                {
                    this.ViewOffsetHA.Visible = false;
                }
            }
        }

        /// <summary>
        /// "端点からの高低差" のVisible制御のためのVisible値を算出する
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>Visible値</returns>
        private static bool GetViewOffsetdHeightVisible(CogoAngleDistanceLogic data)
        {
            if (data != null)
            {
                // The height field is shown only when every reference point used has an elevation.
                // For example, in dHA mode with P1 Z set and P2 Z empty, the result is false.
                switch (data.AngleWay)
                {
                    case AngleWay.HA:
                        return data.CoordP1.Coordinate.Z.HasValue;
                    case AngleWay.dHA:
                        return data.CoordP1.Coordinate.Z.HasValue && data.CoordP2.Coordinate.Z.HasValue;
                }
            }

            // A null calculation object or any other AngleWay gives false, which hides the field
            // and drops Z from the result.
            return false;
        }

        /// <summary>
        /// 選択中の項目にスタック値を設定する
        /// </summary>
        public override async System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // 前項が選択された場合
            if (this.SelItem == (object)this.ViewOffsetHA)
            {
                // SelItem is compared by reference, so the history item goes only to the control
                // that is currently selected; any other selection is ignored.
                await this.ViewOffsetHA.SetStackItem(item);
            }
            else if (this.SelItem == (object)this.ViewOffsetdHA)
            {
                await this.ViewOffsetdHA.SetStackItem(item);
            }
            else if (this.SelItem == (object)this.ViewOffsetLength)
            {
                await this.ViewOffsetLength.SetStackItem(item);
            }
            else if (this.SelItem == (object)this.ViewOffsetdHeight)
            {
                await this.ViewOffsetdHeight.SetStackItem(item);
            }
        }
        #endregion
    }
}
