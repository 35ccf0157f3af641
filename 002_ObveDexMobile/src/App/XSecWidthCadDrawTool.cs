/*
 * Builds a cross-section drawing on a canvas and answers taps on it. DrawElement creates a new
 * XSecWidthCadDraw, draws it and clears the pole highlight layer. When the drawing yields a map,
 * it also rebuilds two lists: the drawn point map, and pole records joined to their drawn points.
 * SetSelectedItemInfo sends a tap either to point details or to line details and keeps the
 * resulting text for the toast. FindSelectedData matches a tapped line to a pole tape offset
 * through the line's data handle and highlights that line. Lookups such as FindPoint and
 * GetPolePointName read whatever the last DrawElement left.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /*****************************************************************/
    /// <summary>
    /// 横断図観察ツール
    /// </summary>
    /*****************************************************************/
    public class XSecWidthCadDrawTool
    {
        /*****************************************************************/
        /// <summary>
        /// 横断図
        /// </summary>
        /*****************************************************************/
        public XSecWidthCadDraw XSecWidthCadDraw { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 選択アイテムに対してのメッセージ
        /// </summary>
        /*****************************************************************/
        public string SelectedItemMessage { get; protected set; }

        /*****************************************************************/
        /// <summary>
        /// 選択アイテムに対して一部描画したCad情報だけ保持
        /// </summary>
        /*****************************************************************/
        private List<XSecMapData> ListPntMap { get; set; }

        /// <summary>
        /// 描画した点の図形から、その計測点の情報を探す（見つからないときnull）
        /// </summary>
        public XSecMapData FindPoint(CadPointEntity pointEntity)
        {
            // Matches by reference to the drawn point entity and returns the first hit, or null
            // before any drawing has produced a map.
            return (ListPntMap != null) ? ListPntMap.Find(item => item.CadPointEntity == pointEntity) : null;
        }
        
        /*****************************************************************/
        /// <summary>
        /// 選択アイテムに対して一部描画したCad情報だけ保持
        /// </summary>
        /*****************************************************************/
        private List<PoleMapData> ListPoleMapData { get; set; }

        /*****************************************************************/
        /// <summary>
        /// 横断図要素表示(エレメント要素外は描画しない)
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xMeasurePnts">横断図計測ポイントデータ</param>
        /// <param name="roadCadControl">描画キャンバス</param>
        /// <returns>表示結果</returns>
        /*****************************************************************/
        public bool DrawElement(DataCenter dataCenter, XMeasurePnts xMeasurePnts, ref XSectionCadControl roadCadControl)
        {
            // A null point set or canvas draws nothing and leaves the previous drawing and lists
            // in place.
            if (xMeasurePnts != null && roadCadControl != null)
            {
                // 作成と描画
                XSecWidthCadDraw = new XSecWidthCadDraw(dataCenter, xMeasurePnts);
                // The draw object is replaced before drawing, so XSecWidthCadDraw describes this
                // point set even if mapData comes back null; the pole layer is then recreated,
                // which drops any earlier highlight.
                var mapData = XSecWidthCadDraw.DrawXSection(roadCadControl);

                // レイヤー初期化（横断図地図画面の描画関係は重複しないように対応を入れておく）
                InitLayer(roadCadControl);

                // ポール座標系ポインタを保存しておくための情報を生成
                if (mapData != null)
                {
                    // When mapData is null, both lists keep their earlier values. Otherwise they
                    // are replaced together after the pole list is built, so FindSelectedData and
                    // SetSelectedItemInfo see a matching pair.
                    var listPoleMap = new List<PoleMapData>();
                    InitListPoleMapData(dataCenter, XSecWidthCadDraw.ListXMsrResult, mapData, ref listPoleMap);
                    ListPntMap = mapData;
                    ListPoleMapData = listPoleMap;
                }

                return true;
            }
            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// ポール表示項目の情報を作る
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="listXMsrResult">ポール表示項目カメラから取得した情報が入っているもの</param>
        /// <param name="listPntMap">現在設定されている表示項目情報（ポール表示項目判別用、とりあえずポイントタイプ種別を突っ込む方針）</param>
        /// <param name="listPoleMapData">ポール表示項目出力情報</param>
        /*****************************************************************/
        private static void InitListPoleMapData(DataCenter dataCenter, List<XMsrResult> listXMsrResult, List<XSecMapData> listPntMap, ref List<PoleMapData> listPoleMapData)
        {
            // With no DataCenter or no results, the list passed in is left as it was given, which
            // here is the empty list from DrawElement.
            if (dataCenter != null && listXMsrResult != null)
            {
                // The ref list is replaced rather than added to, so the caller receives only the
                // records built in this call.
                listPoleMapData = new List<PoleMapData>();

                // The tape offsets for each measurement result are loaded from the database by its
                // XMeasurePntID; a result whose list gives null from Util.Find at 0 adds nothing.
                foreach (var msrRd in listXMsrResult)
                {
                    // ポール点情報取得
                    var listTapeOffset = XMeasureControl.GetXMeasureTapeOffsetListFromDB(dataCenter, msrRd.XMeasurePntID);
                    //ポール情報登録判定
                    if (Util.Find(listTapeOffset, 0) != null)
                    {
                        foreach (var tapeOffset in listTapeOffset)
                        {
                            var poleData = new PoleMapData();
                            poleData.XMeasureTapeOffset = tapeOffset;

                            // The Vector flag is taken from the result whose XMeasurePntID equals
                            // the offset's XSTapeOffsetID; when there is no such result, the flag
                            // keeps its PoleMapData default.
                            var xMsr = listXMsrResult.Find(input => input.XMeasurePntID == tapeOffset.XSTapeOffsetID);

                            if (xMsr != null)
                            {
                                poleData.Vector = xMsr.Vector;
                            }

                            // Every tape offset is added, whether or not a result matched it.
                            listPoleMapData.Add(poleData);
                        }
                    }
                }

                //点表示項目に格納されているポール座標系情報を位置情報からひっつける
                foreach (var mapItem in from x in listPntMap where x.PointType == (int)MapPointType.Pole select x)
                {
                    // Each pole-type map point is joined by its XMeasurePntID to the first record
                    // with that XSTapeOffsetID. Records with no drawn point keep a null
                    // CadPointEntity, and FindFilterLine never matches them.
                    var poleData = listPoleMapData.Find(x => x.XMeasureTapeOffset.XSTapeOffsetID == mapItem.XMeasurePntID);

                    if (poleData != null)
                    {
                        poleData.CadPointEntity = mapItem.CadPointEntity;
                    }
                }
            }
        }

        /*****************************************************************/
        /// <summary>
        /// 選択アイテムに対して表示アイテムをセットする
        /// </summary>
        /// <param name="e">SelectEntityEvnetArgs</param>
        /// <returns>エレメントを選択する操作をさせるか</returns>
        /*****************************************************************/
        public bool SetSelectedItemInfo(CadControl.SelectEntityEventArgs e)
        {
            // The message is set even on failure and then blanked, so after a false result
            // SelectedItemMessage is always empty.
            string message = string.Empty;
            var result = SetSelectedItemInfoMain(e, XSecWidthCadDraw, ListPntMap, SetSelectedPointInfo, SetSelectedLineInfo, ref message);
            SelectedItemMessage = message;

            //falseの場合、今回選択したものが表示されていない
            if (result == false)
            {
                SelectedItemMessage = string.Empty;
            }
            
            return result;
        }

        /*****************************************************************/
        /// <summary>
        /// 選択アイテムに対して表示アイテムをセットする
        /// </summary>
        /// <param name="e">SelectEntityEvnetArgs</param>
        /// <param name="xSectionCadDraw">横断図情報（線情報取得に使用）</param>
        /// <param name="ListPntMap">地図情報（位置情報取得に使用）</param>
        /// <param name="funcA">ポイント情報取得メソッド</param>
        /// <param name="funcB">線情報取得メソッド</param>
        /// <param name="selectedItemMessage">選択エレメント情報格納用</param>
        /// <returns>エレメントを選択する操作をさせるか</returns>
        /*****************************************************************/
        private static bool SetSelectedItemInfoMain(CadControl.SelectEntityEventArgs e, XSecWidthCadDraw xSectionCadDraw, List<XSecMapData> ListPntMap, SelectedPointEntityDelegate funcA, SelectedLineEntityDelegate funcB, ref string selectedItemMessage)
        {
            if (e != null)
            {
                // ポイントか線の情報抽出
                var ptEntity = new CadPointEntity(new Coordinate(), string.Empty, string.Empty);

                // A placeholder point at new Coordinate() stands in until a Point entity is found,
                // and the first Point entity in the list replaces it.
                foreach (var item in e.EntityList)
                {
                    if (item.Type == CadEntity.EntityType.Point)
                    {
                        ptEntity = item as CadPointEntity;
                        break;
                    }
                }

                var ptLocation = ptEntity.Location;
                // A location other than new Coordinate() means a point was tapped. Otherwise the
                // tap is handled as a line, including a real point that lies exactly at that
                // coordinate.
                if (!ptLocation.Equals(new Coordinate()))
                {
                    // ポイント詳細画面情報表示（点を押下した）
                    if (funcA != null)
                    {
                        return funcA(ptEntity, ListPntMap, ref selectedItemMessage);
                    }
                }
                else
                {
                    // ライン詳細画面情報表示（線を押下した）
                    if (funcB != null)
                    {
                        return funcB(e, xSectionCadDraw, ListPntMap, ref selectedItemMessage);
                    }
                }
            }
            // Null event args, or a missing handler for the chosen case, give false.
            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// 選択されたポイントの計測情報をセットする
        /// </summary>
        /// <param name="pt">XSecitonCad Point情報</param>
        /// <param name="mapDataList">XSecmapDataList情報</param>
        /// <param name="selectedItemMessage">選択メッセージ用</param>
        /// <returns>エレメントを選択する操作をさせるか</returns>
        /*****************************************************************/
        private static bool SetSelectedPointInfo(CadPointEntity pt, List<XSecMapData> mapDataList, ref string selectedItemMessage)
        {
            if (pt != null && mapDataList != null && mapDataList.Count > 0)
            {
                // The tapped point is found by exact coordinate equality with each map entry's
                // Coord, and the first equal entry is used.
                XSecMapData targetData = mapDataList.Find(input => input.Coord.Coordinate == pt.Location);
                
                if (targetData != null)
                {
                    // The centre entry is found by its point name matching the centre label
                    // resource; if there is none, the CL and VD fields are left blank.
                    var centerData = mapDataList.Find(input => input.CadPointEntity.Name == Properties.Resources.SurveyXSectionWidth_PointTypeCenter);
                    selectedItemMessage = SelectedPointEntityMain(targetData, centerData);
                    return !string.IsNullOrEmpty(selectedItemMessage);
                }
            }
            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// 点名から座標名詳細取得処理
        /// </summary>
        /// <param name="e">SelectEntityEvnetArgs</param>
        /// <param name="xSectionCadDraw">横断図の位置情報抽出に使用</param>
        /// <param name="mapDataList">位置情報</param>
        /// <param name="selectedItemMessage">結果</param>
        /// <returns>sucess</returns>
        /*****************************************************************/
        private static bool SetSelectedLineInfo(CadControl.SelectEntityEventArgs e, XSecWidthCadDraw xSectionCadDraw, List<XSecMapData> mapDataList, ref string selectedItemMessage)
        {
            // 各々の線情報を求めて、位置情報から地形情報を抽出して詳細に出力する
            if (e != null && mapDataList != null)
            {
                // ラインを取得
                var ln = new CadLineEntity(new Coordinate(), new Coordinate());

                // The first Line entity in the tap replaces the placeholder line.
                foreach (var item in e.EntityList)
                {
                    if (item.Type == CadEntity.EntityType.Line)
                    {
                        ln = item as CadLineEntity;
                        break;
                    }
                }

                // 位置情報抽出
                var index = xSectionCadDraw.CadLineEntityList.IndexOf(ln);
                // The line's position in the drawing's line list is used as the index of its start
                // entry in mapDataList, so line i runs from entry i to entry i+1. IndexOf gives -1
                // when the line is not in the list.
                var targetData = Util.Find(mapDataList, index);

                // 座標名詳細取得
                if (targetData != null)
                {
                    //確認用メッセージ作成
                    string keepMessage = string.Empty;

                    // The first centre entry that yields a non-empty message wins; the index check
                    // keeps mapDataList[index] in range.
                    foreach (var mapData in mapDataList)
                    {
                        if (mapData.CadPointEntity.Name == Properties.Resources.SurveyXSectionWidth_PointTypeCenter
                            && 0 <= index && index < mapDataList.Count
                            && SetSelectedLineInfoMain(index, mapDataList, (double)mapData.ComposedPoint.CLLength, (double)targetData.ComposedPoint.CLLength, ref keepMessage))
                        {
                            // 出力結果
                            selectedItemMessage = keepMessage;
                            return true;
                        }
                    }

                    // When no centre entry produces a message, the text from SetLineInfoEmpty is
                    // used instead, so a line found in the map still gets a message.
                    if (SetLineInfoEmpty(ref keepMessage))
                    {
                        selectedItemMessage = keepMessage;
                        return true;
                    }
                }
            }

            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// LineInfo生成し詳細情報生成方法を分割
        /// </summary>
        /// <param name="index">選択された線の位置要素</param>
        /// <param name="mapDataList">mapData情報群</param>
        /// <param name="clOffset0">基点CL情報</param>
        /// <param name="clOffset1">終点CL情報</param>
        /// <param name="message">メッセージ情報格納</param>
        /// <returns>処理結果</returns>
        private static bool SetSelectedLineInfoMain(int index, List<XSecMapData> mapDataList, double clOffset0, double clOffset1, ref string message)
        {
            if (mapDataList != null)
            {
                XSectionLineInfo lineInfo = null;

                // The two points are passed in swapped order when the centre's CL length exceeds
                // the target's. With a centre of 5.0 and a target of 2.0, entry index+1 goes
                // first; with a centre of 2.0 and a target of 5.0, entry index goes first.
                if (clOffset0 > clOffset1)
                {
                    lineInfo = XSectionLineInfo.CalcXSectionLineInfo(mapDataList[index + 1].ComposedPoint, mapDataList[index].ComposedPoint);
                }
                else
                {
                    lineInfo = XSectionLineInfo.CalcXSectionLineInfo(mapDataList[index].ComposedPoint, mapDataList[index + 1].ComposedPoint);
                }

                // A null line info gives false and leaves message unchanged.
                if (lineInfo != null)
                {
                    var lineInfoEx = new XSectionLineInfoEx(lineInfo);
                    message = XSectionCadControl.SelectedLineEntityMain(lineInfoEx);
                    return !string.IsNullOrEmpty(message);
                }
            }
            return false;
        }

        private static bool SetLineInfoEmpty(ref string message)
        {
            // Builds the line text from a wrapper that holds no line info; the result is true only
            // if that text is not empty.
            XSectionLineInfoEx lineInfoEx = new XSectionLineInfoEx(null);
            message = XSectionCadControl.SelectedLineEntityMain(lineInfoEx);
            return !string.IsNullOrEmpty(message);
        }

        /*****************************************************************/
        /// <summary>
        /// ポイント詳細情報生成
        /// </summary>
        /// <param name="targetData">基点情報</param>
        /// <param name="centerData">TER情報</param>
        /// <returns>結果</returns>
        /*****************************************************************/
        private static string SelectedPointEntityMain(XSecMapData targetData, XSecMapData centerData)
        {
            if (targetData != null)
            {
                // 点名
                string inPointName = XSectionCadControl.GetString(Properties.Resources.CommonDetail_PointName
                    , targetData.CadPointEntity.Name, 2);

                // If the formatted name field comes back empty, pole-type points use the pole
                // label instead; other points keep the empty field.
                if (inPointName == string.Empty)
                {
                    if(targetData.PointType == (int)MapPointType.Pole)
                    {
                        inPointName = XSectionCadControl.GetString(Properties.Resources.CommonDetail_PointName, Properties.Resources.SurveyXSectionWidth_PointTypePole, 2);
                    }
                }

                // CL +（CL後ろ 半角空白）
                string clWidth = targetData.ComposedPoint.CLLength == Distance.DataEmpty ? " " : AppResources.ToString(targetData.ComposedPoint.CLLength);
                // The CL width is a single space when there is no centre entry or when the CL
                // length is DataEmpty.
                string inCLWidth = XSectionCadControl.GetString(Properties.Resources.CommonRoad_CLWidth
                    , centerData != null ? clWidth : " ", 2);

                // VD+
                var hYMinusCL = targetData.ComposedPoint.Height + (targetData.HeightStake == Distance.DataEmpty ? (Distance)0.0 : targetData.HeightStake);
                // Elevation is height plus stake, with an empty stake counting as 0, and VD is
                // this elevation minus the centre's elevation. For a height of 10.5 with stake
                // 0.2, and a centre at 10.0 with an empty stake, the elevation is 10.7 and VD is
                // 0.7. Without a centre entry, VD stays a single space.
                string subHeight = " ";

                // TERが存在する、すなわち当該Layerに対して項目を表示してる場合
                if (centerData != null)
                {
                    var targetHeight = centerData.ComposedPoint.Height + (centerData.HeightStake == Distance.DataEmpty ? (Distance)0.0 : centerData.HeightStake);
                    subHeight = AppResources.ToString(hYMinusCL - targetHeight);
                }

                string inVdHeight = XSectionCadControl.GetString(Properties.Resources.CommonRoad_CLVD, subHeight, 2);

                // 計算済み標高情報
                string inHeight = XSectionCadControl.GetString(Properties.Resources.CommonDetail_Elevation
                    , AppResources.ToString(hYMinusCL), false, 2);

                // The four fields are joined in the order name, CL, VD, elevation.
                return inPointName + inCLWidth + inVdHeight + inHeight;
            }

            return string.Empty;
        }

        /*****************************************************************/
        /// <summary>
        /// 選択アイテム探索
        /// </summary>
        /// <param name="item">選択アイテム</param>
        /// <returns>検索結果(XMeasureTapeOffset(ポール情報))</returns>
        /*****************************************************************/
        public XMeasureTapeOffset FindSelectedData(CadLineEntity item, CadControl cadControl)
        {
            if (item != null && cadControl != null && ListPoleMapData != null)
            {
                // The first pole record that FindFilterLine accepts for this line is used.
                var poleData = ListPoleMapData.Find(input => FindFilterLine(input, item)
                );

                if (poleData != null)
                {
                    // 線の色を赤色に変更し、サウンドを鳴らす
                    DrawLine(cadControl, item);
                    // A match redraws the line on the pole layer and plays the pick sound before
                    // returning the tape offset; no match returns null with no side effects.
                    Sound.Play(Sound.CommonSound.Pic);
                    return poleData.XMeasureTapeOffset;
                }
            }
            return null;
        }

        /*****************************************************************/
        /// <summary>
        /// ラインに対してのフィルタリング
        /// </summary>
        /// <param name="poleData">ポール情報</param>
        /// <param name="ln">ライン情報</param>
        /// <returns>成否</returns>
        /*****************************************************************/
        private static bool FindFilterLine(PoleMapData poleData, CadLineEntity ln)
        {
            // 座標が付加されていないとエラーになるためnullcheckだけ置く
            if (poleData != null && poleData.CadPointEntity != null && poleData.CadPointEntity.Layer == ln.Layer && ln.ColorNumber == 7)
            {
                //白色の線のみ対象とする
                int lParam, hParam;
                // A line matches only if its record has a drawn point on the same layer and the
                // line's ColorNumber is 7. The data handle is then split, and Vector picks the
                // high half, otherwise the low half, to compare with XSTapeOffsetID.
                GetParam(ln.DataHandle, out lParam, out hParam);
                
                if (poleData.Vector)
                {
                    return poleData.XMeasureTapeOffset.XSTapeOffsetID == hParam;
                }
                else
                {
                    return poleData.XMeasureTapeOffset.XSTapeOffsetID == lParam;
                }
            }

            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// Handle変換
        /// </summary>
        /// <param name="input">入力値</param>
        /// <param name="lParam">handle遷移params（下位）</param>
        /// <param name="hParam">handle遷移params（上位）</param>
        /*****************************************************************/
        private static void GetParam(int input, out int lParam, out int hParam)
        {
            // 上位16ビットと下位16ビットに分割する
            lParam = input & 65535;
            // For input 196613 (0x00030005), lParam is 5 and hParam is 3. The shift is arithmetic,
            // but masking keeps hParam between 0 and 65535, so -1 gives 65535 for both.
            int tmp = input >> 16;
            hParam = tmp & 65535;
        }

        /*****************************************************************/
        /// <summary>
        /// ポール選択したラインを赤色で再描画
        /// </summary>
        /// <param name="cadControl">Cadcontrol</param>
        /// <param name="inputEntity">ラインentity</param>
        /// <returns>描画結果</returns>
        /*****************************************************************/
        private static CadLineEntity DrawLine(CadControl cadControl, CadLineEntity inputEntity)
        {
            if (cadControl != null && inputEntity != null)
            {
                // InitLayer deletes and recreates the pole layer first, so only the newest
                // highlight stays; the copy is drawn between the same two ends with width 8 and
                // ColorNumber 1.
                var lineEntity = InitLayer(cadControl).DrawLine(inputEntity.LocationStart, inputEntity.LocationEnd);
                lineEntity.LineWidth = 8;
                lineEntity.ColorNumber = 1;
                return lineEntity;
            }
            return null;
        }

        /*****************************************************************/
        /// <summary>
        /// 当該Layer存在確認、createしてレイヤー上から変更
        /// </summary>
        /// <param name="cadControl">Cadcontrol</param>
        /// <returns>any empty layer</returns>
        /*****************************************************************/
        private static CadDraw InitLayer(CadControl cadControl)
        {
            if (cadControl != null)
            {
                CadDraw cadDraw = new CadDraw(cadControl);
                // The layer is deleted and created again on every call, which clears earlier
                // highlights; DrawElement relies on this to drop a highlight when it redraws.
                cadDraw.DeleteLayer("SurveXSecPole");
                cadDraw.CreateLayer("SurveXSecPole");
                return cadDraw;
            }
            return null;
        }

        /*****************************************************************/
        /// <summary>
        /// ポイント名取得
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xsTapeOffsetID">検索対象ID（XS2 TapeID）</param>
        /// <returns>点名</returns>
        /*****************************************************************/
        public string GetPolePointName(DataCenter dataCenter, int xsTapeOffsetID)
        {
            //必要最小限の情報で生成する
            XSecWidthEditData editData = new XSecWidthEditData(dataCenter);

            // A fresh edit data object is built from all drawn data on each call; before the first
            // draw, the name is empty.
            if (XSecWidthCadDraw != null)
            {
                editData.Initialize(XSecWidthCadDraw.ListAllData);
                return editData.ToStringPole(xsTapeOffsetID);
            }

            return string.Empty;
        }

        /// <summary>
        /// These signatures match SetSelectedPointInfo and SetSelectedLineInfo, which
        /// SetSelectedItemInfoMain receives as funcA and funcB.
        /// </summary>
        private delegate bool SelectedPointEntityDelegate(CadPointEntity cadPointEntity, List<XSecMapData> mapDataList, ref string selectedItemMessage);
        private delegate bool SelectedLineEntityDelegate(CadControl.SelectEntityEventArgs e, XSecWidthCadDraw xSectionCadDraw, List<XSecMapData> mapDataList, ref string selectedItemMessage);
    }
}
