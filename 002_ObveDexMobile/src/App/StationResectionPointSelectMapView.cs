/*
 * Draws the known points of a resection on a CAD layer and lets the user toggle which ones take
 * part by tapping their check icons. ListMapData holds one MapData per entry of
 * ResectionPointData.ResectionArray, in the same order, with the CAD entities drawn for it: point,
 * check icon, line from the instrument and error circle. OnCadControlDrawBase rebuilds everything
 * through DrawData and zooms to the points. A tap reaches SetEntitySelected, where an icon hit
 * flips Checked in both lists, reruns StationResectionTools.CalcResection and redraws icon, lines
 * and circles before the list view is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class StationResectionPointSelectMapView : BaseStationResectionPointView
    {
        private const string m_LayerName = "ResectionDetail";

        /// <summary>
        /// MinRadius is both the side of the check icons and the radius given to the circle of the
        /// smallest drawn error; MaxRadius caps every circle radius.
        /// </summary>
        private const int MinRadius = 30;
        private const int MaxRadius = 400;

        /// <summary>
        /// Pairs a checked known point with its computed error distance so the set can be sorted by
        /// error in ReDrawErrCircle.
        /// </summary>
        private class ErrLengthData
        {
            public ResectionArray ResectionArray { get; set; }
            public Distance ErrorLength { get; set; }
        }

        internal class MapData
        {
            public MapData()
            {
                // Index -1 marks an entry not yet tied to a ResectionArray position; DrawData
                // assigns the real index.
                Index = -1;
                Coord = new SurveyCoordinate();
            }

            public int Index { get; set; }
            public bool Checked { get; set; }
            public SurveyCoordinate Coord { get; set; }
            public CadIconEntity CadIconEntity { get; set; }
            public CadPointEntity CadPointEntity { get; set; }
            public CadLineEntity CadLineEntity { get; set; }
            public CadCircleEntity CadCircleEntity { get; set; }
        }

        public StationResectionPointSelectMapView(StationResectionPointLogicData resectionPointData) : base(resectionPointData)
        {
            ListMapData = new List<MapData>();
        }

        /// <summary>
        /// Instrument icon drawn at CoordInst; it is deleted and drawn anew on every redraw rather
        /// than moved.
        /// </summary>
        private CadIconEntity TSIconEntity { get; set; }
        private List<MapData> ListMapData { get; set; }

        public static string TabName
        {
            get
            {
                return Properties.Resources.CommonItem_Map;
            }
        }

        #region CAD処理

        /// <summary>
        /// Each entity in the hit list is matched by type: point and line hits only play a sound,
        /// while an icon hit toggles its point. The list view is rebuilt for any non-null list,
        /// even if nothing matched, so the list tab stays in step with the map.
        /// </summary>
        public bool SetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            if (entList != null)
            {
                foreach (var item in entList)
                {
                    if (item != null)
                    {
                        if (item.Type == CadEntity.EntityType.Point)
                        {
                            var pt = item as CadPointEntity;
                            SelectPointEntity(pt);
                        }
                        if (item.Type == CadEntity.EntityType.Line)
                        {
                            var lt = item as CadLineEntity;
                            SelectLineEntity(lt);
                        }
                        if (item.Type == CadEntity.EntityType.Icon)
                        {
                            var it = item as CadIconEntity;
                            SelectIconEntity(it);
                        }
                    }
                }
                ReinitializeListView();

                return true;
            }
            return false;
        }

        #region 画像更新

        /// <summary>
        /// Compares by reference against the entities stored in ListMapData, so only entities drawn
        /// by this view react.
        /// </summary>
        private bool SelectPointEntity(CadPointEntity pt)
        {
            foreach (var data in ListMapData)
            {
                if (pt == data.CadPointEntity)
                {
                    Sound_Pic();
                    return true;
                }
            }
            return false;
        }

        private bool SelectLineEntity(CadLineEntity lt)
        {
            foreach (var data in ListMapData)
            {
                if (lt == data.CadLineEntity)
                {
                    Sound_Pic();
                    return true;
                }
            }
            return false;
        }

        private bool SelectIconEntity(CadIconEntity it)
        {
            var selected = false;
            if (it != null && ListMapData != null)
            {
                // Stops at the first MapData owning the tapped icon, so one tap toggles exactly
                // one point.
                for (var i = 0; i < ListMapData.Count; i++)
                {
                    var mapData = Util.Find(ListMapData, i);
                    if (mapData != null)
                    {
                        if (it == mapData.CadIconEntity)
                        {
                            Sound_Pic();
                            selected = true;

                            // 測点の更新
                            var cadDraw = CadDraw;
                            // Properties are copied to locals because properties cannot be passed
                            // by ref; the updated values are written back to the view after
                            // redrawing.
                            var resectionPointData = ResectionPointData;
                            var listMapData = ListMapData;
                            var coordInst = resectionPointData.CoordInst;
                            var tsIconEntity = TSIconEntity;

                            // リストの変更
                            ChangeListViewItem(mapData, ref resectionPointData);

                            // （再）計算処理
                            StationResectionTools.CalcResection(resectionPointData, false);

                            // 再描画処理
                            ReDrawSelectIcon(cadDraw, ref mapData);
                            ReDrawLine(cadDraw, coordInst, listMapData, ref tsIconEntity);
                            // Circles are redrawn after the recalculation, so their sizes use
                            // error distances against the updated station.
                            ReDrawErrCircle(cadDraw, resectionPointData, ref listMapData);

                            // View反映
                            ResectionPointData = resectionPointData;
                            ListMapData = listMapData;
                            TSIconEntity = tsIconEntity;
                            break;
                        }
                    }
                }
            }
            return selected;
        }

        private static void ChangeListViewItem(MapData mapData, ref StationResectionPointLogicData resectionPointData)
        {
            if (mapData != null && resectionPointData != null)
            {
                // The toggle is written both to MapData and to the ResectionArray entry at the
                // same index, which is what the recalculation and the list view read.
                mapData.Checked = !mapData.Checked;

                var resectionData = Util.Find(resectionPointData.ResectionArray, mapData.Index);
                if (resectionData != null)
                {
                    resectionData.Checked = mapData.Checked;
                }
            }
        }

        private static void Sound_Pic()
        {
            Sound.Play(Sound.CommonSound.Pic);
        }

        private static void Sound_Fail()
        {
            Sound.Play(Sound.CommonSound.Fail);
        }

        #endregion

        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                // Only a RoadCadControl triggers drawing; any other control type is ignored.
                var rcc = cadcontrol as RoadCadControl;
                if (rcc != null)
                {
                    // A fresh CadDraw is bound on every call and DrawData recreates the layer, so
                    // each call redraws everything from scratch.
                    RoadCadControl = rcc;

                    // CadDrawの更新
                    CadDraw = new CadDraw(rcc);

                    // データ描画処理
                    var listMapData = ListMapData;
                    var tsIconEntity = TSIconEntity;

                    DrawData(CadDraw, ResectionPointData, ref listMapData, ref tsIconEntity);
                    cadcontrol.SetExtentMargin(30);         // 外周マージン設定

                    // View反映
                    ListMapData = listMapData;
                    TSIconEntity = tsIconEntity;

                    // ズーム範囲設定
                    CadDrawFindArea findArea = SetZoom(ResectionPointData.CoordInst, ResectionPointData.ResectionArray);
                    // SetZoom returns null when there are no points or the extent lacks 2D values,
                    // and the current view is then kept.
                    if (findArea != null)
                    {
                        RoadCadControl.ZoomWindow(findArea.CoordStart, findArea.CoordEnd);
                    }
                }
            }
            catch (Exception e) { MesBox.ShowUnexpected(e); }
        }

        #region 描画処理

        private void SetZoom()
        {
            if (ResectionPointData != null && RoadCadControl != null)
            {
                try
                {
                    List<ResectionArray> list = ResectionPointData.ResectionArray;
                    if (list.Count != 0)
                    {
                        CadDrawFindArea atlsFindArea = new CadDrawFindArea();
                        atlsFindArea.Clear();

                        for (int i = 0; i < list.Count; i++)
                        {
                            atlsFindArea.AddList(list[i].Coord.Coordinate);
                        }

                        if (ResectionPointData.CoordInst != null && ResectionPointData.CoordInst.IsExist2D())
                        {
                            atlsFindArea.AddList(ResectionPointData.CoordInst.Coordinate);
                        }

                        atlsFindArea.FindDrawArea();

                        atlsFindArea.Clear();

                        if (atlsFindArea.CoordStart.IsExist2D())
                        {
                            if (atlsFindArea.CoordEnd.IsExist2D())
                            {
                                RoadCadControl.ZoomWindow(atlsFindArea.CoordStart, atlsFindArea.CoordEnd);
                            }
                        }
                    }
                }
                catch (Exception e) { MesBox.ShowUnexpected(e); }
            }
        }

        /// <summary>
        /// Returns false and draws nothing when any input is null. Clears the caller's list and
        /// instrument icon reference, recreates the layer, then adds one MapData per resection with
        /// Index equal to its array position; ChangeListViewItem and ReDrawErrCircle rely on that
        /// alignment.
        /// </summary>
        private static bool DrawData(CadDraw cadDraw, StationResectionPointLogicData resectionPointData, ref List<MapData> listMapData, ref CadIconEntity tsIconEntity)
        {
            if (cadDraw != null && resectionPointData != null && listMapData != null)
            {
                //データクリア
                listMapData.Clear();
                tsIconEntity = null;

                CreateLayer(cadDraw);

                //TSの画像
                if (resectionPointData.CoordInst.IsExist2D())
                {
                    // This icon is deleted and drawn again by the ReDrawLine call below.
                    tsIconEntity = cadDraw.DrawIcon(DrawableType.TS, resectionPointData.CoordInst);
                }

                for (int i = 0; i < resectionPointData.ResectionArray.Count; i++)
                {
                    ResectionArray resection = resectionPointData.ResectionArray[i];

                    //点の描画
                    MapData mapData = new MapData();
                    mapData.CadPointEntity = cadDraw.DrawPoint(resection.Coord);
                    mapData.Coord = resection.Coord;

                    // 選択結果の描画
                    mapData.Index = i;
                    mapData.Checked = resection.Checked;
                    ReDrawSelectIcon(cadDraw, ref mapData);
                    listMapData.Add(mapData);
                }

                ReDrawLine(cadDraw, resectionPointData.CoordInst, listMapData, ref tsIconEntity);
                ReDrawErrCircle(cadDraw, resectionPointData, ref listMapData);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Deleting before creating makes repeated draws start from an empty layer of this name.
        /// </summary>
        internal static bool CreateLayer(CadDraw cadDraw)
        {
            if (cadDraw != null)
            {
                //レイヤをクリア
                cadDraw.DeleteLayer(m_LayerName);

                //新規にレイヤ作成
                cadDraw.CreateLayer(m_LayerName);
                return true;
            }
            return false;
        }

        internal static bool DeleteLayer(CadDraw cadDraw)
        {
            if (cadDraw != null)
            {
                //レイヤを削除
                cadDraw.DeleteLayer(m_LayerName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects every resection coordinate plus the instrument position when it has 2D values,
        /// and returns the area only when both corners have 2D values; null input or an empty list
        /// gives null.
        /// </summary>
        internal static CadDrawFindArea SetZoom(SurveyCoordinate coordInst, List<ResectionArray> list)
        {
            if (coordInst != null && list != null && list.Count != 0)
            {
                CadDrawFindArea findArea = new CadDrawFindArea();
                findArea.Clear();

                for (int i = 0; i < list.Count; i++)
                {
                    findArea.AddList(list[i].Coord.Coordinate);
                }

                if (coordInst != null && coordInst.IsExist2D())
                {
                    findArea.AddList(coordInst.Coordinate);
                }

                findArea.FindDrawArea();
                findArea.Clear();

                return (findArea.CoordStart.IsExist2D() && findArea.CoordEnd.IsExist2D()) ? findArea : null;
            }
            return null;
        }

        /// <summary>
        /// Removes every existing line first, then draws a line from the instrument to each checked
        /// point; without a 2D instrument position no lines and no instrument icon remain. Returns
        /// false without drawing on null input.
        /// </summary>
        internal static bool ReDrawLine(CadDraw cadDraw, SurveyCoordinate coordInst, List<MapData> listMapData, ref CadIconEntity tsIconEntity)
        {
            if (cadDraw != null && listMapData != null && coordInst != null)
            {
                // 線の描画
                foreach (var temp in listMapData)
                {
                    if (temp.CadLineEntity != null)
                    {
                        cadDraw.DeleteLine(temp.CadLineEntity);
                        temp.CadLineEntity = null;
                    }

                    if (coordInst.IsExist2D() && temp.Checked)
                    {
                        temp.CadLineEntity = cadDraw.DrawLine(coordInst, temp.Coord);
                    }
                }
            
                // TS描画
                cadDraw.DeleteIcon(tsIconEntity);
                tsIconEntity = null;

                if (coordInst.IsExist2D())
                {
                    tsIconEntity = cadDraw.DrawIcon(DrawableType.TS, coordInst);
                }

                return true;
            }
            return false;
        }

        internal static bool ReDrawSelectIcon(CadDraw cadDraw, ref MapData mapData)
        {
            if (cadDraw != null && mapData != null)
            {
                // 選択画像削除
                if (mapData.CadIconEntity != null)
                {
                    cadDraw.DeleteIcon(mapData.CadIconEntity);
                    mapData.CadIconEntity = null;
                }

                // Icons are a fixed MinRadius square, 30 by 30.
                Size size = new Size(MinRadius, MinRadius);

                // 選択画像再描画
                if (mapData.Checked)
                {
                    mapData.CadIconEntity = cadDraw.DrawIcon(DrawableType.CheckOn, mapData.Coord, size);
                }
                else
                {
                    mapData.CadIconEntity = cadDraw.DrawIcon(DrawableType.CheckOff, mapData.Coord, size);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Existing circles are always removed and the checked points counted first, so all circles
        /// disappear whenever the condition below fails.
        /// </summary>
        private static bool ReDrawErrCircle(CadDraw cadDraw, StationResectionPointLogicData resectionPointData, ref List<MapData> listMapData)
        {
            if (cadDraw != null && resectionPointData != null && listMapData != null)
            {
                int checkedCount = 0;
                foreach (var temp in listMapData)
                {
                    // 円があれば削除
                    if (temp.CadCircleEntity != null)
                    {
                        cadDraw.DeleteCircle(temp.CadCircleEntity);
                        temp.CadCircleEntity = null;
                    }
                    if (temp.Checked)
                    {
                        ++checkedCount;
                    }
                }

                // Both counts must exceed two, so at least three checked points are needed for any
                // circle.
                if ((resectionPointData.ResectionArray.Count > 2) && (checkedCount > 2))
                {
                    var paramIO = new StationSetupPrmIO();
                    paramIO.Read();

                    var selectedErrLengthArray = new List<ErrLengthData>();
                    foreach (var temp in resectionPointData.ResectionArray)
                    {
                        if (temp.Checked)
                        {
                            var data = new ErrLengthData();
                            data.ErrorLength = BaseStationResectionPointView.CalcErrorLength(resectionPointData.Station, temp);
                            data.ResectionArray = temp;
                            
                            // Only checked points that fail the DiffXY test get a circle; points
                            // within tolerance are skipped.
                            if (!ListTool.CheckDiffData(data.ErrorLength, paramIO.DiffXY))
                            {
                                selectedErrLengthArray.Add(data);
                            }
                        }
                    }

                    // ソート処理
                    SortErrorLength(selectedErrLengthArray);

                    // After the ascending sort the first entry has the smallest error; maxRadius
                    // holds that value and every later circle is scaled against it.
                    Distance maxRadius = Distance.DataEmpty;

                    for (int i = 0; i < selectedErrLengthArray.Count; i++)
                    {
                        var data = selectedErrLengthArray[i];
                        Distance circleDist = Distance.DataEmpty;

                        if (i == 0)
                        {
                            circleDist = MinRadius;
                            maxRadius = data.ErrorLength;
                        }
                        else
                        {
                            // Radius grows in proportion to the error: with a first error of 0.02
                            // and this one 0.06, the radius is 30 * 0.06 / 0.02 = 90; at 0.3 it
                            // would be 450 and is capped to 400 below.
                            circleDist = MinRadius * data.ErrorLength / maxRadius;     //苦肉のやりかた
                        }


                        if ((double)circleDist >= MaxRadius) circleDist = MaxRadius;

                        var cec = cadDraw.DrawCircle(data.ResectionArray.Coord, circleDist);
                        if (cec != null)
                        {
                            cec.SameDrawSize = true;
                            cec.FixedRadius = (Int32)(double)circleDist;     // IconとCircleのサイズを合わせる。

                            // CadEntityをViewDataに登録する
                            var findPredicat = resectionPointData.ResectionArray.FindIndex(input => input == data.ResectionArray);

                            // FindIndex matches by reference to locate the point in
                            // ResectionArray, and the same index addresses listMapData because
                            // DrawData built it in that order; the circle is stored only when
                            // Util.Find returns an entry.
                            var mapData = Util.Find(listMapData, findPredicat);
                            if (mapData != null)
                            {
                                listMapData[findPredicat].CadCircleEntity = cec;
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        private static void SortErrorLength(List<ErrLengthData> input)
        {
            // Orders ascending by error: a larger x returns 1, equal distances 0, otherwise -1.
            input.Sort(
                (x, y) => (double)x.ErrorLength > (double)y.ErrorLength ? 1 : 
                (x.ErrorLength == y.ErrorLength) ? 0 : -1);
        }
        #endregion
        #endregion
    }
}
