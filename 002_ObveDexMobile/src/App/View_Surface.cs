/*
 * Builds the list of selectable measurement entries for the file selection view from the database.
 * The constructor loads the DbSurfaces and DbSurface lists, groups each DbSurface under the
 * DbSurfaces with the same SurfacesID, skips entries with no measured points, and adds each
 * remaining one to StackList with a combined display name. The surface currently in use is placed
 * at the front and the first item is selected.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測定ファイル選択画面
    /// </summary>
    public class View_Surface : ViewObject
    {
        #region メンバー

        /// <summary>
        /// 測定ファイルリスト
        /// </summary>
        private List<DbSurfaces> _ListSurfaces;

        /// <summary>
        /// 測定名リスト
        /// </summary>
        private List<DbSurface> _ListSurface;

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="datacenter">データセンター</param>
        public View_Surface(DataCenter datacenter)
        {
            // A null datacenter leaves dBConnection null, so both lists stay null and only the
            // view type is set below; this is also what keeps datacenter non-null where its
            // SurfaceData is read.
            DBConnection dBConnection = datacenter?.DBConnection;

            if (null != dBConnection)
            {
                _ListSurfaces = DbSurfaces.GetSurfacesListFromDB(dBConnection);
                if (null != _ListSurfaces)
                {
                    // Reversing both lists makes the view go through the records in the opposite
                    // order to the one the database query returns.
                    _ListSurfaces.Reverse();
                }

                _ListSurface = DbSurface.GetSurfaceListFromDB(dBConnection);
                if (null != _ListSurface)
                {
                    _ListSurface.Reverse();
                }
            }

            if (_ListSurfaces != null && _ListSurface != null)
            {
                int currentSurfaceID = datacenter.SurfaceData.SurfaceID;
                SelectItemData currentData = null;

                foreach (DbSurfaces surfacesItem in _ListSurfaces)
                {
                    List<DbSurface> findItemList = _ListSurface.FindAll((DbSurface input) => { return input.SurfacesID == surfacesItem.SurfacesID; });
                    if (findItemList == null)
                    {
                        continue;
                    }

                    foreach (DbSurface findItem in findItemList)
                    {
                        // カウント数が0の時は無視する
                        if (SurfaceMeasurePntControl.CountDB_SurfaceMeasurePnt(dBConnection, findItem.SurfaceID) <= 0)
                        {
                            continue;
                        }

                        // ファイル名に測定名の追加を行う
                        string ChangeName = SurfaceSelectView.GetSurfaceName(surfacesItem.Name, findItem.Name);

                        // Only the first entry with the current SurfaceID is held back; for
                        // example with current ID 5 and entries 3, 5, 7, StackList gets 3 and 7,
                        // then 5 is inserted at index 0 below.
                        if (findItem.SurfaceID == currentSurfaceID && currentData == null)
                        {
                            // 使用中の測定は先頭に表示させる
                            currentData = GetSelectItemData(findItem, ChangeName);
                        }
                        else
                        {
                            StackList.Add(GetSelectItemData(findItem, ChangeName));
                        }
                    }
                }

                if (currentData != null)
                {
                    StackList.Insert(0, currentData);
                }

                // Index 0 is chosen only when at least one entry survived the filter, so an empty
                // list leaves SelectIndex untouched.
                if (StackList.Count > 0)
                {
                    SelectIndex = 0;
                    SelectFirstStackList();
                }
            }
            // The view type is set to Select in every case, including when no list could be
            // loaded.
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// 表示アイテム取得関数
        /// </summary>
        /// <param name="dbSurface">DBSurface情報</param>
        /// <param name="name">測定ファイル名表示名</param>
        /// <returns>表示アイテム</returns>
        private static SelectItemData GetSelectItemData(DbSurface dbSurface, string name)
        {
            return new SelectItemData(dbSurface, name);
        }

        /// <summary>
        /// メソッドオーバーライド
        /// 選択アイテムの表示名取得
        /// </summary>
        /// <returns>選択アイテムの表示名</returns>
        public override string ToString()
        {
            return SelectItemData.Text;
        }
        #endregion
    }
}
