/*
 * Shows the points that share one name along a road centre line as labelled points with green
 * icons, and lets the user pick one of them to set CumulativeDist. DrawPoint fetches the
 * positions, stores them in PointList and draws each one. Each drawn point and its icon get the
 * same DataHandle, equal to the list index plus DataHandleOffset. The find, convert and select
 * overrides use that handle to filter entities, pair each point with its icon and map a picked
 * entity back to its list entry. Selection only resolves after DrawPoint has filled PointList.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.App.Properties;


namespace ObveDex.Mobile.App
{
    /// <summary>
    /// on mapで選択するビューです。
    /// </summary>
    /// <seealso cref="ObveDex.Mobile.Common.BaseView" />
    public class CoordSelectDupulicateMapView : BaseCoordSelectMapView
    {
        /// <summary>
        /// 描画する点のDataHandleの開始値
        /// </summary>
        private const int DataHandleOffset = 1024;

        /// <summary>
        /// PointList発見のリスト
        /// </summary>
        private List<RoadPosition> PointList { get; set; }

        /// <summary>
        /// 累積距離
        /// </summary>
        public Distance CumulativeDist { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordSelectDupulicateMapView"/> class.
        /// </summary>
        /// <param name="dataCenter">The Data center.</param>

        public CoordSelectDupulicateMapView(DataCenter dataCenter): base(dataCenter)
        {
			
			// The title and the centre-point search type are set after the base constructor has
			// run.
			ViewTitle = Resources.CommonMenuItem_CoordSelect;
            SearchPointType = CoordSelectModule.Type.CenterPoint;

        }
        /// <summary>
        /// CADが描画された時
        /// </summary>
        /// <param name="cadcontrol"></param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            // Exceptions from drawing are shown in a message box instead of propagating into the
            // CAD control's draw callback.
            try
            {
                // The base drawing runs first, and the layer is created only when a road CAD
                // control is present.
                base.OnCadControlDrawBase(cadcontrol);
                if (RoadCadControl != null)
                {
                    CreateLayer();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 点を描画する
        /// </summary>
        public void DrawPoint(string pointName)
        {
            // PointList is kept as a field because SetEntitySelectedMain later reads it by index
            // to resolve the user's pick.
            PointList = RoadUtility.GetNumberPointOnCenterLineDuplicate(DataCenter, pointName);
            DrawPointMain(CadDraw, pointName, PointList);
        }
       
        /// <summary>
        /// 点の描画
        /// </summary>
        /// <param name="cadDraw"></param>
        /// <param name="pointName"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        private static bool DrawPointMain(CadDraw cadDraw, string pointName, List<RoadPosition> pointList)
        {
            // Nothing is drawn and false is returned when the list or the drawing target is null;
            // an empty list draws nothing but still returns true.
            if (pointList != null && cadDraw != null)
            {
                for (int i = 0; i < pointList.Count; i++)
                {
                    // Positions that Util.Find returns as null are skipped, but the loop index
                    // still advances, so handles stay tied to list indexes.
                    RoadPosition road = Util.Find(pointList, i);
                    if (road != null)
                    {
                        // The label is the point name, a colon and the formatted cumulative
                        // distance, so points with the same name can be told apart on the map.
                        string pointTxt = string.Format("{0}:{1}", pointName, AppResources.ToString(road.CumulativeDist));
                        // The point and its icon share one handle. For example, index 3 gets 1027,
                        // which SetEntitySelectedMain turns back into 3.
                        cadDraw.DrawPoint(pointTxt, road.CenterCoord).DataHandle = i + DataHandleOffset;
                        cadDraw.DrawIcon(DrawableType.PointGreen, road.CenterCoord).DataHandle = i + DataHandleOffset;
                    }
                }
                return true;
            }
            return false;
        }

        #region <概要説明> CADの中心線を探す。（SelectItemDatasの変換を含む）入力；CADの点、出力；SkdPoint </概要説明>

        /// <summary>
        /// CADの中心線を探す。
        /// </summary>
        /// <param name="entList"></param>
        /// <returns></returns>
        public override List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
        {
            // A null list returns null rather than an empty list.
            if (entList != null)
            {
                var result = new List<CadEntity>();
                // Only entities whose handle is at or above the offset are kept, which separates
                // the entities drawn by DrawPointMain from lower handles on the map. Points come
                // first in the result, then icons.
                List<CadEntity> points = entList.FindAll(input => (input.Type == CadEntity.EntityType.Point) && (input.DataHandle >= DataHandleOffset));
                if (points != null)
                {
                    result.AddRange(points);
                }
                List<CadEntity> icons = entList.FindAll(input => (input.Type == CadEntity.EntityType.Icon) && (input.DataHandle >= DataHandleOffset));
                if (icons != null)
                {
                    result.AddRange(icons);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// SelectEntityDatasを作成します。
        /// </summary>
        /// <param name="cadPointList"></param>
        /// <returns></returns>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> cadPointList)
        {
            return ConvertToSelectItemDatasDupliate(cadPointList);
        }
        #endregion

        /// <summary>
        /// SelectEntityDatasを作成します、
        /// 交点と点を選んだ時に右上に表示する
        /// </summary>
        /// <param name="cadEntityList"></param>
        /// <returns></returns>
        public static List<SelectItemData> ConvertToSelectItemDatasDupliate(List<CadEntity> cadEntityList)
        {
            var itemList = new List<SelectItemData>();

            // Each point is paired with the icon that carries the same handle; a point without a
            // matching icon is left out.
            if (cadEntityList != null)
            {
                foreach (var item in cadEntityList)
                {
                    if (item is CadPointEntity pt)
                    {
                        var itemData = new SelectItemData(pt, pt.Name);
                        if (cadEntityList.Find(input => (input.Type == CadEntity.EntityType.Icon) && (input.DataHandle == pt.DataHandle)) is CadIconEntity icon)
                        {
                            itemData.Image = icon.Icon;
                            // Only one entry per handle is added; points whose handle already
                            // appears in the list are skipped.
                            if (BaseCoordSelectMapView.FindSelectItemData(itemList, pt.DataHandle) == null)
                            {
                                itemList.Add(itemData);
                            }
                        }
                    }
                }
            }
            return itemList;
        }

        /// <summary>
        /// 該当再プロッタを選択状態にする。
        /// </summary>
        /// <param name="entity"></param>
        public override bool OnSetEntitySelected(CadEntity entity)
        {
            // A point and an icon are both handled by SetEntitySelectedMain, and because they
            // share a handle, picking either one selects the same road position.
            if (entity != null)
            {
                if (entity.Type == CadEntity.EntityType.Point)
                {
                    if (entity is CadPointEntity pt)
                    {
                        if (SetEntitySelectedMain(pt))
                        {
                            return true;
                        }
                    }
                }
                if (entity.Type == CadEntity.EntityType.Icon)
                {
                    if (entity is CadIconEntity icon)
                    {
                        if (SetEntitySelectedMain(icon))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// SetEntitySelectedの本体
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private bool SetEntitySelectedMain(CadEntity pt)
        {
            // Subtracting the offset turns the handle back into the PointList index.
            RoadPosition center = Util.Find(PointList, pt.DataHandle - DataHandleOffset);
            // When no position is found, CumulativeDist is reset to Distance.DataEmpty, so a
            // failed pick does not keep the previous distance.
            CumulativeDist = center != null ? center.CumulativeDist : Distance.DataEmpty;
            return center != null;
        }
    }
}
