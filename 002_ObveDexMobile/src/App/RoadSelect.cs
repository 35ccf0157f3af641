/*
 * Makes an alignment the selected road by loading into DataCenter its first vertical alignment
 * with its PVI points, the brakes of the horizontal alignment, and a cross-section group. If the
 * alignment has no group, one is created and saved to the database. It then re-initialises the
 * road coordinates and clears the previous road's drawing. Drawing the new centre line and
 * stations is a separate step, done by SetupCadRoadData.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路の選択：選んだ路線の平面線形・縦断線形・ブレーキ・横断を DataCenter に読み込みます。
    /// </summary>
    public static class RoadSelect
    {
        /// <summary>
        /// 路線を選択中の道路にします（縦断線形・横断は路線の最初のもの。縦断線形が無ければ空、横断が無ければ作ります）。
        /// </summary>
        /// <returns>成功の場合：true / 失敗の場合：false</returns>
        public static bool SetSelectRoad(ref DataCenter dataCenter, DbAlignment alignment, DbHorizontal horizontal, XSectType xsectType)
        {
            // Returns false before anything is assigned, so a rejected call leaves the previous
            // road selected.
            if (dataCenter == null || dataCenter.DBConnection == null || alignment == null || horizontal == null)
            {
                return false;
            }
            DBConnection db = dataCenter.DBConnection;
            dataCenter.Horizontal = horizontal;

            List<DbVertical> verticals = DbVertical.GetVerticalListFromDB(db, alignment.AlignmentID);
            // With no vertical alignment this is an empty DbVertical whose VerticalID is 0, and
            // the PVI lookup and the new group both test for that 0.
            dataCenter.Vertical = Util.Find(verticals, 0) ?? new DbVertical();
            List<DbPVIPnt> pviList = null;
            if (dataCenter.Vertical.VerticalID != 0)
            {
                pviList = DbPVIPnt.GetPVIPntListFromDB(db, dataCenter.Vertical.VerticalID);
            }
            // Null results become empty lists, so later code can iterate without null checks.
            dataCenter.PVIPntList = pviList ?? new List<DbPVIPnt>();
            dataCenter.BrakeList = DbBrake.GetBrakeListFromDB(db, horizontal.HorizontalID) ?? new List<DbBrake>();

            // 横断は同じ縦断線形のものを優先する
            DbXSections dbXSections = null;
            List<DbXSections> xSectionsList = DbXSections.GetXSectionsListFromDB(db);
            if (xSectionsList != null)
            {
                int verticalID = dataCenter.Vertical.VerticalID;
                List<DbXSections> ofAlignment = xSectionsList.FindAll(x => x.AlignmentID == alignment.AlignmentID);
                // A group tied to the selected vertical alignment is preferred; otherwise the
                // alignment's first group is used. For example, with groups for verticals 5 and 7,
                // vertical 7 picks the second group and vertical 9 picks the first.
                dbXSections = ofAlignment.Find(x => x.VerticalID.HasValue && x.VerticalID.Value == verticalID)
                              ?? Util.Find(ofAlignment, 0);
            }
            if (dbXSections == null)
            {
                // 横断の無い路線（プログラムで作った路線など）には、取り込みと同じく路線（と縦断線形）の横断のまとまりを作る
                dbXSections = new DbXSections();
                dbXSections.AlignmentID = alignment.AlignmentID;
                dbXSections.VerticalID = (dataCenter.Vertical.VerticalID != 0) ? dataCenter.Vertical.VerticalID : (int?)null;
                // The group is written at once, so selecting a road that has no cross-sections
                // changes the database.
                dbXSections.AddToDB(db);
            }
            dataCenter.XSections = new XSections(dbXSections);
            // A group with no AlignmentValid value counts as valid.
            dataCenter.AlignmentValid = dbXSections.AlignmentValid ?? true;
            dataCenter.XSectType = xsectType ?? new XSectType();

            if (dataCenter.CoordinateControlList != null)
            {
                dataCenter.CoordinateControlList.InitialRoadCoordinate(db, horizontal);
            }
            if (dataCenter.RoadCadControl != null)
            {
                // 前の道路の図形は捨てる
                dataCenter.RoadCadControl.ClearRoadData(dataCenter);
            }
            return true;
        }

        /// <summary>
        /// 選択中の道路の中心線と測点を地図に描きます。
        /// </summary>
        public static void SetupCadRoadData(DataCenter dataCenter)
        {
            if (dataCenter == null || dataCenter.RoadCadControl == null)
            {
                return;
            }
            // The map is cleared even when no horizontal alignment is selected, so in that case
            // the call only empties the road drawing.
            dataCenter.RoadCadControl.ClearRoadData(dataCenter);
            if (dataCenter.Horizontal != null && dataCenter.Horizontal.HorizontalID != 0)
            {
                dataCenter.RoadCadControl.DrawCenterLine(dataCenter);
                dataCenter.RoadCadControl.DrawStation(dataCenter);
            }
        }
    }
}
