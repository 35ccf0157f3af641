/*
 * Lets the user tap points on the map as the vertices of a polygon for the area calculation. Each
 * vertex is kept in AreaMapList as a marker, the line drawn to it from the previous vertex and its
 * coordinate; the first vertex holds the closing line from the last one. OnSetEntitySelected
 * handles a tap. Tapping a vertex already picked removes it and joins its neighbours; tapping any
 * other point appends it and moves the closing line. OnCadControlDrawBase rebuilds the layer and
 * redraws every marker and line from the list. DoWork accepts the selection only with at least
 * three vertices and no crossing edges.
 */
namespace ObveDex.Mobile.App
{
    using ObveDex.Mobile.Cad;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObveDex.Mobile.App.Properties;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Common.Calculation;
    using System.Windows;

    /// <summary>
    /// 面積計算
    /// </summary>
    public class CogoAreaInputView : BaseCoordSelectMapView
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="areaMapList">リスト</param>
        public CogoAreaInputView(DataCenter dataCenter, List<CogoAreaMapData> areaMapList)
            : base(dataCenter)
        {
            this.AreaMapList = areaMapList;
            // Initialize keeps the list passed in and creates a new one only when none is given.
            this.Initialize();

            // ViewMessage is created in Initialize, so the message text can only be set after that
            // call.
            ViewMessage.TextMain = Resources.CogoAreaMessage_SelectSurround;

            this.ViewListTop.Add(this.ViewMessage);
            this.LayoutType = LayoutType.Setting;
            this.ViewTitle = Resources.MainMenu_Cogo_Area;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 取得する面積マップ
        /// </summary>
        public List<CogoAreaMapData> AreaMapList { get; private set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        private ViewTitle ViewMessage { get; set; }
        #endregion

        #region メソッド

        /// <summary>
        /// 初期化する
        /// </summary>
        private void Initialize()
        {
            this.ViewListTop = new List<BaseViewObject>();
            this.ViewList = new List<BaseViewObject>();
            this.ViewMessage = new ViewTitle();
            // The caller's list is kept, so points picked here reach it directly.
            AreaMapList = AreaMapList ?? new List<CogoAreaMapData>();
        }

        #endregion

        /// <summary>
        /// 実行する
        /// </summary>
        /// <returns>実行結果</returns>
        public bool DoWork()
        {
            // Vertices are passed on in the order they were picked, which is the order of the
            // polygon edges.
            if (AreaMapList != null)
            {
                List<SurveyCoordinate> surveyCoordinateList = new List<SurveyCoordinate>();
                foreach (CogoAreaMapData data in AreaMapList)
                {
                    surveyCoordinateList.Add(data.SurveyCoordinate);
                }
                if (CheckInputData(surveyCoordinateList))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 入力データが正確に入力されているかチェックを行う
        /// </summary>
        /// <returns>入力データチェック結果</returns>
        private static bool CheckInputData(List<SurveyCoordinate> list)
        {
            // A polygon needs three vertices; with fewer, the user is warned and the selection is
            // rejected.
            if (list == null || list.Count < 3)
            {
                MesBox.ShowWarning(Resources.CommonMessage_SelectData);
                return false;
            }

            // ライン交点チェック
            var coordinates = new Coordinate[list.Count];
            // Copies each coordinate to its list index, keeping selection order so the crossing
            // check sees the edges exactly as they were drawn.
            foreach (var vi in list.Select((v, i) => new { v, i }))
            {
                coordinates[vi.i] = vi.v.Coordinate;
            }
            // Edges that cross each other are rejected with their own warning.
            if (BasicCalc3D.HaveACrossPnt(coordinates))
            {
                MesBox.ShowWarning(Resources.CogoAreaMessage_HaveCrossPbt);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when a point was added. A tap that removed a vertex returns false even
        /// though the list and drawing changed. Any exception is shown to the user and also yields
        /// false.
        /// </summary>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            try
            {
                var areaMapList = AreaMapList;
                    // A tapped entity that is not a point becomes null here, and SearchSelectPoint
                    // then does nothing.
                    var targetPointEntity = cadEntity as CadPointEntity;
                if (SearchSelectPoint(CadDraw, targetPointEntity, ref areaMapList))
                {
                    // The list is changed in place, so this write-back matters only if DrawIcon
                    // had to create a new list.
                    AreaMapList = areaMapList;
                    return true;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
            return false;
        }

        /// <summary>
        /// 位置選択した点取得
        /// </summary>
        /// <param name="cadDraw">描画用コントロール</param>
        /// <param name="cadPointEntity">位置選択した点</param>
        /// <param name="areaMapList">面積マップ</param>
        /// <returns>位置選択した点</returns>
        private static bool SearchSelectPoint(CadDraw cadDraw, CadPointEntity cadPointEntity, ref List<CogoAreaMapData> areaMapList)
        {
            // Removal is tried first. A tap on an existing vertex toggles it off and is never
            // added a second time.
            if (cadDraw != null && cadPointEntity != null)
            {
                if (RemoveIcon(cadDraw, cadPointEntity, ref areaMapList))
                {
                    return false;
                }
                if (DrawIcon(cadDraw, cadPointEntity, ref areaMapList))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// アイコン削除
        /// </summary>
        /// <param name="cadDraw">描画用コントロール</param>
        /// <param name="cadEntity">位置選択した点</param>
        /// <param name="areaMapList">面積マップ</param>
        private static bool RemoveIcon(CadDraw cadDraw, CadEntity cadEntity, ref List<CogoAreaMapData> areaMapList)
        {
            // Vertices are found by DataHandle. DrawIcon copies the tapped point's handle onto
            // each marker, and DrawTargetScope keeps it across redraws.
            if (cadEntity != null && cadDraw != null && areaMapList != null)
            {
                int i = areaMapList.FindIndex(input => input.CadIconEntity.DataHandle == cadEntity.DataHandle);
                // FindIndex gives -1 when the tapped point is not a vertex, so nothing is removed
                // and the caller goes on to add it.
                if (0 <= i && i < areaMapList.Count)
                {
                    //後ろ
                    var cogoAreaMapDataNext = Util.Find(areaMapList, i + 1);
                    //自分
                    var cogoAreaMapData = Util.Find(areaMapList, i);
                    //前
                    var cogoAreaMapDataBack = Util.Find(areaMapList, i - 1);

                    //最後(または2つめ)を削除する場合は線を削除する
                    if (cogoAreaMapDataNext != null && cogoAreaMapDataNext.CadLineEntity != null)
                    {
                        // Each entry owns the line coming in from its predecessor. The next
                        // vertex's line ends at the removed vertex, so it goes.
                        cadDraw.DeleteLine(cogoAreaMapDataNext.CadLineEntity);
                        cogoAreaMapDataNext.CadLineEntity = null;
                    }

                    //自分の線を削除
                    if (cogoAreaMapData != null && cogoAreaMapData.CadLineEntity != null)
                    {
                        cadDraw.DeleteLine(cogoAreaMapData.CadLineEntity);
                        cogoAreaMapData.CadLineEntity = null;
                    }

                    //前と現在の座標で線を引く
                    if (cogoAreaMapDataBack != null && cogoAreaMapDataBack.CadIconEntity != null && cogoAreaMapDataNext != null && cogoAreaMapDataNext.CadIconEntity != null)
                    {
                        // Example with A,B,C,D, removing B: the lines A-B and B-C are deleted, and
                        // C gets a new line from A. The result is A,C,D.
                        cogoAreaMapDataNext.CadLineEntity = DrawLine(cadDraw, cogoAreaMapDataBack.CadIconEntity.Location, cogoAreaMapDataNext.CadIconEntity.Location);
                    }

                    //最後を消した場合かつデータが1件以上ある場合
                    if (i == areaMapList.Count - 1 && areaMapList.Count > 1)
                    {
                        //1件目を取得
                        var cogoAreaMapDataFirst = Util.Find(areaMapList, 0);
                        if (cogoAreaMapDataFirst != null && cogoAreaMapDataFirst.CadLineEntity != null)
                        {
                            //1件目の線を削除
                            cadDraw.DeleteLine(cogoAreaMapDataFirst.CadLineEntity);
                            //pt1とptlastで線を引き直す
                            if (cogoAreaMapDataBack != null && cogoAreaMapDataBack.CadIconEntity != null)
                            {
                                cogoAreaMapDataFirst.CadLineEntity = DrawLine(cadDraw, cogoAreaMapDataFirst.CadIconEntity.Location, cogoAreaMapDataBack.CadIconEntity.Location);
                            }
                        }
                    }
                    // Example with A,B,C,D, removing A: A's own line D-A is already gone above,
                    // and B, the new first vertex, gets the closing line D-B. A count above 2
                    // guarantees that entries 1 and Count-1 exist.
                    if (i == 0 && areaMapList.Count > 2)
                    {
                        //最後の線を消して引き直す
                        var cogoAreaMapDataLast = Util.Find(areaMapList, areaMapList.Count - 1);

                        // 2番目の線更新(1番目の線は最後の線なので消さなくて良い)
                        cogoAreaMapDataNext.CadLineEntity = DrawLine(cadDraw, cogoAreaMapDataLast.CadIconEntity.Location, cogoAreaMapDataNext.CadIconEntity.Location);
                    }
                    
                    //自分のアイコンを消す
                    cadDraw.DeleteIcon(cogoAreaMapData.CadIconEntity);
                    //iを削除
                    areaMapList.RemoveAt(i);
                    // The marker and the entry are removed only after the neighbours' lines have
                    // been fixed, while index i still points at the removed vertex.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 線描画
        /// </summary>
        /// <param name="cadDraw">描画用コントロール</param>
        /// <param name="startLocation">開始位置</param>
        /// <param name="endLocation">終了位置</param>
        /// <returns>線</returns>
        private static CadLineEntity DrawLine(CadDraw cadDraw, Coordinate startLocation, Coordinate endLocation)
        {
            if (cadDraw != null)
            {
                // Every polygon edge is drawn with width 4 and color number 1. When nothing can be
                // drawn the result is null, and callers store that null as the entry's line.
                var lineEntity = cadDraw.DrawLine(startLocation, endLocation);
                if (lineEntity != null)
                {
                    lineEntity.LineWidth = 4;
                    lineEntity.ColorNumber = 1;
                    return lineEntity;
                }
            }
            return null;
        }

        /// <summary>
        /// アイコンを描画する
        /// </summary>
        /// <param name="cadDraw">描画用コントロール</param>
        /// <param name="pt">描画する位置のポイントエンティティ</param>
        /// <param name="areaMapData">面積マップ</param>
        private static bool DrawIcon(CadDraw cadDraw, CadPointEntity pt, ref List<CogoAreaMapData> areaMapData)
        {
            if (cadDraw != null && pt != null)
            {
                // Both ends are read before the new vertex is added: the first vertex gets the new
                // closing line to it, and the last vertex is the start of its own line.
                var startCogoArea = Util.Find(areaMapData, 0);
                var endCogoArea = Util.Find(areaMapData, areaMapData.Count - 1);
                CadLineEntity cadLineEntity = null;
                //1件目に対しては線を削除する
                if (startCogoArea != null && startCogoArea.CadIconEntity != null)
                {
                    // With one vertex A, adding B gives A the line A-B and gives B a second line
                    // A-B as its own. With A,B, adding C replaces A's line with A-C and gives C
                    // the line B-C.
                    cadDraw.DeleteLine(startCogoArea.CadLineEntity);
                    startCogoArea.CadLineEntity = null;

                    startCogoArea.CadLineEntity = DrawLine(cadDraw, startCogoArea.CadIconEntity.Location, pt.Location);
                }
                if (endCogoArea != null && endCogoArea.CadIconEntity != null)
                {
                    cadLineEntity = DrawLine(cadDraw, endCogoArea.CadIconEntity.Location, pt.Location);
                }
                // If the marker cannot be drawn, no entry is added and the lines drawn just above
                // stay without an entry.
                CadIconEntity cadIconEntity = cadDraw.DrawIcon(DrawableType.Targetpo, pt.Location);
                if (cadIconEntity != null)
                {
                    // This handle is what RemoveIcon later matches a tap against.
                    cadIconEntity.DataHandle = pt.DataHandle;

                    if(areaMapData == null)
                    {
                        areaMapData = new List<CogoAreaMapData>();
                    }
                    SurveyCoordinate surveyCoordinate = new SurveyCoordinate(pt.Location);
                    surveyCoordinate.PointName = pt.Name;
                    CogoAreaMapData cogoAreaMapData = new CogoAreaMapData(cadIconEntity, cadLineEntity, surveyCoordinate);
                    areaMapData.Add(cogoAreaMapData);
                    
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// サイトプラン上のDwgファイルを表示する
        /// </summary>
        /// <param name="cadcontrol">CADコントロール</param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            base.OnCadControlDrawBase(cadcontrol);
            if (this.RoadCadControl != null)
            {
                // A new CadDraw is made on each call, and the layer is deleted and created again
                // empty, so everything is redrawn from AreaMapList alone.
                this.CadDraw = new CadDraw(this.RoadCadControl);
                this.CadDraw.DeleteLayer(layerName);
                this.CadDraw.CreateLayer(layerName, true);
                var areaMaplist = AreaMapList;
                DrawTargetScope(CadDraw, ref areaMaplist);
                AreaMapList = areaMaplist;
            }
        }

        /// <summary>
        /// Layer name used both when drawing and in OnDeleteLayer.
        /// </summary>
        private const string layerName = "CalcAreaMap";

        /// <summary>
        /// 観測点を描画する
        /// </summary>
        /// <param name="cadDraw">描画用コントロール</param>
        /// <param name="areaMapList">面積マップ</param>
        private static bool DrawTargetScope(CadDraw cadDraw, ref List<CogoAreaMapData> areaMapList)
        {
            if (cadDraw != null && areaMapList != null)
            {
                // Entry i gets the line from entry i-1. Entry 0 instead takes the closing line
                // from the last entry, but only when there is more than one entry.
                for (int i = 0; i < areaMapList.Count; i++)
                {
                    //座標取得
                    var cogoAreaMapData = Util.Find(areaMapList, i);
                    var prevCogoAreaMapData = Util.Find(areaMapList, i - 1);
                    //最初のデータの場合は終端のデータのメマップデータを取得
                    if (i == 0 && areaMapList.Count > 1)
                    {
                        prevCogoAreaMapData = Util.Find(areaMapList, areaMapList.Count - 1);
                    }
                    //線を描画する
                    if (cogoAreaMapData != null && cogoAreaMapData.CadLineEntity != null)
                    {
                        // The old line object is only dropped, not deleted. The caller recreated
                        // the layer just before this call.
                        cogoAreaMapData.CadLineEntity = null;
                    }
                    if (prevCogoAreaMapData != null && cogoAreaMapData != null)
                    {
                        // Util.Find is called with index -1 here and with other indexes out of
                        // range elsewhere, and its result is checked for null each time.
                        cogoAreaMapData.CadLineEntity = DrawLine(cadDraw, prevCogoAreaMapData.CadIconEntity.Location, cogoAreaMapData.CadIconEntity.Location);

                    }
                    //アイコンを描画する
                    if(cogoAreaMapData != null)
                    {
                        // A fresh marker replaces the old one, which went with the layer, at the
                        // same location; the old DataHandle is copied onto it.
                        var dataHandle = cogoAreaMapData.CadIconEntity.DataHandle;
                        cogoAreaMapData.CadIconEntity = cadDraw.DrawIcon(DrawableType.Targetpo, cogoAreaMapData.CadIconEntity.Location);
                        if (cogoAreaMapData.CadIconEntity != null)
                        {
                            cogoAreaMapData.CadIconEntity.DataHandle = dataHandle;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        public override void OnDeleteLayer(CadControl cadControl)
        {
            // CadDraw exists only once OnCadControlDrawBase has run with a control; before that,
            // nothing is deleted.
            if (this.CadDraw != null)
            {
                this.CadDraw.DeleteLayer(layerName);
            }
        }
    }
}
