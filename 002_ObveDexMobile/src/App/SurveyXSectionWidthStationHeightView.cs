/*
 * Screen where the user chooses what heights in a width-stake cross section are measured from
 * (center, width stake or benchmark) and enters that reference height. The constructor builds one
 * select item and one distance item. OnInitialzeView fills them from the XSecWidthData through
 * OnGetViewData and then lists them. DoWork writes the choice back through SetHeightRef, saves the
 * points to the database and chooses the next screen. SetHeightRef is static and takes the data as
 * a parameter, so it depends on no state of this screen.
 */
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 高さの基準（中心・幅杭・標高点）と基準の高さの画面
    /// </summary>
    public class SurveyXSectionWidthStationHeightView : BaseReferencePositionView
    {
        /// <summary>
        /// 次の画面
        /// </summary>
        public enum HeightPageResult
        {
            /// <summary>
            /// 据付（器械の位置と BS）の画面
            /// </summary>
            SelectInstrument,
            /// <summary>
            /// 標高点の観測
            /// </summary>
            HeightMeasure,
        }

        /// <summary>
        /// 高さの基準
        /// </summary>
        public class View_HeightRefPoint : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_HeightRefPoint()
            {
                ViewControlType = ViewControlType.Select;
                // Each choice carries the enum value as its data and the localized label as its
                // text. The Item getter and ToString read these back.
                foreach (XSectionHeightRefPoint type in new[] { XSectionHeightRefPoint.Center, XSectionHeightRefPoint.Width, XSectionHeightRefPoint.Benchmark })
                {
                    StackList.Add(new SelectItemData(type, ToString(type)));
                }
            }

            /// <summary>
            /// 高さの基準
            /// </summary>
            public XSectionHeightRefPoint Item
            {
                get
                {
                    // Falls back to Center when nothing is selected or the stored data is not this
                    // enum, so the getter does not throw on an unset list.
                    if (SelectItemData.Data != null && SelectItemData.Data.GetType() == typeof(XSectionHeightRefPoint))
                    {
                        return (XSectionHeightRefPoint)SelectItemData.Data;
                    }
                    return XSectionHeightRefPoint.Center;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(XSectionHeightRefPoint type)
            {
                // Any value other than Width or Benchmark, including Center, gets the center
                // label.
                switch (type)
                {
                    case XSectionHeightRefPoint.Width:
                        return Resources.SurveyXSectionWidth_PointTypeWidth;
                    case XSectionHeightRefPoint.Benchmark:
                        return Resources.SurveyXSectionWidth_PointTypeBenchMark;
                    default:
                        return Resources.SurveyXSectionWidth_PointTypeCenter;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        public SurveyXSectionWidthStationHeightView(DataCenter dataCenter, XSecWidthData xSecData)
        {
            this.DataCenter = dataCenter;
            this.XSecData = xSecData;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Resources.SurveyXSectionWidth_MeasureSettings;

            this.ViewHeightRefPoint = new View_HeightRefPoint();
            this.ViewHeightRefPoint.TextMain = Resources.SurveyXSectionWidth_HeightRefCoordType;
            this.ViewHeight = new ViewDistance();
            this.ViewHeight.TextMain = Resources.SurveyXSectionWidth_HeightRefCoord;
        }

        private DataCenter DataCenter { get; set; }

        private XSecWidthData XSecData { get; set; }

        /// <summary>
        /// 高さの基準
        /// </summary>
        public View_HeightRefPoint ViewHeightRefPoint { get; private set; }

        /// <summary>
        /// 基準の高さ（中心・幅杭は杭頭、標高点はその標高）
        /// </summary>
        public ViewDistance ViewHeight { get; private set; }

        public override void OnInitialzeView()
        {
            // The list is cleared first, so calling this again does not add the two items twice.
            List<BaseViewObject> list = this.ViewList;
            list.Clear();
            this.OnGetViewData();
            list.Add(this.ViewHeightRefPoint);
            list.Add(this.ViewHeight);
        }

        public override void OnGetViewData()
        {
            if (this.XSecData != null)
            {
                this.ViewHeightRefPoint.Item = this.XSecData.XSectionHeightRefPoint;
                // When no height is stored, the distance item keeps its current value instead of
                // being overwritten with an empty one.
                if (this.XSecData.XMeasurePnts.HeightInput.HasValue)
                {
                    this.ViewHeight.Item = this.XSecData.XMeasurePnts.HeightInput;
                }
            }
        }

        /// <summary>
        /// 高さの基準を測点に設定して保存する
        /// </summary>
        /// <returns>次の画面（標高点なら標高点の観測）</returns>
        public HeightPageResult DoWork()
        {
            // The choice is read before the null check, so the next screen is decided even when
            // there is no measurement data.
            XSectionHeightRefPoint type = this.ViewHeightRefPoint.Item;
            if (this.XSecData != null)
            {
                SetHeightRef(this.XSecData, type, this.ViewHeight.Item);
                // Runs after SetHeightRef, so the reference kind, height and height type it has
                // just set are the values saved.
                this.XSecData.UpdateToDB_Pnts();
            }
            // Only Benchmark leads to measuring the benchmark. Center and Width go straight to the
            // instrument setup screen.
            return (type == XSectionHeightRefPoint.Benchmark) ? HeightPageResult.HeightMeasure : HeightPageResult.SelectInstrument;
        }

        /// <summary>
        /// 高さの基準の種類と高さを測点に設定する
        /// </summary>
        internal static void SetHeightRef(XSecWidthData data, XSectionHeightRefPoint type, Distance height)
        {
            data.XSectionHeightRefPoint = type;
            data.XMeasurePnts.HeightInput = height;
            // Only Z of the reference point's coordinate is replaced, and X and Y are kept. An
            // empty height leaves Z empty as well.
            Coordinate coord = data.CoordHeightRefPoint.Coordinate;
            coord.Z = height;
            data.CoordHeightRefPoint.Coordinate = coord;
            // Maps the reference kind to the calculation's height type. Anything other than
            // Benchmark or Width, including Center, gets WidthCenter, which matches the default
            // branch of the label switch.
            switch (type)
            {
                case XSectionHeightRefPoint.Benchmark:
                    data.XMeasurePnts.HeightType = XSecWidthCalc.BMWidth;
                    break;
                case XSectionHeightRefPoint.Width:
                    data.XMeasurePnts.HeightType = XSecWidthCalc.WidthWidth;
                    break;
                default:
                    data.XMeasurePnts.HeightType = XSecWidthCalc.WidthCenter;
                    break;
            }
        }
    }
}
