/*
 * Lists the known points of a coordinate transformation (pairs of known and observed coordinates),
 * computes Helmert parameters from the checked points, and shows each point's residuals. Each row
 * action (ChangeCheckedState, Delete, HConvert) changes TransCoordData.CoordList, then calls
 * DoCalc(false) and ReinitializeListView. DoCalc must come first because it sets IsCalc, which the
 * rebuild reads to choose between the parameter text and the "not set" text. CalcMain and
 * ReinitializeListView both read the parameters from the shared TransCoord.GetInstance() object.
 * DoWork saves the result and asks the map to zoom to the full extent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標変換の既知点（既知座標と観測座標の組）の一覧・地図の共通処理。
    /// 使用する点からヘルマート変換のパラメータと各点の残差を計算します。
    /// </summary>
    public class BaseCoordTransPointView : BaseCoordSelectMapView
    {
        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public new enum PopupMenuItem
        {
            Detail,
            Remeasure,
            Delete,
            /// <summary>
            /// This item is offered only when TransCoordData.Is3DCalc is true, as the PopupMenu
            /// getter shows.
            /// </summary>
            ChangeHConvert,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseCoordTransPointView(DataCenter dataCenter)
            : base(dataCenter)
        {
            ViewListTop = new List<BaseViewObject>();
            ViewListTopBackColor = Color.Empty;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.UtilityTransCoord_Title;
            LayoutType = LayoutType.Normal;
            // -1 means that no row's menu has been opened yet.
            Index = -1;
        }

        /// <summary>
        /// 座標変換の設定
        /// </summary>
        protected TransCoordData TransCoordData
        {
            get { return DataCenter.TransCoordData; }
        }

        /// <summary>
        /// メニューを開いた行
        /// </summary>
        protected int Index { get; private set; }

        /// <summary>
        /// パラメータが計算できているか
        /// </summary>
        public bool IsCalc { get; private set; }

        /// <summary>
        /// The list is rebuilt on every access, so it has three items in 2D mode and four when
        /// Is3DCalc is true.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonTitle_ReMeasure, PopupMenuItem.Remeasure, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref list);
                if (TransCoordData.Is3DCalc)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.UtilityTransCoord_H_Enable, PopupMenuItem.ChangeHConvert, ref list);
                }
                return list;
            }
        }

        /// <summary>
        /// メニューを開いた行を記憶する
        /// </summary>
        public void SetIndex(int index)
        {
            Index = index;
        }

        /// <summary>
        /// 変換パラメータと各点の残差を計算する
        /// </summary>
        /// <param name="message">計算できないときにメッセージを出すか</param>
        /// <returns>true:計算できた</returns>
        public bool DoCalc(bool message)
        {
            // The result is stored so that ReinitializeListView shows parameters only after a
            // successful calculation.
            IsCalc = CalcMain(TransCoordData);
            if (!IsCalc && message)
            {
                // In 3D mode a different warning resource is shown than in 2D mode.
                MesBox.ShowWarning(TransCoordData.Is3DCalc ? Properties.Resources.UtilityTransCoord_ErrorMesNoZ : Properties.Resources.UtilityTransCoord_ErrorMes);
            }
            return IsCalc;
        }

        /// <summary>
        /// 変換パラメータを求め、使用する点の変換後の観測座標と既知座標の差（水平・高さ）を残差に入れる
        /// </summary>
        internal static bool CalcMain(TransCoordData data)
        {
            // The residual loop below runs even when this fails, so every point still has its
            // residuals reset to NaN.
            bool result = data.SetCalcParameter();
            TransCoord trans = TransCoord.GetInstance();
            foreach (TransCoord.KnownCoord item in data.CoordList)
            {
                // Residuals are cleared first so skipped points never keep old values;
                // ToViewObject hides NaN residuals.
                item.SDDiff = double.NaN;
                item.HDiff = double.NaN;
                // A point is skipped if the parameters failed, if it is unchecked, or if either
                // its known or observed side lacks plane coordinates.
                if (!result || !item.Checked || !item.Obs.IsExist2D() || !item.Kwn.IsExist2D())
                {
                    continue;
                }
                Coordinate obs = item.Obs.Coordinate;
                // calc holds the transformed N, E and Z at indexes 0, 1 and 2.
                double[] calc = trans.CalcCoordHelmert(obs.N, obs.E, obs.Z);
                if (item.Use != TransCoord.UseList.H_Error_Only)
                {
                    // This is the plane distance between the known and transformed points. For
                    // example, known (100.000, 200.000) and calc (100.003, 199.996) give
                    // sqrt(0.000009 + 0.000016) = 0.005 m.
                    item.SDDiff = Math.Sqrt(Math.Pow(item.Kwn.Coordinate.N - calc[0], 2) + Math.Pow(item.Kwn.Coordinate.E - calc[1], 2));
                }
                // The height residual is the known Z minus the transformed Z. It is computed only
                // in 3D mode, only for points not marked SD_Error_Only, and only when both sides
                // have Z.
                if (data.Is3DCalc && item.Use != TransCoord.UseList.SD_Error_Only && item.Kwn.IsExist3D() && item.Obs.IsExist3D())
                {
                    item.HDiff = item.Kwn.Coordinate.Z - calc[2];
                }
            }
            // Plane parameters can succeed while the height offset stays NaN, so 3D mode must fail
            // separately.
            if (data.Is3DCalc && result && double.IsNaN(trans.OffsetZ))
            {
                // 高さに使える点が無いと3次元の変換はできません。
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 変換パラメータを決めて記録する
        /// </summary>
        /// <returns>true:設定した</returns>
        public Task<bool> DoWork()
        {
            // DoCalc(true) warns the user on failure, and nothing is saved in that case.
            if (!DoCalc(true))
            {
                return Task.FromResult(false);
            }
            // The data is marked as done before it is written to the database, and the parameters
            // are set again afterwards.
            TransCoordData.IsSettingDone = true;
            TransCoordData.InsetToDB(DataCenter, false);
            TransCoordData.SetCalcParameter();
            // 座標が変わるので、地図は全体表示し直します。
            DataCenter.IsZoomExtendReqest = true;
            return Task.FromResult(true);
        }

        /// <summary>
        /// 行の点の使用・不使用を切り替える
        /// </summary>
        public bool ChangeCheckedState(ViewObject item)
        {
            // point is null when the row or its data is missing or is not a KnownCoord; the list
            // is then left unchanged.
            TransCoord.KnownCoord point = item?.SelectItemData?.Data as TransCoord.KnownCoord;
            if (point == null)
            {
                return false;
            }
            // Toggling the point changes the set used for the parameters, so everything is
            // recalculated before the rebuild.
            point.Checked = !point.Checked;
            DoCalc(false);
            return ReinitializeListView();
        }

        /// <summary>
        /// 行の点を確認のうえ一覧から外す
        /// </summary>
        public async Task<bool> Delete(ViewObject item)
        {
            TransCoord.KnownCoord point = item?.SelectItemData?.Data as TransCoord.KnownCoord;
            // Deleting needs the user's confirmation; cancelling returns false and leaves the list
            // unchanged.
            if (point == null ||
                !await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, point.Kwn.PointName)))
            {
                return false;
            }
            // The point is removed only from the in-memory list; DoWork is what writes to the
            // database.
            TransCoordData.CoordList.Remove(point);
            DoCalc(false);
            return ReinitializeListView();
        }

        /// <summary>
        /// 行の点の使い方（水平と高さ・水平のみ・高さのみ）を順に切り替える
        /// </summary>
        public bool HConvert(ViewObject item)
        {
            TransCoord.KnownCoord point = item?.SelectItemData?.Data as TransCoord.KnownCoord;
            if (point == null)
            {
                return false;
            }
            // The use cycles SD_H_Error → SD_Error_Only → H_Error_Only → SD_H_Error; any other
            // value restarts the cycle at SD_H_Error.
            switch (point.Use)
            {
                case TransCoord.UseList.SD_H_Error:
                    point.Use = TransCoord.UseList.SD_Error_Only;
                    break;
                case TransCoord.UseList.SD_Error_Only:
                    point.Use = TransCoord.UseList.H_Error_Only;
                    break;
                default:
                    point.Use = TransCoord.UseList.SD_H_Error;
                    break;
            }
            DoCalc(false);
            return ReinitializeListView();
        }

        /// <summary>
        /// 上部に変換パラメータ、一覧に既知点を並べ直す
        /// </summary>
        public virtual bool ReinitializeListView()
        {
            ViewListTop.Clear();
            TransCoord trans = TransCoord.GetInstance();
            // The scale is shown with 8 decimals, the rotation as an Angle, and the offsets as
            // Distances. dZ is appended only when OffsetZ is not NaN.
            string info = IsCalc
                ? string.Format("S={0:0.00000000} R={1} dN={2} dE={3}{4}", trans.Scale, (Angle)trans.Rotation,
                    AppResources.ToString((Distance)trans.OffsetN), AppResources.ToString((Distance)trans.OffsetE),
                    double.IsNaN(trans.OffsetZ) ? string.Empty : " dZ=" + AppResources.ToString((Distance)trans.OffsetZ))
                : Properties.Resources.UtilityTransCoord_NoneSetting;
            var viewInfo = new ViewDetail();
            viewInfo.TextMain = Properties.Resources.UtilityTransCoord_ConvertParameter;
            viewInfo.TextData = info;
            viewInfo.ViewControlSize = ViewControlSize.Small;
            ViewListTop.Add(viewInfo);

            ViewList.Clear();
            var title = new ViewDetail();
            title.TextMain = Properties.Resources.UtilityTransCoord_KnownPointList;
            title.BackColor = Color.LightGray;
            title.ViewControlSize = ViewControlSize.Small;
            ViewList.Add(title);
            // The tolerances are read once per rebuild and shared by every row.
            var prm = new TransCoordPrmIO();
            prm.Read();
            var resources = new CoordinateResources();
            foreach (TransCoord.KnownCoord point in TransCoordData.CoordList)
            {
                ViewList.Add(ToViewObject(point, prm, resources));
            }
            return true;
        }

        private static ViewObject ToViewObject(TransCoord.KnownCoord point, TransCoordPrmIO prm, CoordinateResources resources)
        {
            var vo = new ViewObject();
            vo.ViewControlType = ViewControlType.ListView;
            vo.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            // The row's data is the KnownCoord itself, which the row actions read back through
            // SelectItemData.Data.
            vo.SelectItemData = new SelectItemData(point, point.Kwn.PointName);
            vo.TextMain = point.Kwn.PointName;
            string text = ListTool.GetStringCoordinate(point.Kwn.Coordinate, resources);
            // Residual lines are added only for values that CalcMain actually computed.
            if (!double.IsNaN(point.SDDiff))
            {
                text += string.Format("\r\n{0}:{1}", Properties.Resources.UtilityTransCoord_SDDiff, AppResources.ToString((Distance)point.SDDiff));
            }
            if (!double.IsNaN(point.HDiff))
            {
                text += string.Format("\r\n{0}:{1}", Properties.Resources.UtilityTransCoord_HDiff, AppResources.ToString((Distance)point.HDiff));
            }
            vo.TextSub = text;
            vo.Image = AppResources.GetImage(point.Checked ? DrawableType.CheckOn : DrawableType.CheckOff);
            // 許容値（mm）を超える残差は色を変えます。
            if (point.Checked &&
                ((prm.SDDiff > 0 && !double.IsNaN(point.SDDiff) && Math.Abs(point.SDDiff * 1000.0) > prm.SDDiff) ||
                 (prm.HDiff > 0 && !double.IsNaN(point.HDiff) && Math.Abs(point.HDiff * 1000.0) > prm.HDiff)))
            {
                vo.BackColor = Color.LightPink;
            }
            return vo;
        }
    }
}
