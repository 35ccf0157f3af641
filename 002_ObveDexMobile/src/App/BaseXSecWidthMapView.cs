/*
 * Shows a cross-section drawing as a map screen and lets the user pick pole offset lines on it to
 * edit or delete. A derived view draws into a CadControl and stores that canvas in the CadControl
 * property. The XSecWidthCadDrawTool keeps the drawn data, so ID lookups, point names and toast
 * messages all read from the most recent draw. In pole mode, a tapped line is matched to a tape
 * offset record, which is kept in SelectedData and opens the popup menu. DeletePoleData then
 * removes that record after the user confirms, redraws the canvas and clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /*****************************************************************/
    /// <summary>
    /// 横断図地図画面クラス基底クラス
    /// </summary>
    /*****************************************************************/
    public abstract class BaseXSecWidthMapView : BaseDetailMapView
    {
        /*****************************************************************/
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="data">BaseLogicData</param>
        /// <param name="flag">クロスセクションの表示項目設定が「ポール使用」かそうでないか(true:ポール使用)</param>
        /*****************************************************************/
        public BaseXSecWidthMapView(DataCenter dataCenter, BaseLogicData data, bool flag)
            : base(dataCenter, data, CadControl.Type.XSection)
        {
            Initialize();

            // The tool starts with no drawing, so until the first draw XMeasurePntsID yields 0 and
            // GetPointName returns an empty string.
            XSecCadDrawTool = new XSecWidthCadDrawTool();
            PoleMode = flag;
        }

        /*****************************************************************/
        /// <summary>
        /// 初期化
        /// </summary>
        /*****************************************************************/
        private void Initialize()
        {
            ViewList = new System.Collections.Generic.List<BaseViewObject>();
            ViewTitle = Properties.Resources.DataEditSubMenuXSection_WLData;

            // The top item is added here with an empty value; the derived GetData later writes the
            // point set's name to ViewTopitemName.TextData once it finds the data.
            AddTopItem(
                 Properties.Resources.CommonRoad_XSectionName,
                 string.Empty
                 );
        }

        /*****************************************************************/
        /// <summary>
        /// 横断図エレメント観察ツール
        /// </summary>
        /*****************************************************************/
        protected XSecWidthCadDrawTool XSecCadDrawTool { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 横断図専用のCad描画キャンバス
        /// </summary>
        /*****************************************************************/
        protected CadControl CadControl { get; set; }

        /*****************************************************************/
        /// <summary>
        /// クロスセクションの表示項目設定が「ポール使用」かそうでないか(true:ポール使用)
        /// </summary>
        /*****************************************************************/
        protected bool PoleMode { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// ポール離隔位置入力TOフラグ設定で選択された情報
        /// ポール離隔位置入力TOフラグを操作しつつ、削除やプロパティの取得が可能
        /// </summary>
        /*****************************************************************/
        public XMeasureTapeOffset SelectedData { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 横断図法線成分入力に紐づく順技ポイントID
        /// </summary>
        /*****************************************************************/
        public int XMeasurePntsID
        {
            get
            {
                // Walks from the tool to its drawing and then to the drawing's point set,
                // returning 0 if any of them is missing, for example before anything has been
                // drawn.
                if (XSecCadDrawTool != null)
                {
                    if (XSecCadDrawTool.XSecWidthCadDraw != null)
                    {
                        if (XSecCadDrawTool.XSecWidthCadDraw.XMeasurePnts != null)
                        {
                            return XSecCadDrawTool.XSecWidthCadDraw.XMeasurePnts.XMeasurePntsID;
                        }
                    }
                }
                return 0;
            }
        }

        /*****************************************************************/
        /// <summary>
        /// ポップアップ表示アイテム
        /// </summary>
        /*****************************************************************/
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new list is built on every read, with Edit added before Delete, which is the
                // same order as the PopupMenuItem values 0 and 1.
                List<SelectItemData> lstSelItems = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref lstSelItems);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref lstSelItems);
                return lstSelItems;
            }
        }

        /*****************************************************************/
        /// <summary>
        /// ポップアップメニューアイテム情報
        /// </summary>
        /*****************************************************************/
        public enum PopupMenuItem
        {
            Edit,
            Delete
        }

        /*****************************************************************/
        /// <summary>
        /// エレメント選択時
        /// </summary>
        /// <param name="entList">CadEntityリスト</param>
        /// <param name="me">マウスイベント</param>
        /// <param name="func">ポップアップ表示処理</param>
        /*****************************************************************/
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            try
            {
                if (entList != null)
                {
                    // Selection does nothing unless pole mode is on; otherwise the tapped entities
                    // are ignored and no popup appears.
                    if (PoleMode)
                    {
                        foreach (var item in entList)
                        {
                            // Lineエレメントの場合、ポール離隔位置入力マップ情報を探す
                            if (item.Type == CadEntity.EntityType.Line)
                            {
                                // Only line entities are matched against pole data.
                                // FindSelectedData also highlights the matched line and plays a
                                // sound, so a hit has visible effects before the popup opens.
                                var line = item as CadLineEntity;

                                if (line != null)
                                {
                                    // ポール離隔位置入力情報
                                    var sele = XSecCadDrawTool.FindSelectedData(line, CadControl);

                                    // 発見したら他の情報は探しに行かない
                                    if (sele != null)
                                    {
                                        // The record is kept for DeletePoleData until a delete
                                        // clears it or another pole line is hit; a tap that
                                        // matches nothing leaves the previous value in place.
                                        SelectedData = sele;

                                        // ポップアップ表示箇所
                                        var ptStart = CadControl.CoordinateToDevice(line.LocationStart);
                                        var ptEnd = CadControl.CoordinateToDevice(line.LocationEnd);
                                        // The popup is anchored at the smaller device X and the
                                        // larger device Y of the line's two ends; for ends at
                                        // (100, 40) and (60, 90) it opens at (60, 90).
                                        var x = ptStart.X < ptEnd.X ? ptStart.X : ptEnd.X;
                                        var y = ptStart.Y > ptEnd.Y ? ptStart.Y : ptEnd.Y;
                                        Point pt = new Point(x, y);

                                        //ポップアップメソッド実行
                                        if (func != null)
                                        {
                                            func(pt, EventArgs.Empty);
                                        }
                                        // Stops at the first line that matches a pole, so one tap
                                        // selects at most one record.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during selection is shown in the unexpected-error message box
                // instead of being passed to the caller.
                MesBox.ShowUnexpected(ex);
            }
        }

        /*****************************************************************/
        /// <summary>
        /// レイヤー独自削除項目
        /// </summary>
        /// <param name="roadControl">描画キャンバス</param>
        /// <remarks>今回は描画情報から選択状態などの情報が失われることはなかったので、OnDeleteLayerは未設定</remarks>
        /*****************************************************************/
        public override void OnDeleteLayer(CadControl roadControl)
        {

        }

        /*****************************************************************/
        /// <summary>
        /// アイテムセットしYesNo判定後、削除を実行
        /// </summary>
        /// <returns>削除実行の結果</returns>
        /*****************************************************************/
        public async Task<bool> DeletePoleData()
        {
            // The point name is read from the current drawing before anything is deleted, because
            // the confirmation text needs it.
            var strPntName = GetPointName(SelectedData.XSTapeOffsetID);

            if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, strPntName)))
            {
                // Deletion runs only after the user answers yes; the record is removed through an
                // XMeasureControl that uses this view's DataCenter.
                XMeasureControl control = new XMeasureControl(DataCenter);
                control.DeleteFromDB(SelectedData);
                // In DataEditXSecWidthXSecMapView this redraw rebuilds the drawing and the tool's
                // pole lists, so the deleted offset can no longer be matched; SelectedData is
                // cleared only after the redraw.
                OnCadControlDrawBase(CadControl);
                SelectedData = null;
                return true;
            }

            // If the user declines, the database, the drawing and SelectedData are all left
            // unchanged.
            return false;
        }

        /*****************************************************************/
        /// <summary>
        /// 点名取得処理
        /// </summary>
        /// <param name="xsTapeOffsetID">XS2 TapeID</param>
        /// <returns>点名</returns>
        /*****************************************************************/
        public string GetPointName(int xsTapeOffsetID)
        {
            return XSecCadDrawTool != null ? XSecCadDrawTool.GetPolePointName(DataCenter, xsTapeOffsetID) : string.Empty;
        }

        /*****************************************************************/
        /// <summary>
        /// 選択Entityから選択メッセージ生成
        /// </summary>
        /// <returns></returns>
        /*****************************************************************/
        protected override string OnCreateShowToastMessage()
        {
            // Returns the text stored by the last SetSelectedItemInfo call, which is empty when
            // that selection was not shown.
            return XSecCadDrawTool.SelectedItemMessage;
        }

        /*****************************************************************/
        /// <summary>
        /// 描画Control上でエレメントが選ばれた状態になる前に実行する操作
        /// </summary>
        /// <param name="e">SelectEntityEvnetArgs</param>
        /// <returns>エレメントを選択させるのか（選択状態になると地図画面らしくない）</returns>
        /*****************************************************************/
        public bool SetSelectedItemInfo(CadControl.SelectEntityEventArgs e)
        {
            // The tool decides from the tapped entities whether selection goes ahead, and it
            // stores the toast text as a side effect; the result is true only when a non-empty
            // message was built.
            return XSecCadDrawTool.SetSelectedItemInfo(e);
        }
    }
}
