/*
 * Builds a cross section's composed points from an offset and a height above its centre point,
 * keeps them in offset order in the section's list, and stores the section in one transaction.
 * CreatePoint reads the centre height when it is called, so points made before a centre with a
 * height exists are based on 0. SetPoint only edits the list in memory. Save creates the section
 * and build-form rows if they are needed, then replaces that form's stored points with the list.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面の入力：構成点の作成・並べ替えと、横断面（横断・形状・構成点）の格納
    /// </summary>
    internal static class XSectionInputTool
    {
        /// <summary>
        /// 中心の構成点の高さ（中心が無いときは 0）
        /// </summary>
        internal static double GetCenterHeight(XSection xSection)
        {
            // The first point typed as Center is used; a null section or list, or a centre without
            // a height, gives 0.
            ComposedPoint center = (xSection != null && xSection.ComposedPoints != null)
                ? xSection.ComposedPoints.Find(p => p.LocationType == LocationType.Center) : null;
            return (center != null && center.Height.HasValue) ? (double)center.Height : 0.0;
        }

        /// <summary>
        /// 中心からの幅（右が正）と中心からの比高の構成点。平面座標は中心座標と横断の方向角から求めます。
        /// </summary>
        internal static ComposedPoint CreatePoint(XSection xSection, Distance clLength, Distance relativeHeight, string code)
        {
            var point = new ComposedPoint();
            point.CLLength = clLength;
            point.Height = (Distance)(GetCenterHeight(xSection) + (double)relativeHeight);
            point.Code = code ?? string.Empty;
            double cl = clLength;
            // Offsets within 0.0005 of zero count as the centre: 0.0004 gives Center, -0.3 gives
            // Left and 0.3 gives Right.
            point.LocationType = (Math.Abs(cl) < 0.0005) ? LocationType.Center : (cl < 0.0 ? LocationType.Left : LocationType.Right);
            // Without a 2D centre coordinate or an azimuth, the new point keeps the coordinate its
            // constructor gave it.
            if (xSection != null && xSection.CenterCoordinate.IsExist2D() && xSection.DirectionAzimuth.HasValue)
            {
                // 横断方向（進行方向の右向き）へ幅だけ離れた位置
                double right = (double)xSection.DirectionAzimuth;
                // The azimuth is in radians: with N 100, E 200, azimuth π/2 and offset 2, the
                // point lands at N 100, E 202, and a negative offset goes the other way.
                point.Coordinate = new Coordinate(xSection.CenterCoordinate.N + cl * Math.Cos(right),
                                                  xSection.CenterCoordinate.E + cl * Math.Sin(right), point.Height);
            }
            return point;
        }

        /// <summary>
        /// 構成点を、編集（index の点を置き換え）・挿入（index の前）・追加（幅の順の位置）します。
        /// </summary>
        internal static void SetPoint(XSection xSection, ComposedPoint point, int index, bool isEdit)
        {
            if (xSection.ComposedPoints == null)
            {
                xSection.ComposedPoints = new List<ComposedPoint>();
            }
            List<ComposedPoint> list = xSection.ComposedPoints;
            if (index >= 0 && index < list.Count)
            {
                if (isEdit)
                {
                    list[index] = point;
                }
                else
                {
                    list.Insert(index, point);
                }
                return;
            }
            // The point goes after the last point whose offset is not greater: offsets -3, 0, 2
            // plus a new 1 give -3, 0, 1, 2. An equal offset goes after the existing one, and an
            // offset below all of them gives -1 and so index 0.
            int after = list.FindLastIndex(p => (double)p.CLLength <= (double)point.CLLength);
            list.Insert(after + 1, point);
        }

        /// <summary>
        /// 新しい形状の工種：路線の横断にある形状の工種（無ければ、取り込みで工種の無い形状と同じ掘削工を作ります）
        /// </summary>
        private static int GetXSectTypeID(DataCenter dataCenter)
        {
            // This looks in every build form of the whole set, not just this section's, so new
            // forms share the type already in use.
            DbBuildForm existing = Util.Find(DbBuildForm.GetBuildFormAllListFromDB(dataCenter.DBConnection, dataCenter.XSections.XSectionsID), 0);
            if (existing != null)
            {
                return existing.XSectTypeID;
            }
            // This row is added inside Save's transaction, so a failed save rolls it back as well.
            var xSectType = new DbXSectType();
            xSectType.Name = "掘削工";
            xSectType.AddToDB(dataCenter.DBConnection);
            return xSectType.XSectTypeID;
        }

        /// <summary>
        /// 横断面を格納します。横断・形状が無ければ作り、形状の構成点は入れ替えます。
        /// </summary>
        internal static bool Save(DataCenter dataCenter, XSection xSection)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || xSection == null || dataCenter.XSections == null)
            {
                return false;
            }
            DBConnection db = dataCenter.DBConnection;
            try
            {
                db.BeginTransaction();
                // An ID of 0 marks a section that is not stored yet; the new ID is written back so
                // later saves do not add another row.
                if (xSection.XSectionID == 0)
                {
                    var dbXSection = new DbXSection();
                    dbXSection.XSectionsID = dataCenter.XSections.XSectionsID;
                    dbXSection.XSectionName = xSection.Name;
                    dbXSection.CumulativeDist = xSection.CumulativDist;
                    dbXSection.AddToDB(db);
                    xSection.XSectionID = dbXSection.XSectionID;
                }
                DbBuildForm buildForm = Util.Find(xSection.BuildForm, 0);
                if (buildForm == null)
                {
                    buildForm = new DbBuildForm();
                    buildForm.XSectionID = xSection.XSectionID;
                    buildForm.Name = xSection.Name;
                    buildForm.XSectTypeID = GetXSectTypeID(dataCenter);
                    buildForm.AddToDB(db);
                    xSection.BuildForm = new List<DbBuildForm> { buildForm };
                }
                // Deleting and then re-adding makes the stored points match the list; a null list
                // leaves the form with no points.
                DBManager.Tables.TblComposedPnt.DeleteFromDB(db, SqlHelper.MakeID("BuildFormID", buildForm.BuildFormID));
                foreach (ComposedPoint point in xSection.ComposedPoints ?? new List<ComposedPoint>())
                {
                    var pnt = new DbComposedPnt();
                    pnt.BuildFormID = buildForm.BuildFormID;
                    pnt.CPCode = point.Code ?? string.Empty;
                    pnt.LocationType = point.LocationType;
                    pnt.CLOffset = point.CLLength;
                    pnt.H = point.Height;
                    pnt.AddToDB(db);
                }
                db.CommitTransaction();
                return true;
            }
            catch
            {
                // Any failure undoes every row written by this call, and the exception is passed
                // on.
                db.RollBackTransaction();
                throw;
            }
        }
    }
}
