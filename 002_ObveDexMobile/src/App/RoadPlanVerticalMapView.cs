/*
 * Draws the vertical profile with a selectable vertical display rate. A selector above the drawing
 * offers 1:1, 1:2, 1:5 and 1:10, starting at 1:5, and each choice reaches the VerticalCadControl
 * as a numerator. Every draw hands the control the DataCenter and remembers the control. The first
 * draw also applies the current rate, and later selection changes apply it directly. Entity
 * selection and layer deletion do nothing here, and GetData supplies no rows.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
    public class RoadPlanVerticalMapView : BaseRoadPlanDetailMapView
    {
        /// <summary>
        /// Set after the first draw, so the initial rate is applied once rather than on every
        /// redraw.
        /// </summary>
        private bool m_Flag = false;

        public RoadPlanVerticalMapView(DataCenter dataCenter, BaseLogicData data) : 
                                 base(dataCenter, data, CadControl.Type.Vertical)
        {
            ViewDisplayRate = new View_DisplayRate();
            ViewDisplayRate.TextMain = Properties.Resources.RoadManagerVertical_VRate;
            ViewDisplayRate.Item = RateType.C;
            ViewDisplayRate.SelectedChanged += viewDisplayRate_SelectedChanged;
            ViewListTop.Add(ViewDisplayRate);

            LayoutType = LayoutType.Setting;
        }

        private void viewDisplayRate_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Before the first draw, VerticalCadControl is still null and nothing is applied
                // here. The first draw then applies whatever rate is selected.
                SetDisplayRate(sender as View_DisplayRate, VerticalCadControl);
            }
            catch (Exception exp)
            {
                // Errors are shown to the user instead of leaving the event handler.
                MesBox.ShowUnexpected(exp);
            }
        }

        private static bool SetDisplayRate(View_DisplayRate input, VerticalCadControl verticalCadControl)
        {
            if ((input != null) && (verticalCadControl != null))
            {
                // Maps rate to numerator: A is 100, B is 200, C is 500, D is 1000, and any other
                // value is 100. For example, the default 1:5 sends 500.
                var numerator = 100;
                switch (input.Item)
                {
                    case RateType.A:
                        numerator = 100;
                        break;
                    case RateType.B:
                        numerator = 200;
                        break;
                    case RateType.C:
                        numerator = 500;
                        break;
                    case RateType.D:
                        numerator = 1000;
                        break;
                    default:
                        numerator = 100;
                        break;
                }
                verticalCadControl.SetDisplayRate(numerator);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The last control seen in a draw, null until the first draw.
        /// </summary>
        private VerticalCadControl VerticalCadControl { get; set; }

        public View_DisplayRate ViewDisplayRate { get; set; }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // No list rows are needed, so this always succeeds.
            return true;
        }

        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {

            var verticalCadControl = cadcontrol as VerticalCadControl;

            if (verticalCadControl != null)
            {
                // Only a VerticalCadControl is drawn; any other control is ignored.
                DrawVertical(DataCenter, Index, ref verticalCadControl);
            }
        }

        // 縦断の描画（縦断図）
        private bool DrawVertical(DataCenter dataCenter, int index, ref VerticalCadControl verticalCadControl)
        {
            if ((dataCenter != null) && (verticalCadControl != null))
            {
                VerticalCadControl = verticalCadControl;
                // SetupData runs on every draw with the current DataCenter.
                verticalCadControl.SetupData(dataCenter);
                if (!m_Flag)
                {
                    SetDisplayRate(ViewDisplayRate, verticalCadControl);
                    m_Flag = true;
                }
                
                return true;
            }            
            return false;
        }

        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            // 縦断では使わない。
        }

        public override void OnDeleteLayer(CadControl cadControl)
        {
        }

        public class View_DisplayRate : ViewObject
        {
            public View_DisplayRate()
            {
                StackList.Add(GetSelectItemData(RateType.A));
                StackList.Add(GetSelectItemData(RateType.B));
                StackList.Add(GetSelectItemData(RateType.C));
                StackList.Add(GetSelectItemData(RateType.D));
                ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(RateType rateType)
            {
                var result = new SelectItemData(rateType, ToString(rateType));
                return result;
            }

            public RateType Item
            {
                get { return (RateType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Labels match the numerators that SetDisplayRate sends. Unknown values show 1:1.
            /// </summary>
            private static string ToString(RateType rateType)
            {
                switch (rateType)
                {
                    case RateType.A:
                        return @"1:1";
                    case RateType.B:
                        return @"1:2";
                    case RateType.C:
                        return @"1:5";
                    case RateType.D:
                        return @"1:10";
                }
                return @"1:1";
            }
        }

        public enum RateType
        {
            A, //!< 1:1
            B, //!< 1:2
            C, //!< 1:5
            D, //!< 1:10
        }
    }
}
