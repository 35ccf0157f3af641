/*
 * Edits the curve parameters of a curve offset: a select item for the definition way, plus radius,
 * two tangent direction angles and arc length. The selected way decides which value fields are
 * shown, and only shown fields are checked before the screen moves on. OnInitialzeView loads every
 * field from the shared StakeoutCurveOffsetLogic. SetEvent applies visibility for whatever way is
 * selected at that moment, so it belongs after OnInitialzeView has loaded the stored way. DoWork
 * copies the fields back, validates them and saves history, and UnSetEvent detaches the handler
 * when leaving.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 曲線オフセットの曲線パラメータ（定義方法・半径・方向角・曲線長）の入力画面
    /// </summary>
    public class StakeoutCurveOffsetPrmView : BaseView
    {
        /// <summary>
        /// 画面のデータ
        /// </summary>
        private StakeoutCurveOffsetLogic Data { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">曲線オフセットのデータ</param>
        public StakeoutCurveOffsetPrmView(StakeoutCurveOffsetLogic data)
        {
            Data = data;
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Properties.Resources.StakeoutOffset_CurvePrmTitle;

            // Preselected to StartFinish_Radius; OnInitialzeView later overwrites it with the way
            // stored in the data.
            ViewCurvePrmWay = new ViewCurvePrmWayType();
            ViewCurvePrmWay.TextMain = Properties.Resources.StakeoutOffset_CurvePrmTitle;
            ViewCurvePrmWay.Item = CurvePrmWay.StartFinish_Radius;
            ViewList.Add(ViewCurvePrmWay);

            // Each helper also appends its field to ViewList, so the list order follows these
            // calls: way, radius, angle 1, angle 2, arc length.
            ViewRadius = NewDistance(Properties.Resources.CommonRoad_Radius, @"CurveOffset\Radius");
            ViewHA1 = NewAngle(string.Format(Properties.Resources.StakeoutOffset_HA_X, 1), @"CurveOffset\HA1");
            ViewHA2 = NewAngle(string.Format(Properties.Resources.StakeoutOffset_HA_X, 2), @"CurveOffset\HA2");
            ViewArcLength = NewDistance(Properties.Resources.RoadManagerRoad_CurveLength, @"CurveOffset\ArcLength");
        }

        /// <summary>
        /// Builds a distance field limited to 0.001 to 99999.999 with a history button; radius and
        /// arc length both get this same range.
        /// </summary>
        private ViewDistance NewDistance(string text, string stackPath)
        {
            var view = new ViewDistance();
            view.TextMain = text;
            view.Min = 0.001;
            view.Max = 99999.999;
            view.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            view.StackPath = StackTool.GetStackPath(null, stackPath);
            ViewList.Add(view);
            return view;
        }

        /// <summary>
        /// Angle fields get no range limits here, only the label, the history icon and the history
        /// path.
        /// </summary>
        private ViewAngle NewAngle(string text, string stackPath)
        {
            var view = new ViewAngle();
            view.TextMain = text;
            view.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            view.StackPath = StackTool.GetStackPath(null, stackPath);
            ViewList.Add(view);
            return view;
        }

        /// <summary>曲線の定義方法</summary>
        public ViewCurvePrmWayType ViewCurvePrmWay { get; private set; }
        /// <summary>半径</summary>
        public ViewDistance ViewRadius { get; private set; }
        /// <summary>始点の方向角</summary>
        public ViewAngle ViewHA1 { get; private set; }
        /// <summary>終点の方向角</summary>
        public ViewAngle ViewHA2 { get; private set; }
        /// <summary>曲線長</summary>
        public ViewDistance ViewArcLength { get; private set; }

        /// <summary>
        /// 定義方法に応じて使う項目だけ表示する
        /// </summary>
        private void curvePrmWaySelectedChanged(object sender, EventArgs e)
        {
            // Visibility per way: StartFinish_Radius shows the radius only, Finish_HA shows both
            // angles, Radius_HA shows the radius and both angles, and Radius_Length shows the
            // radius, angle 1 and the arc length.
            CurvePrmWay way = ViewCurvePrmWay.Item;
            ViewRadius.Visible = way != CurvePrmWay.Finish_HA;
            ViewHA1.Visible = way != CurvePrmWay.StartFinish_Radius;
            ViewHA2.Visible = way == CurvePrmWay.Finish_HA || way == CurvePrmWay.Radius_HA;
            ViewArcLength.Visible = way == CurvePrmWay.Radius_Length;
        }

        /// <summary>
        /// イベントを設定する
        /// </summary>
        public void SetEvent()
        {
            // Runs once by hand before subscribing, so the fields match the way already selected
            // even if no change event ever fires.
            curvePrmWaySelectedChanged(this, EventArgs.Empty);
            ViewCurvePrmWay.SelectedChanged += curvePrmWaySelectedChanged;
        }

        /// <summary>
        /// イベントを解除する
        /// </summary>
        public void UnSetEvent()
        {
            // Pairs with SetEvent; without it, the handler stays attached to the select item after
            // the screen is left.
            ViewCurvePrmWay.SelectedChanged -= curvePrmWaySelectedChanged;
        }

        /// <summary>
        /// 入力を検査してデータに書き込む
        /// </summary>
        /// <returns>true:次の画面へ</returns>
        public Task<bool> DoWork()
        {
            var data = Data;
            if (data == null)
            {
                return Task.FromResult(false);
            }
            // Copies every field, hidden or not, into the data before checking, so the checks
            // below read the values just entered.
            OnGetViewData();
            // Only visible fields are tested. The radius may have either sign but not zero, and
            // the arc length must be above zero. For example, with Finish_HA an empty radius
            // passes because its field is hidden.
            if ((ViewRadius.Visible && (!data.Radius.HasValue || data.Radius.Value == 0.0)) ||
                (ViewHA1.Visible && !data.HA1.HasValue) ||
                (ViewHA2.Visible && !data.HA2.HasValue) ||
                (ViewArcLength.Visible && (!data.ArcLength.HasValue || data.ArcLength.Value <= 0.0)))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputData);
                return Task.FromResult(false);
            }
            // History is written only after validation passes, and for all four fields, hidden
            // ones included.
            ViewRadius.WriteStack();
            ViewHA1.WriteStack();
            ViewHA2.WriteStack();
            ViewArcLength.WriteStack();
            return Task.FromResult(true);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            var data = Data;
            if (data != null)
            {
                ViewRadius.Item = data.Radius;
                ViewHA1.Item = data.HA1;
                ViewHA2.Item = data.HA2;
                ViewArcLength.Item = data.ArcLength;
                ViewCurvePrmWay.Item = data.CurvePrmWay;
            }
        }

        /// <summary>
        /// 画面データをデータに書き込む
        /// </summary>
        public void OnGetViewData()
        {
            var data = Data;
            if (data != null)
            {
                data.CurvePrmWay = ViewCurvePrmWay.Item;
                data.Radius = ViewRadius.Item;
                data.HA1 = ViewHA1.Item;
                data.HA2 = ViewHA2.Item;
                data.ArcLength = ViewArcLength.Item;
            }
        }

        /// <summary>
        /// 履歴窓からの値設定
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the four value fields take history entries, so a pick made while the way select
            // is focused is ignored.
            if (SelItem == ViewRadius) await ViewRadius.SetStackItem(item);
            else if (SelItem == ViewHA1) await ViewHA1.SetStackItem(item);
            else if (SelItem == ViewHA2) await ViewHA2.SetStackItem(item);
            else if (SelItem == ViewArcLength) await ViewArcLength.SetStackItem(item);
        }

        /// <summary>
        /// 曲線の定義方法の選択項目
        /// </summary>
        public class ViewCurvePrmWayType : ViewObject
        {
            public ViewCurvePrmWayType()
            {
                // Adds one entry per enum value, labelled by the private ToString; a value without
                // its own case still gets the StartFinish_Radius label.
                foreach (CurvePrmWay way in Enum.GetValues(typeof(CurvePrmWay)))
                {
                    StackList.Add(new SelectItemData(way, ToString(way)));
                }
                ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// Hides the base Item so callers read and write the enum directly; setting it also
            /// stores the matching label.
            /// </summary>
            public new CurvePrmWay Item
            {
                get { return (CurvePrmWay)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                // Returns the label of the current selection rather than the type name.
                return SelectItemData.Text;
            }

            private static string ToString(CurvePrmWay way)
            {
                switch (way)
                {
                    case CurvePrmWay.Finish_HA:
                        return Properties.Resources.StakeoutOffset_CurvePrmWay_Finish_HA;
                    case CurvePrmWay.Radius_HA:
                        return Properties.Resources.StakeoutOffset_CurvePrmWay_Radius_HA;
                    case CurvePrmWay.Radius_Length:
                        return Properties.Resources.StakeoutOffset_CurvePrmWay_Radius_Length;
                    default:
                        return Properties.Resources.StakeoutOffset_CurvePrmWay_StartFinish_Radius;
                }
            }
        }
    }
}
