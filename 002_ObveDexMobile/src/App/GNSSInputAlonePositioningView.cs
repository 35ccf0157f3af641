/*
 * Shows the last received GNSS position (latitude, longitude, WGS height) next to its plane
 * rectangular coordinates, and turns that conversion into the input coordinate of a reference
 * point. SetData copies a received position into the view's own GNSSRawData and rebuilds the
 * display list. DoWork converts the same stored position again and, when it has 2D values,
 * replaces InputCoord and marks it as coming from GNSS. Conversion goes through
 * DataCenter.GetTargetCoordinate and gives an empty coordinate when the data center, station or
 * job info is missing.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// GNSS の単独測位で基準点の座標を取る画面。受信した位置を平面直角座標にして入力座標にします。
    /// </summary>
    public class GNSSInputAlonePositioningView : BaseReferencePositionView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GNSSInputAlonePositioningView(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Resources.CommonMenuItem_AlonePositioning;
            // An empty position exists from the start so the view can be displayed before data
            // arrives; SetData copies into this instance instead of replacing it.
            this.GNSSRawData = new GNSSRawData();
            this.InputCoord = new SurveyCoordinate();
        }

        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// 最後に受信した位置
        /// </summary>
        public GNSSRawData GNSSRawData { get; private set; }

        /// <summary>
        /// 入力座標（平面直角座標）
        /// </summary>
        public SurveyCoordinate InputCoord { get; private set; }

        public override void OnInitialzeView()
        {
            this.OnGetViewData();
        }

        /// <summary>
        /// 受信した位置と、その平面直角座標を表示する
        /// </summary>
        public override void OnGetViewData()
        {
            List<BaseViewObject> list = this.ViewList;
            list.Clear();
            ListTool.AddList(Resources.Items_Lat, this.GNSSRawData.PositionLatitude, ref list);
            ListTool.AddList(Resources.Items_Lon, this.GNSSRawData.PositionLongitude, ref list);
            ListTool.AddList(Resources.Items_WgsHgt, this.GNSSRawData.PositionWgsHgt, ref list);
            ListTool.AddListVertical3D(ToPlane(this.DataCenter, this.GNSSRawData), new CoordinateResources(), ref list);
        }

        /// <summary>
        /// 受信した位置を設定する
        /// </summary>
        public void SetData(GNSSRawData gnssRawData)
        {
            // A null position is ignored, leaving the previous position and display unchanged.
            if (gnssRawData != null)
            {
                this.GNSSRawData.Copy(gnssRawData);
                this.OnGetViewData();
            }
        }

        /// <summary>
        /// 受信した位置を入力座標にする
        /// </summary>
        /// <returns>true:平面直角座標にできた</returns>
        public bool DoWork()
        {
            Coordinate coord = ToPlane(this.DataCenter, this.GNSSRawData);
            // An empty result from ToPlane, for example with no job info, fails here; InputCoord
            // then keeps its previous value.
            if (!coord.IsExist2D())
            {
                MesBox.ShowWarning(Resources.CommonMessage_NotCalc);
                return false;
            }
            this.InputCoord = new SurveyCoordinate(coord);
            this.InputCoord.DataSource = SurveyCoordinate.DataSourceT.Gnss;
            return true;
        }

        /// <summary>
        /// 位置をジョブの座標系の平面直角座標にする（できない場合は空の座標）
        /// </summary>
        private static Coordinate ToPlane(DataCenter dataCenter, GNSSRawData gnssRawData)
        {
            if (dataCenter == null || dataCenter.CurrentStation == null || dataCenter.JobInfo == null)
            {
                return new Coordinate();
            }
            return dataCenter.GetTargetCoordinate(gnssRawData, false);
        }
    }
}
