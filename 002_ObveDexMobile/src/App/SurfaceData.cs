/*
 * Loads a triangulated surface from the database and answers height queries against it. Setup
 * reads the surface's definition, points and faces, and keeps each face that has area in plan view
 * as a Tin in TinDatas. CalcZDiff calls GetCroxxPoint, which uses SearchTin to find the triangle
 * under a point and then intersects a vertical line with that triangle's plane. Surfaces, Surface
 * and TinDatas form the shared state: Setup fills them, Clear empties them, and Delte and Edit
 * keep them in step with database changes. A successful Setup must come before any search can
 * return a triangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    // TIN - Triangulated Irregular Network
    public class SurfaceData
    {
        /// <summary>
        /// Read-only view of one surface point. Coord and ID are read from the wrapped
        /// DbSurfacePnts on every access, so later changes to that record show through.
        /// </summary>
        public class TinItem
        {
            DbSurfacePnts _DbSurfacePnts;
            public TinItem(DbSurfacePnts dbSurfacePnts)
            {
                _DbSurfacePnts = dbSurfacePnts;
            }
            public ObveDex.Mobile.Common.Coordinate Coord
            {
                get { return _DbSurfacePnts.Coord; }
            }
            public int ID
            {
                get { return _DbSurfacePnts.ID; }
            }
        }
        /// <summary>
        /// One triangle of the surface. When useRect is true, the constructor also stores the
        /// plan-view bounding box of the three vertices, which IsInRect reads. When it is false,
        /// MaxN, MinN, MaxE and MinE stay 0.
        /// </summary>
        public class Tin
        {
            public Tin(DbSurfacePnts dbSurfacePnts1, DbSurfacePnts dbSurfacePnts2, DbSurfacePnts dbSurfacePnts3, bool useRect = true)
            {
                TinItem1 = new TinItem(dbSurfacePnts1);
                TinItem2 = new TinItem(dbSurfacePnts2);
                TinItem3 = new TinItem(dbSurfacePnts3);
                if (useRect)
                {
                    MaxN = Math.Max(Math.Max((double)TinItem1.Coord.N, (double)TinItem2.Coord.N), (double)TinItem3.Coord.N);
                    MinN = Math.Min(Math.Min((double)TinItem1.Coord.N, (double)TinItem2.Coord.N), (double)TinItem3.Coord.N);
                    MaxE = Math.Max(Math.Max((double)TinItem1.Coord.E, (double)TinItem2.Coord.E), (double)TinItem3.Coord.E);
                    MinE = Math.Min(Math.Min((double)TinItem1.Coord.E, (double)TinItem2.Coord.E), (double)TinItem3.Coord.E);
                }
            }
            public double MaxN { get; private set; }
            public double MinN { get; private set; }
            public double MaxE { get; private set; }
            public double MinE { get; private set; }
            public TinItem TinItem1 { get; private set; }
            public TinItem TinItem2 { get; private set; }
            public TinItem TinItem3 { get; private set; }
        }
        /// <summary>
        /// Chooses whether IsInTin first rejects points outside a triangle's stored bounding box.
        /// It is also passed to each Tin, so the box is built only when it will be used. When it is
        /// false, IsInTin rebuilds the box from the vertices where it needs one.
        /// </summary>
        bool UseRect { get; set; } = true;
        public SurfaceData()
        { }
        public SurfaceData(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
        }
        public DbSurfaces Surfaces
        {
            get; private set;
        }
        public DbSurface Surface
        {
            get; private set;
        }
        public List<Tin> TinDatas
        {
            get; private set;
        }
        /// <summary>
        /// 0 stands for "nothing loaded", both before Setup and after Clear; SurfaceID below
        /// follows the same rule.
        /// </summary>
        public int SurfacesID
        {
            get
            {
                if (Surfaces != null)
                {
                    return Surfaces.SurfacesID;
                }
                else
                {
                    return 0;
                }
            }
        }
        public int SurfaceID
        {
            get
            {
                if (Surface != null)
                {
                    return Surface.SurfaceID;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Needed by Setup's follow-up call, Delte and Edit. The parameterless constructor leaves
        /// it null, so Delte returns false and Edit does nothing until Setup or the other
        /// constructor stores one.
        /// </summary>
        private DataCenter DataCenter { get; set; }
        /// <summary>
        /// Returns an empty string, never null, both when nothing is loaded and when the stored
        /// name is null; SurfaceName behaves the same.
        /// </summary>
        public string SurfacesName
        {
            get
            {
                if (Surfaces != null)
                {
                    return Surfaces.Name ?? "";
                }
                else { return ""; };
            }
        }
        public string SurfaceName
        {
            get
            {
                if (Surface != null)
                {
                    return Surface.Name ?? "";
                }
                else
                { return ""; }
            }
        }

        /// <summary>
        /// Loads one surface into this object and returns true on success. It clears first, and
        /// every false return leaves nothing loaded. errReason keeps the common read-error text
        /// unless loading succeeds (it becomes empty) or the face count is over the limit. A null
        /// dataCenter, surfaces or surface returns false without storing any of them.
        /// </summary>
        public bool Setup(DataCenter dataCenter, DbSurfaces surfaces, DbSurface surface, out string errReason)
        {
            bool ret = false;
            errReason = Properties.Resources.SurveySurface_ReadError_Common;
            Clear();
            if (dataCenter != null && surfaces != null && surface != null)
            {
                DataCenter = dataCenter;
                Surface = surface;
                Surfaces = surfaces;
                // TinDataの作成　表面から、DBrefをもとにDbSurfaceDefinition取得。
                DbSurfaceDefinition d = Util.Find(DbSurfaceDefinition.SearchDbBySurfaceID(dataCenter.DBConnection, surface.SurfaceID));
                if (d != null)
                {
                    // 作成したDbSurfaceDefinitionをもとにDbSurfacePntsとDbSurfaceFacesを検索。
                    List<DbSurfacePnts> dbSurfacePntsList = DbSurfacePnts.SearchDbByDefinitionID(dataCenter.DBConnection, d.DefinitionID);
                    // Points are indexed by ID so each face can fetch its three vertices directly.
                    // Dictionary.Add throws if two points share an ID. Every vertex ID a face
                    // names must also be present, because the indexer below throws
                    // KeyNotFoundException for a missing key.
                    Dictionary<int, DbSurfacePnts> dbSurfacePntsDic = new Dictionary<int, DbSurfacePnts>();
                    foreach (DbSurfacePnts dbSurfacePnts in dbSurfacePntsList)
                    {
                        dbSurfacePntsDic.Add(dbSurfacePnts.ID, dbSurfacePnts);
                    }
                    List<DbSurfaceFaces> dbSurfaceFacesList = DbSurfaceFaces.SearchDbByDefinitionID(dataCenter.DBConnection, d.DefinitionID);

                    if (dbSurfacePntsList != null && dbSurfaceFacesList != null)
                    {
                        // The allowed face count comes from SurfacePrmIO after Read. A surface
                        // with more faces than ReadableTinNumber is rejected whole, not cut down.
                        SurfacePrmIO io = new SurfacePrmIO();
                        io.Read();
                        if (dbSurfaceFacesList.Count <= io.ReadableTinNumber)
                        {
                            foreach (DbSurfaceFaces dbSurfaceFaces in dbSurfaceFacesList)
                            {
                                DbSurfacePnts dbSurfacePnts1 = dbSurfacePntsDic[dbSurfaceFaces.Coord1ID];
                                DbSurfacePnts dbSurfacePnts2 = dbSurfacePntsDic[dbSurfaceFaces.Coord2ID];
                                DbSurfacePnts dbSurfacePnts3 = dbSurfacePntsDic[dbSurfaceFaces.Coord3ID];

                                if (dbSurfacePnts1 != null && dbSurfacePnts2 != null && dbSurfacePnts3 != null)
                                {
                                    // TinDatas is created at the first face that has three
                                    // vertices. A surface with no faces therefore loads
                                    // successfully but leaves TinDatas null, which SearchTin
                                    // treats as "no triangle".
                                    if (TinDatas == null)
                                    {
                                        TinDatas = new List<Tin>();
                                    }
                                    // The plan-view cross product tested here is the same value as
                                    // the Z part of the plane normal in GetCroxxPoint. A face
                                    // where it is zero could never be intersected there, so it is
                                    // left out.
                                    if (!IsPerpendicularPlane(dbSurfacePnts2.Coord - dbSurfacePnts1.Coord, dbSurfacePnts3.Coord - dbSurfacePnts1.Coord)) // ３つの頂点が一直線の場合は対象から除外する
                                    {
                                        Tin tin = new Tin(dbSurfacePnts1, dbSurfacePnts2, dbSurfacePnts3, UseRect);
                                        TinDatas.Add(tin);
                                    }
                                }
                            }
                            errReason = "";
                            ret = true;
                            // The data center's coordinate list for this surface is reloaded only
                            // after a successful load.
                            dataCenter.CoordinateControlList.GetListSurfaceFromDB(dataCenter.DBConnection, Surface.SurfaceID);
                        }
                        else
                        {
                            Clear();
                            errReason = string.Format(Properties.Resources.SurveySurface_ReadError_ReachMaxNumber, io.ReadableTinNumber);
                        }
                    }
                    else
                    {
                        Clear();
                    }
                }
                else
                {
                    Clear();
                }
            }
            return ret;
        }
        /// <summary>
        /// Deletes a surface and its related data in one transaction and returns true once
        /// committed. If it is the surface currently loaded, the loaded state is cleared too. Any
        /// exception rolls the transaction back and returns false. A missing DataCenter or a null
        /// surface returns false without touching the database.
        /// </summary>
        public bool Delte(DbSurface surface)
        {
            DataCenter dataCenter = DataCenter;
            try
            {
                if (dataCenter != null && surface != null)
                {
                    dataCenter.DBConnection.BeginTransaction();
                    DbSurface.DeleteRelatedDataFromDB(dataCenter.DBConnection, surface.SurfaceID);
                    dataCenter.DBConnection.CommitTransaction();
                    // Clear runs only after the commit, so a failed delete keeps the loaded
                    // surface in place.
                    if (surface.SurfaceID == this.SurfaceID)
                    {
                        Clear();
                    }
                    return true;
                }
            }
            catch
            {
                dataCenter.DBConnection.RollBackTransaction();
            }
            return false;
        }
        /// <summary>
        /// Renames the given surface object and writes it to the database. When it is the loaded
        /// surface, Surface is replaced by a fresh read so SurfaceName shows the new name.
        /// </summary>
        public void Edit(DbSurface surface, string name)
        {
            if (DataCenter != null && surface != null)
            {
                surface.Name = name;
                surface.UpdateToDB(DataCenter.DBConnection);
                if (Surface != null && surface.SurfaceID == Surface.SurfaceID)
                {
                    Surface = DbSurface.SearchDB(DataCenter.DBConnection, Surface.SurfaceID);
                }
            }
        }
        /// <summary>
        /// DataCenter is left in place, so Delte and Edit can still reach the database after
        /// clearing.
        /// </summary>
        public void Clear()
        {
            Surfaces = null;
            Surface = null;
            TinDatas = null;
        }
        /// <summary>
        /// Plan-view cross product of two edge vectors; exactly zero means the three vertices are
        /// collinear in N/E. Example: v1 = (1,1) and v2 = (2,2) give 1·2 − 1·2 = 0. The test is
        /// exact, so nearly collinear faces are kept.
        /// </summary>
        bool IsPerpendicularPlane(Coordinate v1, Coordinate v2)
        {
            double crossProduct = v1.N * v2.E - v1.E * v2.N;
            if (crossProduct == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Inclusive bounding-box test: a point on the box edge counts as inside. It reads the box
        /// stored by the Tin constructor, which is filled only for Tins built with useRect true.
        /// </summary>
        bool IsInRect(Coordinate target, Tin tin)
        {
            if (target.N < tin.MinN || tin.MaxN < target.N || target.E < tin.MinE || tin.MaxE < target.E)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true when target lies inside or on the triangle in the N/E plane; Z is ignored.
        /// </summary>
        public bool IsInTin(Coordinate target, Tin tin)
        {
            //NE座標系
            if (IsInRect(target, tin) == false && UseRect == true)
            {
                return false;
            }
            // 外積
            Func<Coordinate, Coordinate, double> OuterProduct = (v1, v2) =>
            {
                return v1.N * v2.E - v1.E * v2.N;
            };
            var startVertex = tin.TinItem1.Coord;
            var midlleVertex = tin.TinItem2.Coord;
            var endVertex = tin.TinItem3.Coord;
            Coordinate line1 = midlleVertex - startVertex;
            Coordinate line2 = target - midlleVertex;
            Coordinate line3 = endVertex - midlleVertex;
            Coordinate line4 = target - endVertex;
            Coordinate line5 = startVertex - endVertex;
            Coordinate line6 = target - startVertex;
            var AB_AP = OuterProduct(line1, line2);
            var BC_BP = OuterProduct(line3, line4);
            var CA_CP = OuterProduct(line5, line6);
            // The signs agree when the target is on the same side of every edge, which works for
            // either vertex order. Example: A (0,0), B (0,1), C (1,0) as (N,E) and target
            // (0.2,0.2) give −0.2, −0.6 and −0.2, so the result is true.
            var firstNumAb = AB_AP < 0;
            var firstNumBc = BC_BP < 0;
            var firstNumCa = CA_CP < 0;

            // A zero counts as non-negative here, so a point on an edge is accepted at once when
            // the other two products are positive.
            if (firstNumAb == firstNumBc && firstNumBc == firstNumCa)
            {
                return true;
            }

            // Two or more zeros mean the target lies on two edge lines at once, which is where
            // they meet at a vertex.
            int zeroCount = 0;
            if (AB_AP == 0)
            {
                zeroCount++;
            }
            if (BC_BP == 0)
            {
                zeroCount++;
            }
            if (CA_CP == 0)
            {
                zeroCount++;
            }
            if (2 <= zeroCount)
            {
                return true;
            }
            // 1個0だとしても、３角形の頂点に座標が一致する場合もあるので、内外判定して結果を返す。
            if (1 == zeroCount)
            {
                // With UseRect true, the box was already checked at the start of the method, so
                // this branch returns true whenever it is reached.
                if (UseRect)
                {
                    // 矩形内に入っているので、取得対象とする。（IsInRectで判定済だが、わかりやすくするたの追記）
                    if (IsInRect(target, tin))
                    {
                        return true;
                    }
                }
                else
                {
                    // Without stored boxes, the same inclusive box is rebuilt from the vertices.
                    // One zero means the target is on an edge's line, and this box rejects points
                    // on that line that lie outside it.
                    double max_n = Math.Max(Math.Max((double)startVertex.N, (double)midlleVertex.N), (double)endVertex.N);
                    double min_n = Math.Min(Math.Min((double)startVertex.N, (double)midlleVertex.N), (double)endVertex.N);
                    double max_e = Math.Max(Math.Max((double)startVertex.E, (double)midlleVertex.E), (double)endVertex.E);
                    double min_e = Math.Min(Math.Min((double)startVertex.E, (double)midlleVertex.E), (double)endVertex.E);
                    if (min_n <= (double)target.N && (double)target.N <= max_n && min_e <= (double)target.E && (double)target.E <= max_e)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Linear scan that returns the first triangle, in TinDatas order, containing target. A
        /// point on an edge shared by two triangles gets whichever comes first. Returns null when
        /// nothing is loaded or no triangle matches.
        /// </summary>
        public Tin SearchTin(Coordinate target)
        {
            if (TinDatas == null)
            {
                return null;
            }
            foreach (var tin in TinDatas)
            {
                if (IsInTin(target, tin))
                {
                    return tin;
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the surface point straight above or below target: SearchTin picks the triangle,
        /// then a vertical line through target is intersected with that triangle's plane. Returns
        /// false, with crossPoint left as a default Coordinate, when no triangle contains target or
        /// the plane's normal has no Z part.
        /// </summary>
        public bool GetCroxxPoint(Coordinate target, out Coordinate crossPoint)
        {
            // 内積
            Func<Coordinate, Coordinate, double> innerProduct = (v1, v2) =>
            {
                return
                    v1.N * v2.N +
                    v1.E * v2.E +
                    v1.Z * v2.Z;
            };

            // 外積
            Func<Coordinate, Coordinate, Coordinate> outerProduct = (v1, v2) =>
            {
                return new Coordinate(
                    v1.E * v2.Z - v1.Z * v2.E,
                    v1.Z * v2.N - v1.N * v2.Z,
                    v1.N * v2.E - v1.E * v2.N);
            };

            // 平面の方程式のパラメータ
            Func<Coordinate, Coordinate, Coordinate, (double A, double B, double C, double D)> planeParametor = (org, v1, v2) =>
            {
                var outer = outerProduct(v1, v2);
                var d = (double)(-org.N * outer.N - org.E * outer.E - org.Z * outer.Z);
                return (outer.N, outer.E, outer.Z, d);
            };

            var tin = SearchTin(target);
            crossPoint = new Coordinate();
            if (tin != null)
            {
                // The start and end heights of the vertical line are built from the vertices' N
                // values. The line's direction has only a Z part, (min − 1) − (max + 1), which is
                // at most −2, so the intersection found does not depend on those heights.
                double max_z = Math.Max(Math.Max((double)tin.TinItem1.Coord.N, (double)tin.TinItem2.Coord.N), (double)tin.TinItem3.Coord.N);
                double min_z = Math.Min(Math.Min((double)tin.TinItem1.Coord.N, (double)tin.TinItem2.Coord.N), (double)tin.TinItem3.Coord.N);
                Coordinate freeStationPoint = new Coordinate(target.N, target.E, max_z + 1);
                Coordinate unitVec = new Coordinate(target.N, target.E, min_z - 1) - freeStationPoint;

                Coordinate V1 = tin.TinItem1.Coord;
                Coordinate V2 = tin.TinItem2.Coord;
                Coordinate V3 = tin.TinItem3.Coord;
                Coordinate Line1 = V2 - V1;
                Coordinate Line2 = V3 - V1;

                var abcd = planeParametor(V1, Line1, Line2);
                // C is the Z part of the normal. When it is non-zero, the divisor below is C times
                // a Z of at most −2, so it cannot be zero.
                var denominator = abcd.C;
                if (denominator == 0)
                {
                    return false;
                }
                Coordinate line = new Coordinate(abcd.A, abcd.B, abcd.C);
                // Solves normal · (S + t·u) + D = 0 for t. Example: vertices (0,0,1), (1,0,1) and
                // (0,1,1) as (N,E,Z) give normal (0,0,1) and D = −1. Target (0.2,0.2,5) gives S =
                // (0.2,0.2,2), u = (0,0,−3), t = (1 − 2)/(−3) = 1/3, and crossPoint (0.2,0.2,1).
                Distance crossZ = (Distance)((-abcd.D - innerProduct(line, freeStationPoint)) / innerProduct(line, unitVec));
                Coordinate ret = freeStationPoint + crossZ * unitVec;
                crossPoint = ret;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the surface height under target and how far target sits above it; diff is
        /// positive when target is above. Example: target Z 5 over the plane Z = 1 gives height 1
        /// and diff 4. Both out values stay default Distance values when GetCroxxPoint fails.
        /// </summary>
        public bool CalcZDiff(Coordinate target, out Distance height, out Distance diff)
        {
            Coordinate crossPoint;
            diff = new Distance();
            height = new Distance();
            if ((GetCroxxPoint(target, out crossPoint) == true))
            {
                diff = target.Z - crossPoint.Z;
                height = crossPoint.Z;
                return true;
            }
            return false;
        }
    }
}
