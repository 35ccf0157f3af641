/*
 * Provides static lookups for cross sections. They cover the build form templates of a road's
 * section sets, a composed point of a section placed at a coordinate, and the element point at a
 * cumulative distance.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面の検索
    /// </summary>
    public static class XSectionControl
    {
        /// <summary>
        /// 道路の横断面タイプ(形状テンプレート)を取得する
        /// </summary>
        /// <returns>横断面セットのテンプレート (ないときnull)</returns>
        public static List<XSectType> GetXSectTypeListByRoad(DataCenter dataCenter, int horizontalID)
        {
            // Null, not an empty list, is the answer for a missing DB and for a DB without section
            // sets.
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return null;
            }
            List<DbXSections> xSectionsList = DbXSections.GetXSectionsListFromDB(dataCenter.DBConnection);
            if (xSectionsList == null)
            {
                return null;
            }
            // result stays null until a set with templates is found, so a road whose sets have no
            // templates also gives null.
            List<XSectType> result = null;
            // 道路(平面線形)のIDは線形のIDと同じ
            foreach (DbXSections xSections in xSectionsList.FindAll(input => input.AlignmentID == horizontalID))
            {
                // Templates are appended set by set in TemplateID order; equal TemplateIDs from
                // different sets are not merged.
                var templates = Tables.TblBuildFormTemplate.SearchDB(dataCenter.DBConnection, SqlHelper.MakeID("XSectionsID", xSections.XSectionsID), "TemplateID ASC");
                if (templates == null)
                {
                    continue;
                }
                if (result == null)
                {
                    result = new List<XSectType>();
                }
                foreach (var tbl in templates)
                {
                    // Each row is looked up again by TemplateID; if that lookup finds nothing,
                    // XSectType(null) yields an empty template with ID 0.
                    result.Add(new XSectType(DbBuildFormTemplate.SearchDB(dataCenter.DBConnection, tbl.TemplateID)));
                }
            }
            return result;
        }

        /// <summary>
        /// 横断面の構成点を座標付きで取得する
        /// </summary>
        /// <remarks>
        /// The point of the section itself; a point of the DB that the section does not hold (a
        /// form of the other part of a changing section) is placed on the section line by its
        /// offset. Null when there is no such point.
        /// </remarks>
        public static ComposedPoint GetComposedPointWithCoordinate(DataCenter dataCenter, XSection xSection, int composedPntID)
        {
            if (dataCenter == null || xSection == null)
            {
                return null;
            }
            // Points the section already holds got their coordinates in CalcXSection, so they are
            // returned unchanged.
            if (xSection.ComposedPoints != null)
            {
                ComposedPoint found = xSection.ComposedPoints.Find(input => input.ComposedPntID == composedPntID);
                if (found != null)
                {
                    return found;
                }
            }
            DbComposedPnt dbComposedPnt = DbComposedPnt.SearchDB(dataCenter.DBConnection, composedPntID);
            // Without a 2D centre, the section line cannot be placed, so no coordinate can be
            // computed.
            if (dbComposedPnt == null || !xSection.CenterCoordinate.IsExist2D())
            {
                return null;
            }
            ComposedPoint point = new ComposedPoint(dbComposedPnt);
            // Example: with direction 0 (north as the right-hand side) and CLLength -3, the point
            // lands 3 m south of the centre with E unchanged, at the point's own Height.
            point.Coordinate = XSectionControlEx.CalcCoordinate(xSection.CenterCoordinate, xSection.DirectionAzimuth, point.CLLength, point.Height);
            return point;
        }

        /// <summary>
        /// 累加距離の要素点を探す (ないときnull)
        /// </summary>
        public static CoordinateControlList.ElementPnt FindXSectionName(Distance cumulativeDist, List<CoordinateControlList.ElementPnt> listEMDist)
        {
            if (listEMDist == null)
            {
                return null;
            }
            // Distances are matched through RoundCalc.Compare rather than exact equality, and the
            // first element point that compares equal is returned.
            return listEMDist.Find(input => RoundCalc.Compare(input.CumulativDist, cumulativeDist) == 0);
        }
    }
}
