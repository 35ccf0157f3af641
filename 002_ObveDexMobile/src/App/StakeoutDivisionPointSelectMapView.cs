/*
 * Map screen for the division points. Each draw clears and rebuilds one dedicated layer with the
 * start and end points, a point and a status icon for each StakeoutInfo, and optionally the
 * instrument icon. Drawn entities carry their list index in DataHandle. Tap and list-selection
 * handling turn entities back into StakeoutInfo entries through the corner-point view helpers. A
 * successful tap stores the chosen entry in StakeoutInfo and sets the popup flag.
 */
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち管理地図画面クラス
    /// </summary>
    public class StakeoutDivisionPointSelectMapView : BaseCoordSelectMapView
    {
        /// <summary>
        /// Name of the only layer this view draws on or deletes; other layers on the control are
        /// left alone.
        /// </summary>
        private const string m_LayerName = "StakeoutDivision";

        private BaseStakeoutDivisionLogic Data { get; set; }

        /// <summary>
        /// TSアイコンを描画するか
        /// </summary>
        private bool IsDrawTSIcon { get; set; }

        /// <summary>
        /// 出寸情報
        /// </summary>
        public StakeoutInfo StakeoutInfo { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public StakeoutDivisionPointSelectMapView(DataCenter dataCenter, BaseStakeoutDivisionLogic data, bool isDrawTSIcon) : base(dataCenter)
        {
            Data = data;
            IsDrawTSIcon = isDrawTSIcon;
        }

        /// <summary>
        /// 地図を描画
        /// </summary>
        /// <param name="cadcontrol"></param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            // Only a RoadCadControl is drawn on; for any other control type nothing is drawn and
            // RoadCadControl keeps its value.
            try
            {
                //キャド制御
                var roadCadControl = cadcontrol as RoadCadControl;

                //判定
                if (roadCadControl != null)
                {
                    //レイアウトの作成
                    DrawStakeoutLayout(Data, IsDrawTSIcon, ref roadCadControl);

                    //キャド制御
                    RoadCadControl = roadCadControl;
                }
            }
            catch (System.Exception ex)
            {
                // A drawing error is caught here and shown with MesBox.ShowUnexpected, so the
                // exception does not leave this method.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 杭打ち地図のレイアウトを作成
        /// </summary>
        /// <param name="roadCadControl"></param>
        /// <returns></returns>
        private static bool DrawStakeoutLayout(BaseStakeoutDivisionLogic data, bool isDrawTSIcon, ref RoadCadControl roadCadControl)
        {
            // Returns false without drawing when data or the control is null; the caller does not
            // use the result.
            if (data != null && roadCadControl != null)
            {
                CadDraw cad = new CadDraw(roadCadControl);
                // Deleting the layer before creating it removes the previous drawing, so repeated
                // redraws do not stack duplicate points or icons.
                cad.DeleteLayer(m_LayerName);
                cad.CreateLayer(m_LayerName);

                //見通し点
                cad.DrawPoint(data.CoordP1);
                cad.DrawPoint(data.CoordP2);

                //複数杭打ち
                var i = 0;
                
                // Stakeout settings are read once before the loop and used for every item's
                // status.
                var pref = new StakeoutPrmIO();
                pref.Read();
                foreach (var item in data.StakeoutInfos)
                {
                    // The point and its icon both get DataHandle i, the item's position in
                    // StakeoutInfos. For example, the third entry gets 2, so either entity names
                    // the same entry.
                    cad.DrawPoint(item.TargetCoordinate).DataHandle = i;

                    // The icon is chosen in two steps: first a status from the item and the
                    // settings, then the drawable id for that status.
                    var iconOn = StakeoutTools.GetStakeoutStatus(item, pref);
                    var drawId = StakeoutTools.GetIconOn(iconOn);
                    cad.DrawIcon(drawId, item.TargetCoordinate).DataHandle = i;

                    i += 1;
                }

                // The TS icon goes at the current station's instrument coordinate, reached through
                // data.DataCenter.
                if (isDrawTSIcon)
                {
                    //TSアイコン
                    cad.DrawIcon(DrawableType.TS, data.DataCenter.CurrentStation.InstrumentCoordinate);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 図面上でエンティティがタップされた時の処理
        /// </summary>
        /// <param name="cadEntity">選択されたエンティティ</param>
        /// <returns>true:事後処理を行う、false:行わない</returns>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            // Starts at -1 and is used only after the helper returns true.
            int index = -1;
            if (StakeoutCornerPointSelectMapView.GetEntitySelectedIndex(cadEntity, Data.StakeoutInfos, ref index))
            {
                SetSelectData(cadEntity);
                // Looks up the entry at the index the helper found in StakeoutInfos.
                StakeoutInfo = Util.Find(Data.StakeoutInfos, index);

                IsDoWorkPopupMenuItemClicked = true;
                return true;
            }

            // StakeoutInfo is not reset on a miss, so it keeps the last selected entry.
            IsDoWorkPopupMenuItemClicked = false;

            return false;
        }

        /// <summary>
        /// ポイント一覧アクティブ画面から渡されたCadEntityのリストから、
        /// 選択アイテムクラスのリストを生成して返す（子クラスで各々実装）
        /// </summary>
        /// <param name="entList"></param>
        /// <returns></returns>
        public override List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> entList)
        {
            // A null entity list yields null rather than an empty list; otherwise the helper fills
            // a new list from the entities and StakeoutInfos.
            if (entList != null)
            {
                var selItemList = new List<SelectItemData>();

                var list = Data.StakeoutInfos;
                StakeoutCornerPointSelectMapView.ConvertToSelectItemDatas(entList, list, ref selItemList);

                return selItemList;
            }
            return null;
        }

        /// <summary>
        /// レイヤーの削除
        /// </summary>
        /// <param name="cadControl"></param>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            // Removes only this view's layer.
            CadDraw cad = new CadDraw(cadControl);
            cad.DeleteLayer(m_LayerName);
        }
    }
}
