/*
 * Lists the measured points of one surface. LoadDB reads the points for a surface ID into
 * DbSurfaceMeasurePnt, and ReinitializeListView rebuilds ViewList from them. Each point becomes
 * one row showing its theoretical, measured and difference heights, with an icon chosen from the
 * difference against tolerances read from SurfacePrmIO. DeleteData asks for confirmation, removes
 * the point from the database, then reloads and rebuilds the list so the rows match the stored
 * data.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

using System.Collections.Generic;
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// [View]三次元データ編集
    /// </summary>
    public class DataEditSurfaceCoordListView : BaseView
    {
        // コンストラクタ
        public DataEditSurfaceCoordListView(DataCenter dataCenter)
        {
            // With this constructor SurfaceID stays 0 until assigned, and no database read happens
            // yet.
            Initialize(dataCenter);
        }

        // コンストラクタ
        public DataEditSurfaceCoordListView(DataCenter dataCenter, int surfaceID)
        {
            Initialize(dataCenter);
            // SurfaceID is stored so that a later OnInitialzeView reloads the same surface.
            SurfaceID = surfaceID;

            LoadDB(surfaceID);
        }

        // 初期設定
        private void Initialize(DataCenter dataCenter)
        {
            DataCenter = dataCenter;

            // リスト初期化
            ViewList = new List<BaseViewObject>();

            LayoutType = LayoutType.Normal;
        }

        DataCenter DataCenter { get; set; }

        /// <summary>
        /// 計測点リスト
        /// </summary>
        List<DbSurfaceMeasurePnt> DbSurfaceMeasurePnt { get; set; }

        // サーフェスID
        public int SurfaceID { get; set; }

        // 初期化
        public override void OnInitialzeView()
        {
            LoadDB(SurfaceID);
            ReinitializeListView();
        }

        /// <summary>
        /// DBをロード
        /// </summary>
        private void LoadDB(int surfaceID)
        {
            // 計測点の取得
            if (surfaceID != 0)
            {
                // A surface ID of 0 skips the query, so a list loaded earlier is kept as it was.
                DbSurfaceMeasurePnt = SurfaceMeasurePntControl.GetDB_SurfaceMeasurePnt(DataCenter, surfaceID);
            }

            // Replacing null with an empty list lets GetViewList succeed with zero rows instead of
            // returning false.
            if (DbSurfaceMeasurePnt == null)
            {
                DbSurfaceMeasurePnt = new List<DbSurfaceMeasurePnt>();
            }
        }

        // リスト再表示
        public bool ReinitializeListView()
        {
            // Without a DataCenter the list is neither cleared nor rebuilt, and false is returned.
            if (DataCenter != null)
            {
                // リストクリア
                if (ViewList != null)
                {
                    ViewList.Clear();
                }

                // 表示対象リスト生成
                List<BaseViewObject> bufferViewList = new List<BaseViewObject>();
                if (GetViewList(ref bufferViewList))
                {
                    // Rows are generated into a separate buffer first, so ViewList only receives
                    // them once generation has succeeded.
                    ViewList.AddRange(bufferViewList);

                    return true;
                }
            }

            return false;
        }

        // DB取得してリスト選択肢を生成
        private bool GetViewList(ref List<BaseViewObject> viewList)
        {
            if (viewList != null)
            {
                if (DbSurfaceMeasurePnt != null)
                {
                    // Tolerances are read once per rebuild and shared by every row's icon choice.
                    SurfacePrmIO prm = new SurfacePrmIO();
                    prm.Read();

                    foreach (DbSurfaceMeasurePnt work in DbSurfaceMeasurePnt)
                    {
                        // Inserting at index 0 reverses the database order, so points returned as
                        // A, B, C are shown as C, B, A.
                        viewList.Insert(0, DbSurfaceMeasurePntToViewObject(work, prm));
                    }
                    return true;
                }
            }

            return false;
        }

        // 定義情報からオブジェクト生成
        static ViewObject DbSurfaceMeasurePntToViewObject(DbSurfaceMeasurePnt item, SurfacePrmIO prm)
        {
            ViewObject viewObject = null;
            if (item != null)
            {
                // A height equal to Distance.DataEmpty is shown as "----" instead of a formatted
                // distance; the difference and measured height below follow the same rule.
                string heightTemp = item.HeightTheory != Distance.DataEmpty
                    ? AppResources.ToString(new Distance(item.HeightTheory))
                    : "----";

                string diffTemp = item.HeightDiff != Distance.DataEmpty
                    ? AppResources.ToString(new Distance(item.HeightDiff))
                    : "----";

                string heightMeasured = item.HeightMeasured != Distance.DataEmpty
                    ? AppResources.ToString(new Distance(item.HeightMeasured))
                    : "----";

                viewObject = new ViewObject();
                // The row carries the database record itself as its data.
                viewObject.SetData(item, string.Empty);
                viewObject.TextMain = item.PointCtrl.PointName;
                viewObject.TextSub = Resources.SurveySurface_HeightTheory + " : " + heightTemp + " , "
                                    + Resources.SurveySurface_HeightMeasured + " : " + heightMeasured + " , "
                                    + Resources.SurveySurface_HeightDiff + " : " + diffTemp;
                viewObject.ViewControlType = ViewControlType.ListView;

                // The icon reflects where the height difference lies relative to ToleranceMin and
                // ToleranceMax.
                SurfaceNavType navType = SurfaceMeasureData.GetNavType(item.HeightDiff, prm.ToleranceMin, prm.ToleranceMax);
                viewObject.Image = AppResources.GetImage(SurfaceMeasureData.GetIcon(navType));

                viewObject.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            }

            // A null record yields a null row, which GetViewList inserts as it is.
            return viewObject;
        }

        // データ削除
        public async System.Threading.Tasks.Task<bool?> DeleteData(DbSurfaceMeasurePnt dbSurfaceMeasurePnt)
        {
            // Only a confirmed deletion returns true and leads to reloading; a declined prompt or
            // missing input returns false with the list unchanged.
            bool? ret = await DeleteDataModule(DataCenter, dbSurfaceMeasurePnt);

            // 正しく処理できた？
            if (ret == true)
            {
                // DB再取得
                LoadDB(SurfaceID);

                // アイテムの再描画
                ret = ReinitializeListView();
            }

            // エラー
            return ret;
        }

        // データ削除モジュール
        static async System.Threading.Tasks.Task<bool?> DeleteDataModule(DataCenter dataCenter, DbSurfaceMeasurePnt dbSurfaceMeasurePnt)
        {
            if (dataCenter != null)
            {
                if (dbSurfaceMeasurePnt != null)
                {
                    // The confirmation text includes the point name, and the deletion runs only
                    // when the user answers yes.
                    if(await MesBox.ShowQuestionAsync(string.Format(Resources.CommonMessage_DeleteData, dbSurfaceMeasurePnt.PointCtrl.PointName)))
                    {
                        return DeleteDataMain(dataCenter, dbSurfaceMeasurePnt);
                    }
                }
            }

            // エラー
            return false;
        }

        // データ削除メイン処理
        static bool DeleteDataMain(DataCenter dataCenter, DbSurfaceMeasurePnt dbSurfaceMeasurePnt)
        {
            if (dataCenter != null)
            {
                if (dbSurfaceMeasurePnt != null)
                {
                    // The record is removed by its SurfaceMeasurePntID, and true is returned once
                    // the delete call completes.
                    SurfaceMeasurePntControl.DeleteDB_BySurfaceMeasurePnt(dataCenter, dbSurfaceMeasurePnt.SurfaceMeasurePntID);

                    return true;
                }
            }

            // エラー
            return false;
        }

        // オプションメニュー
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> ret = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Resources.CommonCaption_Settings, OptionMenuItem.Settings, ref ret);

                return ret;
            }
        }
        /// <summary>
        /// SurveySetting has the same value as Settings, so either name matches the one menu entry
        /// added above.
        /// </summary>
        public enum OptionMenuItem
        {
            Settings,
            SurveySetting = Settings,
        }

        // ポップアップメニューリスト
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> ret = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref ret);
                SelectItemData.AddMenuItem(Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref ret);

                return ret;
            }
        }
        /// <summary>
        /// The values correspond, in order, to the Detail and Delete entries added to the popup
        /// menu.
        /// </summary>
        public enum PopupMenuItem
        {
            Detail,
            Delete,
        }
    }
}
